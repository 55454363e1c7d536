/*
 * Static lookup from an integer weapon type to a display name, a base sound-effect number and a
 * boolean attack-move flag. Each entry is built once, through the private constructor, in a static
 * table. The three public getters look the id up in that table and return a fixed default when the
 * id is missing. This way, callers never get an exception for an unknown weapon type.
 */
using UnityEngine;
using System.Collections.Generic;

namespace MGDef  {
public class WeaponInfo{
	/// <summary>
	/// Keys are the enum values cast to int, so the getters take plain ints. Two entries with the
	/// same key would make the table's initializer throw. Several types share a base sound number,
	/// such as 1010 for AXE, SWORD, DUAL and DUALGUN.
	/// </summary>
	static readonly private Dictionary<int, WeaponInfo> DicWeaponName = new Dictionary<int, WeaponInfo>(){
		{(int)UNIT_WEAPON_TYPE.AXE,new WeaponInfo(UNIT_WEAPON_TYPE.AXE,"AXE",1010,true)},
		{(int)UNIT_WEAPON_TYPE.SWORD,new WeaponInfo(UNIT_WEAPON_TYPE.SWORD,"SWORD",1010,true)},
		{(int)UNIT_WEAPON_TYPE.ROD,new WeaponInfo(UNIT_WEAPON_TYPE.ROD,"ROD",1070,false)},
		{(int)UNIT_WEAPON_TYPE.RANCE,new WeaponInfo(UNIT_WEAPON_TYPE.RANCE,"RANCE",1040,true)},
		{(int)UNIT_WEAPON_TYPE.MAGIC,new WeaponInfo(UNIT_WEAPON_TYPE.MAGIC,"MAGIC",1060,true)},
		{(int)UNIT_WEAPON_TYPE.BOW,new WeaponInfo(UNIT_WEAPON_TYPE.BOW,"BOW",1020,false)},
		{(int)UNIT_WEAPON_TYPE.BERSERK,new WeaponInfo(UNIT_WEAPON_TYPE.BERSERK,"BERSERK",1050,true)},
		{(int)UNIT_WEAPON_TYPE.KICK,new WeaponInfo(UNIT_WEAPON_TYPE.KICK,"KICK",1030,true)},
		{(int)UNIT_WEAPON_TYPE.DUAL,new WeaponInfo(UNIT_WEAPON_TYPE.DUAL,"DUALSWORD",1010,true)},
		{(int)UNIT_WEAPON_TYPE.GUN,new WeaponInfo(UNIT_WEAPON_TYPE.GUN,"GUNNER",1030,false)},
		{(int)UNIT_WEAPON_TYPE.SIREN,new WeaponInfo(UNIT_WEAPON_TYPE.SIREN,"SIREN",1060,false)},
		{(int)UNIT_WEAPON_TYPE.DUALGUN,new WeaponInfo(UNIT_WEAPON_TYPE.DUALGUN,"DUALGUNNER",1010,false)},
		{(int)UNIT_WEAPON_TYPE.FIGHTER,new WeaponInfo(UNIT_WEAPON_TYPE.FIGHTER,"FIGHTER",1030,true)},
		{(int)UNIT_WEAPON_TYPE.HEAVYGUN,new WeaponInfo(UNIT_WEAPON_TYPE.HEAVYGUN,"HEAVYGUN",1030,false)},
		{(int)UNIT_WEAPON_TYPE.SUMMON,new WeaponInfo(UNIT_WEAPON_TYPE.SUMMON,"SUMMON",1070,false)},
		{(int)UNIT_WEAPON_TYPE.THROW,new WeaponInfo(UNIT_WEAPON_TYPE.THROW,"THROW",1030,false)},
		{(int)UNIT_WEAPON_TYPE.BOARD,new WeaponInfo(UNIT_WEAPON_TYPE.BOARD,"BOARD",1070,false)}
	};

	private string _weaponName = string.Empty;
	private int _seID=0;
	private bool _isAtkMove = false;
	private UNIT_WEAPON_TYPE _defineCode;
	private WeaponInfo(UNIT_WEAPON_TYPE defineCode,string name,int seID,bool isAtkMove){
		_defineCode = defineCode;
		_seID = seID;
		_weaponName = name;
		_isAtkMove = isAtkMove;
	}

#region GETTER&SETTER
	/// <summary>
	/// Unknown ids fall back to "SWORD".
	/// </summary>
	public static string GetWeaponName(int weaponID){
		if(DicWeaponName.ContainsKey(weaponID)){
			return DicWeaponName[weaponID]._weaponName;
		}
		return "SWORD";
	}
	/// <summary>
	/// The resource id is the base number plus subID; for example, ROD (1070) with subID 2 gives
	/// "RES_ID_SE_1072". An unknown id returns the fixed string and ignores subID.
	/// </summary>
	public static string GetSE_RESID(int weponID,int subID){
		if(DicWeaponName.ContainsKey(weponID)){
			return "RES_ID_SE_"+(DicWeaponName[weponID]._seID+subID).ToString();
		}
		return "RES_ID_SE_1011";
	}
	/// <summary>
	/// Unknown ids report false.
	/// </summary>
	public static bool IsMoveAttack(int weponID){
		if(DicWeaponName.ContainsKey(weponID)){
			return DicWeaponName[weponID]._isAtkMove;
		}
		return false;
	}
#endregion
}

}
