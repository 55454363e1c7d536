/*
 * Formation screen data: the total power, every deck with its leader folder and characters, and
 * the folder list. Characters point at folders through FOLDER_CODE and sit at DISP_ORDER 1–4
 * inside them, and decks point at their leader through leaderFolderCode, so lookups join these
 * lists by code.
 */
using System.Collections.Generic;

//------------------------------------------------------
//PP_formation_getList
//------------------------------------------------------
public class API_formation_getList : ApiParserBase
{
    public class result
    {
        //デッキの総合戦闘力
        public int TOTAL_PARAM;
        public List<deckInfo> deckInfoList = new List<deckInfo>();
        /// <summary>
        /// Kept apart from the decks; match charaInfo.FOLDER_CODE or deckInfo.leaderFolderCode
        /// against FOLDER_CODE here to find a folder's name.
        /// </summary>
        public List<folderInfo> folderInfoList = new List<folderInfo>();
    }
    
    public class deckInfo
    {
        //デッキコード（1-4）
        public int DECK_CODE;
		//リーダーのフォルダーコード（FL_FOLDER_MST.FOLDER_CODE）
		public int leaderFolderCode;
		public List<charaInfo> charaInfoList = new List<charaInfo>();
	}
    
    public class folderInfo
    {
        //フォルダーコード（FL_FOLDER_MST.FOLDER_CODE）
        public int FOLDER_CODE;
		//フォルダー名（メインキャラ名）
		public string FOLDER_NAME;
		//表示順（1-4）
		public int DISP_ORDER;
	}
    
    public class charaInfo
    {
        //キャラ識別コード（FL_CHA_MST.ITEM_CODE)
        public int CHARA_ID;
		//アイテム共通コード（FL_ITEM_MST.ITEM_CODE)
		public int ITEM_CODE;
		//所属フォルダーコード
		public int FOLDER_CODE;
		//フォルダー内の表示順（1-4）
		public int DISP_ORDER;
		//レベル
		public int LEVEL;
		//フェムのランク。転生の数
		public int RANK;
		//レアリティ
		public int RARE_RANK;
		//覚醒済みかどうか { 0:false, 1:true }
		public int IS_AROUSAL;
		//画像ファイルパス
		public string FILE_PATH;
	}
    
}
