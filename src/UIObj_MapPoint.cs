/*
 * Shows one area marker on the quest map. SetData stores the area and its related area, labels and
 * positions the marker, and styles its plate and circle by area type. Type 0 uses clear-dependent
 * sprites and colors, type 1 spawns a rare raid effect, and type 2 defers to
 * updateCrystalAreaState. A reveal runs readyToShowAnim to hide the sprites and store a callback,
 * then startShowAreaEffect, whose spawned effect calls showAreaAnim to reshow them and drive
 * _poinAddAnime. finishAnimation then runs the stored callback.
 */
using System;
using UnityEngine;
using WeldaNex;

public class UIObj_MapPoint : SACustomBehaviour
{
    [SerializeField]
    private UILabel _labelAreaName;

    // 制覇済テキスト
    [SerializeField]
    private GameObject _spriteClearText;

    // 枠のサークル
    [SerializeField]
    private UISprite _spriteCircle;

    // 新エリア開放用
    [SerializeField]
    private GameObject _newAreaText;
    [SerializeField]
    private Animator _poinAddAnime;

    //エリア問わず使用する
    [SerializeField]
    private UILabel _mapNumber;

    [SerializeField]
    private UISprite _spriteLandMark;

    // エリア番号表示方法切り替え用
    [SerializeField]
    private UISprite _spriteAreaNumPlate;
    [SerializeField]
    private UILabel _labelAreaNum;

    /// <summary>
    /// Holds the spawned area effect; the null checks keep it to one per marker.
    /// </summary>
    private GameObject _objEffect;
    [SerializeField]
    private GameObject _objEffectRoot;

    [SerializeField]
    private GameObject _objNewAreaEffect;
    [SerializeField]
    private GameObject _objRareRaidAreaEffect;
    [SerializeField]
    private GameObject _objCrystalAreaEffect;
    [SerializeField]
    private GameObject _objShowAreaEffect;

    private API_maingame_getMapInfo.areaDict _questInfo;
    /// <summary>
    /// Null means no prerequisite, which updateCrystalAreaState treats as cleared.
    /// </summary>
    private UIPageMap_Main.RelationAreaData _relationAreaData;

    private Action _callback;

    public API_maingame_getMapInfo.areaDict AreaDict
    {
        get
        {
            return _questInfo;
        }
    }

    public UIPageMap_Main.RelationAreaData RelationAreaData
    {
        get
        {
            return _relationAreaData;
        }
    }

    /// <summary>
    /// セルの目玉情報をセットし、UIに反映させます
    /// </summary>
    /// <param name="quest"></param>
    public void SetData(API_maingame_getMapInfo.areaDict quest, UIPageMap_Main.RelationAreaData relationAreaData)
    {
        _questInfo = quest;
        _relationAreaData = relationAreaData;

        bool isClear = (0 != _questInfo.IS_CLEAR);
        bool isRareArea = (0 != _questInfo.IS_RARE_AREA);
        int areaType = _questInfo.AREA_TYPE;

		//API仕様の為、途中まで不思議エリア域で共通となった為
		string areaName = _questInfo.QUEST_AREA_GROUP_NAME;
		// Text up to and including the first underscore is dropped, e.g. A_B shows B; an
		// underscore at index 0, or none, keeps the full name.
		int i = areaName.IndexOf("_");
		if (i > 0) {
			_labelAreaName.text = areaName.Substring (i + 1);
		} else {
			_labelAreaName.text = areaName;
		}

        // マップ上に配置されるオブジェクトの座標を決定
        transform.localPosition = UIPageMap_Main.getMapPosVec(_questInfo.POS_X, _questInfo.POS_Y);

        _spriteLandMark.spriteName = _questInfo.QUEST_AREA_GROUP_FILE_PATH;

        if (areaType == 0)
        {
            _spriteAreaNumPlate.spriteName = "QuestScreen_UI_deco_quest_16";
            _mapNumber.text = _questInfo.QUEST_AREA_GROUP_CODE.ToString();
            if(isClear)
            {
                _spriteCircle.spriteName = "QuestScreen_UI_deco_quest_12";
                // Channels are given in 0-255 and divided by 255 to get Unity's 0-1 range.
                _labelAreaName.effectColor = new Color(0f, 65f, 155f, 255f) / 255f;
            }
            else
            {
                _spriteCircle.spriteName = "QuestScreen_UI_deco_quest_13";
                _labelAreaName.effectColor = new Color(175f, 0f, 0f, 255f) / 255f;
            }
        }
        else
        {
            // Non-zero types hide the number plate and use one circle sprite whether cleared or
            // not.
            _spriteAreaNumPlate.gameObject.SetActive(false);
            _spriteCircle.spriteName = "QuestScreen_UI_deco_quest_14";
            _labelAreaName.effectColor = new Color(90f, 0f, 110f, 255f) / 255f;
        }
		_spriteCircle.MakePixelPerfect ();



		switch(areaType)
		{
			case 0:
			{
				_spriteClearText.SetActive(isClear);
				break;
			}
			case 1:
			{
				if(_objEffect == null)
				{
					_objEffect = CreateWork(_objRareRaidAreaEffect, _objEffectRoot.transform);
				}
				break;
			}
            case 2:
			{
                updateCrystalAreaState();
				break;
			}
		}
    }
	private void updateCrystalAreaState()
	{
        // A crystal area is shown only if its related area is cleared (or absent) and its group
        // code is in AreaFirstShowList.
        bool isPartClear = _relationAreaData == null || 0 != _relationAreaData.AreaInfo.IS_CLEAR;
        bool isShow = isPartClear && AccountManager.AreaFirstShowList.Contains(_questInfo.QUEST_AREA_GROUP_CODE);

        // The plate is hidden in every case, which also undoes showAreaAnim's reactivation for
        // non-normal areas.
        _spriteAreaNumPlate.gameObject.SetActive(false);
		
		if(isShow)
		{
			_spriteLandMark.color = Color.white;

            // Only a never-played area with no effect yet gets the NEW text and the effect.
            if (_questInfo.PLAY_COUNT == 0 && _objEffect == null)
            {
                // 新規エリア開放演出（新規エリア出現）

                // NEW表示
                _newAreaText.SetActive(true);

                // エフェクト生成
                _objEffect = CreateWork(_objCrystalAreaEffect, _objEffectRoot.transform);
                // Trailing number of the file path minus 11, e.g. a path ending _13 gives
                // effectType 2.
                int effectType = (int.Parse(_questInfo.QUEST_AREA_GROUP_FILE_PATH.Substring(_questInfo.QUEST_AREA_GROUP_FILE_PATH.LastIndexOf("_") + 1))) - 11;
                AppDebug.LogError("effectType = " + effectType);
                _objEffect.GetComponent<Animator>().SetInteger("effectType", effectType);
            }
		}
		else
		{
			// Hidden areas stay greyed with no circle.
			_spriteLandMark.color = Color.grey;
			_spriteCircle.gameObject.SetActive(false);
		}
	}

	/// <summary>
	/// Deactivates the marker whatever flg is.
	/// </summary>
	public void SetInvisibleArea(bool flg){
		gameObject.SetActive (false);
	}

    public void SetNewText()
    {
        _poinAddAnime.SetBool ("currentFlg", true);
        _newAreaText.SetActive(true);
    }

    public void readyToShowAnim(Action callback = null)
    {
        _spriteLandMark.gameObject.SetActive(false);
        _spriteCircle.gameObject.SetActive(false);
        _spriteAreaNumPlate.gameObject.SetActive(false);

        _callback = callback;
    }

    public void startShowAreaEffect()
    {
        // Normal areas use the new-area effect, others the show-area effect; either prefab must
        // carry UIPageMap_Normal_Appear.
        GameObject sObj = _questInfo.AREA_TYPE == SQuestManager.MapAreaType.Normal ? _objNewAreaEffect : _objShowAreaEffect;
        GameObject obj = CreateWork(sObj, _objEffectRoot.transform);
        UIPageMap_Normal_Appear script = obj.GetComponent<UIPageMap_Normal_Appear>();
        // The effect calls back into showAreaAnim to reveal the sprites hidden by readyToShowAnim.
        script.anmAction = showAreaAnim;
    }

    public void showAreaAnim()
    {
        _spriteLandMark.gameObject.SetActive(true);
        _spriteCircle.gameObject.SetActive(true);
        _spriteAreaNumPlate.gameObject.SetActive(true);

        _poinAddAnime.SetBool(_questInfo.AREA_TYPE == SQuestManager.MapAreaType.Normal ? "showFlg" : "crystalFlg", true);
        if(_questInfo.AREA_TYPE != SQuestManager.MapAreaType.Normal)
        {
            updateCrystalAreaState();
        }
    }

    public void finishAnimation()
    {
        if (_callback != null)
        {
            _callback();
        }
    }

    /// <summary>
    /// Stores the callback after spawning the effect, replacing any callback set by
    /// readyToShowAnim.
    /// </summary>
    public void startShowCrystalAreaAnim(Action callback = null)
    {
        startShowAreaEffect();

        _callback = callback;
    }

    private void setImageCallback(string resID, System.Object newObj) {
    }
}
