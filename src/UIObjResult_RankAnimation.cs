/*
 * Shows the parent rank info's current rank in two sprites. updateRank clears the Animator's
 * "isRankUp" flag, copies the parent's rank, and uses it as an index into RANK_IMG_FILE_PATH_LIST,
 * so the rank must be a valid index. Awake and SetData do nothing.
 */
using UnityEngine;

public class UIObjResult_RankAnimation : WeldaNex.SACustomBehaviour
{
	[SerializeField]
	private UIPageResult_RankInfo _objParent;
	[SerializeField]
	private GameObject _objRankOver;
	[SerializeField]
	private GameObject _objRankUnder;
	[SerializeField]
	private GameObject _objRankTitle;

	public int currentRank = 0;

	// Use this for initialization
	void Awake()
	{
	}

	public void SetData( UIPageResult_RankInfo.ObjectiveInfo objectiveInfo )
	{

	}

	public void updateRank()
	{
		AppDebug.Log("updateRank() : " + _objParent.rank);
		GetComponent<Animator>().SetBool("isRankUp",false);
		currentRank = _objParent.rank;
		_objRankOver.GetComponent<UISprite>().spriteName = _objParent.RANK_IMG_FILE_PATH_LIST[currentRank];
		_objRankUnder.GetComponent<UISprite>().spriteName = _objParent.RANK_IMG_FILE_PATH_LIST[currentRank];
		AppDebug.Log("updateRank()_");
	}
}
