using UnityEngine;
using WeldaNex;

/// <summary>
/// クエスト結果画面
/// </summary>
public class UIScreenResult : SAUIScreenBase
{

    #region member 変数

    [SerializeField]
    GameObject _objBg = null;

	[SerializeField]
	GameObject _objRankRoot = null;

	[SerializeField]
	UISprite _sprRank = null;
	
	#endregion member 変数

	/// <summary>
	/// 結果画面を開いた画面 (Sender の state: その画面から来た時のクエストの状態)
	/// </summary>
	public static class eFromScreen
	{
		/// <summary>メインゲーム (バトルに勝利)</summary>
		public const int MAINGAME = DRWwwManager.QuestState.QS_CLEAR_BATTLE;
	}


	public class Sender : SAUIContentBase.SenderBase
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="id"></param>
        /// <param name="state"></param>
        public Sender(int id, int state, string resId=null, int survivalCharaCnt=0)
        {
            CurrentQuestID = id;
            CurrentQuestState = state;
            string backPage = (string)WeldaNex.SAStackManager.get("BATTLE_END_BACK_PAGE");
            if (backPage == null)
            {
                backPage = "RES_ID_UIPAGEMAP_MAIN";
            }
            this.nextResId = resId != null ? resId : backPage;
            SurvivalCharaCnt = survivalCharaCnt;
			WeldaNex.SAStackManager.set("BATTLE_END_BACK_PAGE", null);
        }

        /// <summary>
        /// 現在のクエストID
        /// </summary>
        public int CurrentQuestID { get; private set; }

        public int CurrentQuestState { get; private set; }

        /// <summary>
        /// 結果画面から遷移する次の画面
        /// </summary>
        public string nextResId { get; private set; }


        /// <summary>
        /// クエスト完了( maingame/getReward )のレスポンス
        /// </summary>
        public API_maingame_getReward.result APIResult { get; set; }

        /// <summary>
        /// クエスト失敗( maingame/getQuestDetail )のレスポンス
        /// </summary>
        public API_maingame_getQuestDetail.result APIResultLose { get; set; }
        
		public int SurvivalCharaCnt { get; private set; }
    }

    /// <summary>
    /// UIの初期化
    /// </summary>
    protected override void UIInit()
    {
        updateQuestInfo();
        
        // UI初期化完了
        SetInitComplete();
    }
    
	void updateQuestInfo()
	{
	}
	
	/// <summary>
	/// 白背景の見えをを切り替える
	/// ※演出時は非表示とする
	/// </summary>
	/// <param name="isEnable">True to is enable.</param>
	public void setBgEnable( bool isEnable )
	{
		_objBg.SetActive( isEnable );
	}

	public void setRankSprite( string strResId )
	{
		_sprRank.spriteName = strResId;
	}
	public void setRankEnable( bool isEnable )
	{
		_objRankRoot.SetActive( isEnable );
	}
}
