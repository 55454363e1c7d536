/*
 * Shows the character summary icons of one of four decks and keeps the formation data behind them.
 * setListResult stores each deck's server result and saves the whole array to SAStackManager.
 * getCharaSummaryDic then groups that deck's folders and characters into CharaSummary entries, and
 * setData turns them into cells under that deck's grid. Decks are numbered from 1, so every array
 * is indexed with deckCode-1, and a deck code of 0 or less means the current deck. Cells built by
 * setData are kept so that getSummaryCell and switchLeader can reach them later without a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using WeldaNex;

public class UIObjCommon_DeckInfo : AppCustomBehaviour {


	/// <summary>
	/// Prefix of each cell's object name; getSummaryCell finds a cell by rebuilding this name with
	/// "_" and the display order.
	/// </summary>
	private const string CHARA_SUMMARY_CELL_NAME = "UIObjCharaFormation_CharaSummaryCell_Icons";


	/// <summary>
	/// Caps both the cells placed per deck and the characters grouped into one summary.
	/// </summary>
	public static int DECK_CHARA_MAX = 4;   //変更禁止

	public static int TOTAL_DECK_NUM = 4;




	[SerializeField] UIGrid[] _gridRoot_CharaSummary;
	[SerializeField] UIObjCharaFormation_CharaSummaryCell_Icons _prefCharaSummaryCell_Icons;



	/// <summary>
	/// Deck numbers run from 1 to TOTAL_DECK_NUM.
	/// </summary>
	private int _currentDeck = 1;
	public int currentDeck {
		get { return _currentDeck; }
	}



	/// <summary>
	/// One result per deck at index deckCode-1; an entry stays null until setListResult fills it.
	/// </summary>
	private API_formation_getList.result[] _formation_getListResult = new API_formation_getList.result[TOTAL_DECK_NUM];

	/// <summary>
	/// Holds the placed cells for each deck at the same index as the results; there are four lists,
	/// matching TOTAL_DECK_NUM.
	/// </summary>
	private List<UIObjCharaFormation_CharaSummaryCell_Icons>[] _cellObjects_Deck = {
		new List<UIObjCharaFormation_CharaSummaryCell_Icons>(),
		new List<UIObjCharaFormation_CharaSummaryCell_Icons>(),
		new List<UIObjCharaFormation_CharaSummaryCell_Icons>(),
		new List<UIObjCharaFormation_CharaSummaryCell_Icons>(),

	};




	/// <summary>
	/// One folder of a deck, together with the characters that belong to that folder.
	/// </summary>
	public class CharaSummary {
		public int deckCode;
		public API_formation_getList.folderInfo folderInfo;
		public List<API_formation_getList.charaInfo> charaInfoList;
		public CharaSummary(int currentDeckCode, API_formation_getList.folderInfo info){
			deckCode = currentDeckCode;
			folderInfo = info;
			charaInfoList = new List<API_formation_getList.charaInfo>();

		}
	}




	/// <summary>
	/// Builds the summary and the leader folder from the stored result for that deck, so
	/// setListResult must have filled that deck first.
	/// </summary>
	public void setData(int targetDeckCode, bool isShowArrow) {
		Dictionary<string, CharaSummary> charaSummaryDic = getCharaSummaryDic(targetDeckCode);
		int leaderFolderCode = getLeaderFolderCode(targetDeckCode);
		setData(targetDeckCode, charaSummaryDic, leaderFolderCode, isShowArrow);
	}
	/// <summary>
	/// A null dictionary returns at once and leaves the old cells on screen.
	/// </summary>
	public void setData(int targetDeckCode, Dictionary<string, CharaSummary> charaSummaryDic, int leaderFolderCode, bool isShowArrow) {
		if(null == charaSummaryDic) {
			return;
		}

		//全消し
		foreach(UIObjCharaFormation_CharaSummaryCell_Icons obj in _cellObjects_Deck[targetDeckCode-1]) {
			// Destroy only takes effect at the end of the frame, so the cell is detached first to
			// keep the Reposition below from laying it out.
			obj.transform.parent = null;
			Destroy(obj.gameObject);
		}
		_cellObjects_Deck[targetDeckCode-1] = new List<UIObjCharaFormation_CharaSummaryCell_Icons>();



		//グリッドに配置
		int counter = 0;
		// Cells are placed in the dictionary's enumeration order, and the loop stops after
		// DECK_CHARA_MAX cells.
		foreach(string dispOrder in charaSummaryDic.Keys) {

			//サマリー辞書から情報を取り出して
			CharaSummary info = charaSummaryDic[dispOrder];

			API_formation_getList.folderInfo folderInfo = info.folderInfo;

			//リーダー判定
			bool isLeader = (folderInfo.FOLDER_CODE == leaderFolderCode);


			//カードを作成し、情報を入れ込む。
			GameObject work1 = CreateWork(
				_prefCharaSummaryCell_Icons.gameObject,
				_gridRoot_CharaSummary[targetDeckCode-1].transform);


			UIObjCharaFormation_CharaSummaryCell_Icons cell = work1.GetComponent<UIObjCharaFormation_CharaSummaryCell_Icons>();
			// getSummaryCell depends on this name, for example "..._Icons_2" for display order 2.
			cell.name = CHARA_SUMMARY_CELL_NAME + "_" + folderInfo.DISP_ORDER;

			if(cell) {
				// The offset of 100 places the cell's panel in front of the panel that holds this
				// object.
				cell.gameObject.GetComponent<UIPanel>().depth = gameObject.GetComponentInParent<UIPanel>().depth + 100;
				cell.SetData(info, isLeader, isShowArrow);
			}


			//置いたオブジェクトを取っておく
			_cellObjects_Deck[targetDeckCode-1].Add(cell);



			counter++;
			if (counter >= DECK_CHARA_MAX) {
				break;
			}
		}

		_gridRoot_CharaSummary[targetDeckCode-1].Reposition();
	}

	/// <summary>
	/// Finds the cell by its name only, so it returns null when no cell with that display order was
	/// placed.
	/// </summary>
	public UIObjCharaFormation_CharaSummaryCell_Icons getSummaryCell(int dispOrder, int targetDeckCode = 0) {
		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }
		return _cellObjects_Deck[targetDeckCode-1].Find((info) => {
			return info.name.Equals(CHARA_SUMMARY_CELL_NAME + "_" + dispOrder);
		});
	}

	/// <summary>
	/// Unloads unused assets and forces a collection first, then shows only the target deck's grid
	/// and rebuilds its cells.
	/// </summary>
	public void updateDisplay(bool isShowArrow = true, int targetDeckCode = 0) {
		AppDebug.Log("updateDisplay() ------------------------------------------");
		AppDebug.Log("gc **************************************************************************************************");
		Resources.UnloadUnusedAssets();
		GC.Collect();

		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }

		// These count checks only log; the method carries on either way.
		if(_formation_getListResult.Length < targetDeckCode) {
			AppDebug.LogError("編成データ数が不正です recv=" + _formation_getListResult.Length + ", disp=" + targetDeckCode);
		}
		if(_formation_getListResult[targetDeckCode - 1].folderInfoList.Count < DECK_CHARA_MAX) {
			AppDebug.LogError("編成データ数が不正です folderInfoList.Count =" + _formation_getListResult[targetDeckCode - 1].folderInfoList.Count + " / " + DECK_CHARA_MAX);
		}

		// Every grid is hidden first, so only the target deck's grid stays visible.
		foreach(UIGrid grid in _gridRoot_CharaSummary) {
			grid.gameObject.SetActive(false);
		}
		_gridRoot_CharaSummary[targetDeckCode-1].gameObject.SetActive(true);
		setData(targetDeckCode, isShowArrow);

		AppDebug.Log("updateDisplay()_ ------------------------------------------");
	}



	/// <summary>
	/// The whole array, not just this deck, is saved again each time one deck is set.
	/// </summary>
	public void setListResult(API_formation_getList.result result, int targetDeckCode = 0) {
		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }
		_formation_getListResult[targetDeckCode - 1] = result;

		SAStackManager.set("STACK_ALL_CHARAFORMATION", _formation_getListResult);//全デッキの情報を保存
	}


	public API_formation_getList.result[] getListResultAll() {
		return _formation_getListResult;
	}
	public API_formation_getList.result getListResult(int targetDeckCode = 0) {
		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }
		return _formation_getListResult[targetDeckCode-1];
	}

	/// <summary>
	/// Keys are folder display orders as strings; for example, a folder with FOLDER_CODE 12 and
	/// DISP_ORDER 2 gets the key "2".
	/// </summary>
	public Dictionary<string, CharaSummary> getCharaSummaryDic(int targetDeckCode = 0) {

		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }
		API_formation_getList.result recv_getList = _formation_getListResult[targetDeckCode-1];
		Dictionary <string, CharaSummary> charaSummaryDic = new Dictionary<string, CharaSummary>();

		//デッキ情報だけとる
		API_formation_getList.deckInfo deckInfo = recv_getList.deckInfoList[0];
		AppDebug.Log("deckInfo = " + deckInfo);
		AppDebug.Log("deckInfo.DECK_CODE = " + deckInfo.DECK_CODE);
		List<API_formation_getList.folderInfo> folderInfoList = recv_getList.folderInfoList;
		AppDebug.Log("folderInfoList.Count = " + folderInfoList.Count);

		if(folderInfoList.Count > DECK_CHARA_MAX) {
			AppDebug.LogError("１デッキは４キャラまでですよー！ folderInfoList.Count = " + folderInfoList.Count + " / " + DECK_CHARA_MAX);
		}


		// Counts the folders added; the fifth one logs an error and ends the loop.
		int counter = 0;

		//デッキに入っているphotoFolderをディスプレイ順で並べ直し
		foreach(API_formation_getList.folderInfo info in folderInfoList) {
			//お辞書に入れる
			int folderCode = info.FOLDER_CODE;
			AppDebug.Log("folderCode = "+folderCode + "<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<");
			if (!charaSummaryDic.ContainsKey(folderCode.ToString())) {

				if(++counter > DECK_CHARA_MAX) {
					AppDebug.LogError("１デッキは４キャラまでですよー！ folderInfoList.Count = " + folderInfoList.Count + " / " + DECK_CHARA_MAX);
					break;
				}

				charaSummaryDic[info.DISP_ORDER.ToString()] = new CharaSummary(deckInfo.DECK_CODE, info);
			}
		}
		AppDebug.Log("deckInfo.charaInfoList.Count = " + deckInfo.charaInfoList.Count);


		int rank_i = 1;
		//charaInfoListにフォルダ番号を付加
		foreach(API_formation_getList.charaInfo ci in deckInfo.charaInfoList) {
			//フォルダ番号取り出して
			API_formation_getList.folderInfo targetFolderInfo = folderInfoList.Find((info) => {
				return info.FOLDER_CODE == ci.FOLDER_CODE;
			});
			if (targetFolderInfo != null) {
				int dispOrder = targetFolderInfo.DISP_ORDER;
				string key = dispOrder.ToString();
				//サマリーに入れて
				if(charaSummaryDic.ContainsKey(key)) {
					// When one summary already holds DECK_CHARA_MAX characters, adding stops for
					// the rest of the list.
					if(charaSummaryDic[key].charaInfoList.Count >= DECK_CHARA_MAX) {
						AppDebug.LogError("１デッキは４キャラまでですよー！ charaSummaryDic[" + key + "].charaInfoList.Count = " + charaSummaryDic[key].charaInfoList.Count + " / " + DECK_CHARA_MAX);
						break;
					}
					charaSummaryDic[key].charaInfoList.Add(ci);
					rank_i++;
				}
			}
		}



		AppDebug.Log("charaSummaryDic.Count = " + charaSummaryDic.Count);
		return charaSummaryDic;
	}

	/// <summary>
	/// Reads the leader from the first deckInfo entry, the same entry getCharaSummaryDic uses.
	/// </summary>
	public int getLeaderFolderCode(int targetDeckCode = 0) {
		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }
		return _formation_getListResult[targetDeckCode - 1].deckInfoList[0].leaderFolderCode;
	}






	//----------
	public void switchLeader(int targetFolderCode, int targetDeckCode = 0) {

		// The stored result is changed in place, so later rebuilds through setData keep the new
		// leader.
		if (targetDeckCode <= 0) { targetDeckCode = _currentDeck; }

		//渡ってきたフォルダ番号でリーダー番号を更新
		_formation_getListResult[targetDeckCode - 1].deckInfoList[0].leaderFolderCode = targetFolderCode;


		//いまあるのを捜査して部分的に表示更新
		foreach(UIObjCharaFormation_CharaSummaryCell_Icons obj in _cellObjects_Deck[targetDeckCode - 1]) {
			// Only the leader mark on each existing cell is refreshed; no cell is rebuilt.
			int thisFolderInfoCode = obj.getCharaSummary().folderInfo.FOLDER_CODE;
			AppDebug.Log("***" + thisFolderInfoCode  + " / " + targetFolderCode);
			bool thisLeader = (thisFolderInfoCode == targetFolderCode);
			obj.setLeaderInfo(thisLeader);
		}


	}



	/// <summary>
	/// Wraps around: from deck 4 it goes to deck 1.
	/// </summary>
	public int switchNextDeck() {
		_currentDeck++;
		if(_currentDeck > TOTAL_DECK_NUM) {
			_currentDeck = 1;
		}
		return _currentDeck;
	}


	/// <summary>
	/// Wraps around: from deck 1 it goes to deck 4.
	/// </summary>
	public int switchPrevDeck() {
		_currentDeck--;
		if(_currentDeck <= 0) {
			_currentDeck = TOTAL_DECK_NUM;
		}
		return _currentDeck;
	}



	/// <summary>
	/// The value is not range-checked, so later array access needs 1 to TOTAL_DECK_NUM.
	/// </summary>
	public void setCurrentDeck(int targetDeckCode) {
		_currentDeck = targetDeckCode;
	}



}
