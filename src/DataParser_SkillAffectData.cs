/*
 * Maps rows of the master table SKILL_AFFECT_MASTER to typed skill-effect records. The parser
 * gives its generic base the table name, column list, primary key (ID) and key column
 * (EFFECT_DIV). Convert looks those names up through the parser's Instance, and Revert turns the
 * fields back into column strings for UpdateDB.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using WeldaNex;

/// <summary>
/// スキル効果さんのデータABパーサ
/// </summary>
public sealed class DataParser_SkillAffectData : SADataParserBase<DataParser_SkillAffectData, ParsedInfo_SkillAffectData>{
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public DataParser_SkillAffectData(){
	}
	
	/// <summary>
	/// DBファイル種別を返します(BATTLE/MASTER)
	/// </summary>
	public override SADataManager.DB_KIND DBFileKind{
		get {return SADataManager.DB_KIND.MASTER;}
	}
			
	/// <summary>
	/// 対象テーブル名を返します
	/// </summary>
	public override string TableName{
		get{return "SKILL_AFFECT_MASTER";}
	}
	
	/// <summary>
	/// カラムリストを返します
	/// </summary>
	public override string[] Columns{
		// Convert and Revert use these same eight names, so adding or renaming a column means
		// editing all three places.
		get{	return new string[]{
					"ID",	"EFFECT_DIV",	"NAME",	"SUB_CATEGOLY",	"OVERLAP",	"OWNER_DEAD",	"PASSIVE",	"DEL_FLAG"
				};
		}
	}
	
	/// <summary>
	/// PKカラム名を返します
	/// ※利用しない場合は空文字を入力して下さい
	/// </summary>
	public override string PKColumn{
		get{return "ID";}
	}

	/// <summary>
	/// キーカラム名を返します
	/// </summary>
	public override string KeyColumn{
		// Convert stores this column's value as _keyValue, while ID becomes _pkValue.
		get{return "EFFECT_DIV";}
	}
}

/// <summary>
/// スキル効果さんのデータパース済み格納クラス
/// </summary>
public sealed class ParsedInfo_SkillAffectData : SAParsedInfoBase{
	// カラム情報(変数名は全て「カラム名」+「_」です)
	public int _id;
	public int _effect_div;
	public string _name;
	public int _sub_categoly;
	public int _overlap;
	public int _owner_dead;
	public int _passive;
	public int _del_flag;
	
	/// <summary>
	/// 変換時に有効な処理（dbDicから各メンバ変数に値を入れ込みます）
	/// </summary>
	public override void Convert(Dictionary<string, string> dbDic)
	{
		// PK取得
		this._pkValue = dbDic[DataParser_SkillAffectData.Instance.PKColumn];
		
		// キー情報取得
		this._keyValue = dbDic[DataParser_SkillAffectData.Instance.KeyColumn];
		
		// カラム情報取得
		this._id = Int32.Parse(dbDic["ID"]);
		// A missing column throws KeyNotFoundException, and Int32.Parse throws on an empty or
		// non-numeric cell, so every column except NAME must be present and numeric.
		this._effect_div = Int32.Parse(dbDic["EFFECT_DIV"]);
		this._name = dbDic["NAME"];
		this._sub_categoly = Int32.Parse(dbDic["SUB_CATEGOLY"]);
		this._overlap = Int32.Parse(dbDic["OVERLAP"]);
		this._owner_dead = Int32.Parse(dbDic["OWNER_DEAD"]);
		this._passive = Int32.Parse(dbDic["PASSIVE"]);
		this._del_flag = Int32.Parse(dbDic["DEL_FLAG"]);
	}

	/// <summary>
	/// 変更逆変換関数(メンバ変数からカラム値を入れ込みます)
	/// </summary>
	public override Dictionary<string, string> Revert()
	{
		// Inverse of Convert: ints are written with ToString, so 3 reverts to "3", and NAME is
		// stored unchanged.
		Dictionary<string, string> dic = new Dictionary<string, string>();
		dic.Add("ID", this._id.ToString());
		dic.Add("EFFECT_DIV", this._effect_div.ToString());
		dic.Add("NAME", this._name);
		dic.Add("SUB_CATEGOLY", this._sub_categoly.ToString());
		dic.Add("OVERLAP", this._overlap.ToString());
		dic.Add("OWNER_DEAD", this._owner_dead.ToString());
		dic.Add("PASSIVE", this._passive.ToString());
		dic.Add("DEL_FLAG", this._del_flag.ToString());
		return dic;
	}
	
	/// <summary>
	/// DB値を逆変換して更新する関数(この関数は基本変更しないでください)
	/// </summary>
	public override void UpdateDB()
	{
		// The row is keyed by _keyValue, the EFFECT_DIV text set in Convert, so Convert must have
		// run first.
		SADataParser_VersionInfo.Instance.UpdateRow(this._keyValue, this.Revert());
	}
}
