/*
 * Fades a talk background in and out through a fader panel's alpha. Start looks up the "faderBase"
 * and "imgBackground" children, so SetImage, SetAlpha and the fades need Start to have run first.
 * SetImage swaps the sprite and sets the alpha to zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

/// <summary>バトル画面の背景コントロールコンポーネント</summary>
public class UIObj_TalkBackground : SACustomBehaviour
{
	private	UIPanel 	imgBackgroundFader;
	private	GameObject	imgBackground;

	public	void Start(){
		imgBackgroundFader	=	transform.FindChild("faderBase").gameObject.GetComponent< UIPanel >();
		imgBackground		=	transform.FindChild("imgBackground"). gameObject;
	}

	/// <summary>背景画像の描画</summary>
	public	void	SetImage(Sprite sprite){
		AppDebug.Log("背景画像の描画 start");
		imgBackground.transform.localPosition	=	new Vector3(248f, 0f, 0f);

		UI2DSprite bg		=	imgBackground.GetComponent< UI2DSprite >();
		bg.sprite2D			=	sprite;
		imgBackgroundFader.alpha	=	0f;
	}

	/// <summary>背景の透過率変更</summary>
	public	void	SetAlpha(float alpha){
		imgBackgroundFader.alpha	=	alpha;
	}
	
	/// <summary>背景消去コルーチン呼出し</summary>
	public	void	ColorIn(){
		StartCoroutine(_ColorInBackgroundImage());
	}
	
	/// <summary>背景描画コルーチン呼出し</summary>
	public	void	ColorOut(){
		StartCoroutine(_ColorOutBackgroundImage());
	}

	/// <summary>背景消去</summary>
	private	IEnumerator	_ColorInBackgroundImage(){
		float	fadeSec	=	0.4f;
		imgBackgroundFader.alpha	=	1f;
		// Steps by Time.deltaTime / 0.4 per frame, so at 60 fps each step is about 0.042 and the
		// fade takes about 24 frames.
		while (imgBackgroundFader.alpha > 0f){
			imgBackgroundFader.alpha	-=	Time.deltaTime / fadeSec;
			yield return 0;
		}
		// Clamps the overshoot left by the last step.
		imgBackgroundFader.alpha	=	0f;

		yield return 0;
	}

	/// <summary>背景描画</summary>
	private	IEnumerator	_ColorOutBackgroundImage(){
		float	fadeSec	=	0.4f;
		
		imgBackgroundFader.alpha	=	0f;
		// The same fade as above in the other direction, ending exactly at 1.
		while (imgBackgroundFader.alpha < 1f){
			imgBackgroundFader.alpha	+=	Time.deltaTime / fadeSec;
			yield return 0;
		}

		imgBackgroundFader.alpha	=	1f;
		yield return 0;
	}
}
