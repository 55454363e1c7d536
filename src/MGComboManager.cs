/*
 * Keeps a running combo count, turns it into a multiplier through a fixed table, and pushes both
 * values to an on-screen combo counter and to the battle state. AddComboCount creates the counter
 * object on first use; ResetCount zeroes everything and drops that reference, so the next
 * AddComboCount creates a fresh one.
 */
using UnityEngine;
using WeldaNex;

public class MGComboManager {

	private int _nowCount;
	/// <summary>
	/// Lookups clamp the index to 1..40, so index 0 is never read: a count of 0 or below gives 1.0,
	/// 3 gives 1.2, 10 gives 2.0, and 40 or more gives 15.0.
	/// </summary>
	private static float[] ComboRateTable = new float[]{1,1,1.1f,1.2f,1.3f,1.4f,1.5f,1.6f,1.7f,1.8f,2.0f,
		2.1f,2.2f,2.3f,2.4f,3.0f,3.2f,3.4f,3.6f,3.8f,5.0f,
		5.1f,5.2f,5.3f,5.4f,6.0f,6.1f,6.2f,6.3f,6.4f,8.0f,
		8.1f,8.2f,8.3f,8.4f,10.0f,10.1f,10.2f,10.3f,10.4f,15.0f};
	/// <summary>
	/// Never reports below 1.
	/// </summary>
	public float GetNowRate{get{return Mathf.Max(1,_nowRate);}}
	public int GetCount{get{return _nowCount;}}
	private UIObjectMainGame_ComboCount _comboCount;
	private float _nowRate = 1.0f;
	public void AddComboCount(int num){
		_nowCount += num;
		_nowRate = ComboRateTable[Mathf.Clamp(_nowCount,1,ComboRateTable.Length-1)];

		if(_comboCount == null){
			GameObject bj = SACustomBehaviour.CreateWork(MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_COMBOCOUNT"),MGManager.UITransform);
			_comboCount = bj.GetComponent<UIObjectMainGame_ComboCount>();
		}
		_comboCount.SetCombo(_nowCount,_nowRate);
		MGManager.Battle.setComboCountCnt(_nowCount);
	}
	public void ResetCount(){
		_nowCount = 0;
		_nowRate = 1;
		if(_comboCount != null){
			_comboCount.SetCombo(_nowCount,_nowRate);
		}
		// Clearing the reference makes the next AddComboCount create a new counter object.
		_comboCount = null;
	}
	public static float GetComboRate(int comboCount){
		return ComboRateTable[Mathf.Clamp(comboCount,1,ComboRateTable.Length-1)];
	}
}
