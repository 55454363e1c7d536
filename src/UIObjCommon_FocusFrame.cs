using UnityEngine;

public class UIObjCommon_FocusFrame : AppCustomBehaviour {

	[SerializeField] UISprite _mainSprite;

	private Vector2 _targetRect = new Vector2(660f, 1160f);


	public void Setup(Vector3 targetPos, Vector2 targetRect ) {
		_targetRect = targetRect;
		_mainSprite.cachedTransform.localPosition = targetPos;
		_mainSprite.width = (int)targetRect.x;
		_mainSprite.height = (int)targetRect.y;
	}


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
