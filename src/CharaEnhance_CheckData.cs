/*
 * Validates the decoded server results for three character-screen calls: an item list, an
 * enhancement and an evolution. Each method takes the typed result out of the header and checks
 * its fields in a fixed order. It returns pageID plus an underscore and a code for the first check
 * that fails, or the literal "NotError" if every check passes. Reference and string fields fail
 * only on null, numeric fields fail only below zero, so zero passes. USE_FLG is the one field held
 * to an exact set of values.
 */
using UnityEngine;

// キャラ強化画面のチェックコード.
public class CharaEnhance_CheckData : WeldaNex.SACustomBehaviour
{
	// item_getList.
	public static string	ItemGetList( DRWwwBase.Header header, string pageID )
	{
		// The default instance is only a placeholder: it is replaced with the header's result, and
		// getResult is called a second time to do so. If the header yields null, the method exits
		// with the 101 code.
		API_item_getList.result tResult = new API_item_getList.result();
		if( header.getResult<API_item_getList.result>() != null )
		{
			tResult = header.getResult<API_item_getList.result>();
		}
		else
		{
			// For example, a pageID of "P" gives "P_101"; every code in this class is built the
			// same way.
			return pageID + "_101";
		}
		
		// 配列異常.
		if( tResult.charaList == null )
		{
			return pageID + "_102";
		}

		// 異常値.
		if ( tResult.totalCount < 0 )
		{
			return pageID + "_103";
		}
		
		// Only the first bad entry is reported, and the code names the field but not which entry
		// failed. An empty charaList skips the loop and returns "NotError".
		foreach( API_item_getList.charaInfo tData in tResult.charaList )
		{
			// キャラクタID異常.
			if ( tData.CHARA_ID < 0 )
			{
				return pageID + "_201";
			}

			// アイテムコード異常.
			if ( tData.ITEM_CODE < 0 )
			{
				return pageID + "_202";
			}

			// 使用フラグ異常.
			if ( tData.USE_FLG != 0 && tData.USE_FLG != 1 )
			{
				return pageID + "_203";
			}

			// レベル異常.
			if ( tData.LEVEL < 0 )
			{
				return pageID + "_204";
			}
			
			// 現在経験値異常.
			if ( tData.TOTAL_EXP < 0 )
			{
				return pageID + "_205";
			}
			
			// 次のレベルアップ異常.
			if ( tData.NEXT_LEVEL_EXP < 0 )
			{
				return pageID + "_206";
			}
			
			// 同レベルで取れる経験値.
			if ( tData.INTERVAL_GET_EXP < 0 )
			{
				return pageID + "_207";
			}
			
			// レベルの最大値.
			if ( tData.MAX_LEVEL < 0 )
			{
				return pageID + "_208";
			}
			
			// 攻撃力異常.
			if ( tData.TOTAL_ATTACK < 0 )
			{
				return pageID + "_209";
			}
			
			// 防御力異常.
			if ( tData.TOTAL_DEFENSE < 0 )
			{
				return pageID + "_210";
			}
			
			// 速度異常.
			if ( tData.TOTAL_SPEED < 0 )
			{
				return pageID + "_211";
			}
			
			// 獲得日異常.
			if ( tData.GET_DATE == null )
			{
				return pageID + "_212";
			}
			
			// 限界突破回数異常.
			if ( tData.LIMIT_BREAK_COUNT < 0 )
			{
				return pageID + "_213";
			}
			
			// 売却額.
			if ( tData.SELL_VM < 0 )
			{
				return pageID + "_214";
			}
			
			// ホルダー番号.
			if ( tData.FOLDER_CODE < 0 )
			{
				return pageID + "_215";
			}
			
			// 攻撃力プラス値.
			if ( tData.ATTACK_PLUS < 0 )
			{
				return pageID + "_216";
			}
			
			// 防御力プラス値.
			if ( tData.DEFENSE_PLUS < 0 )
			{
				return pageID + "_217";
			}
			
			// 速度プラス値.
			if ( tData.SPEED_PLUS < 0 )
			{
				return pageID + "_218";
			}
			
			// スキル情報.
			if ( tData.SKILL_INFO == null )
			{
				return pageID + "_220";
			}
			
			// 装備情報.
			if ( tData.EQUIP_INFO == null )
			{
				return pageID + "_221";
			}
		}

		// Success is the bare literal with no pageID prefix, so callers can tell it apart from
		// every error code.
		return "NotError";
	}

	// enhance_execute.
	public static string	EnhanceExecute( DRWwwBase.Header header, string pageID )
	{
		// Codes follow the same scheme: 3xx for the result itself, 4xx for the character fields
		// and 5xx for the values from before the enhancement.
		API_enhance_execute.result tResult = new API_enhance_execute.result();
		if( header.getResult<API_enhance_execute.result>() != null )
		{
			tResult = header.getResult<API_enhance_execute.result>();
		}
		else
		{
			return pageID + "_301";
		}
		
		// 配列異常.
		if( tResult.charaInfo == null )
		{
			return pageID + "_302";
		}
		
		// キャラ情報.
		API_enhance_execute.charaInfo tCharaData = tResult.charaInfo;
		if( tCharaData != null )
		{
			// アイテムコード.
			if ( tCharaData.ITEM_CODE < 0 )
			{
				return pageID + "_401";
			}
			
			// アイテム名称.
			if ( tCharaData.ITEM_NAME == null )
			{
				return pageID + "_402";
			}
			
			// 画像パス.
			if ( tCharaData.FILE_PATH == null )
			{
				return pageID + "_403";
			}

			// 攻撃力.
			if ( tCharaData.ATK < 0 )
			{
				return pageID + "_405";
			}
			
			// 速度.
			if ( tCharaData.SPD < 0 )
			{
				return pageID + "_406";
			}
			
			// 防御力.
			if ( tCharaData.DEF < 0 )
			{
				return pageID + "_407";
			}
			
			// 属性コード.
			if ( tCharaData.ATTRIBUTE_CODE < 0 )
			{
				return pageID + "_408";
			}
			
			// 限界突破レベル.
			if ( tCharaData.LEVEL_LEVEL < 0 )
			{
				return pageID + "_409";
			}
			
			// 経験値.
			if ( tCharaData.EXP < 0 )
			{
				return pageID + "_410";
			}
			
			// 次のレベルまでの値.
			if ( tCharaData.NEXT_EXP < 0 )
			{
				return pageID + "_411";
			}
			
			// レベル.
			if ( tCharaData.LEVEL < 0 )
			{
				return pageID + "_412";
			}
			
			// レベルの最大値.
			if ( tCharaData.MAX_LEVEL < 0 )
			{
				return pageID + "_413";
			}

			// 合成前パラメータ.
			if ( tCharaData.beforeEnhanceInfo == null )
			{
				return pageID + "_414";
			}
			
			// The before-enhancement values are reached only after all of the 4xx checks have
			// passed, so a negative ATK in both places reports "_405", not "_501".
			API_enhance_execute.beforeEnhanceInfo tBeforeData = tCharaData.beforeEnhanceInfo;
			if( tBeforeData != null )
			{
				// 攻撃力(合成前).
				if ( tBeforeData.ATK < 0 )
				{
					return pageID + "_501";
				}
				
				// 速度(合成前).
				if ( tBeforeData.SPD < 0 )
				{
					return pageID + "_502";
				}
				
				// 防御力(合成前).
				if ( tBeforeData.DEF < 0 )
				{
					return pageID + "_503";
				}

				// 現在経験値(合成前).
				if ( tBeforeData.EXP < 0 )
				{
					return pageID + "_504";
				}
				
				// 次のレベルアップ(合成前).
				if ( tBeforeData.NEXT_EXP < 0 )
				{
					return pageID + "_505";
				}
				
				// レベル(合成前).
				if ( tBeforeData.LEVEL < 0 )
				{
					return pageID + "_506";
				}
			}
		}

		return "NotError";
	}

	// evolution_execute.
	public static string	EvolutionExecute( DRWwwBase.Header header, string pageID )
	{
		// Same pattern as EnhanceExecute, with 6xx codes for the result, 7xx for the character
		// fields and 8xx for the values from before evolution.
		API_evolution_execute.result tResult = new API_evolution_execute.result();
		if( header.getResult<API_evolution_execute.result>() != null )
		{
			tResult = header.getResult<API_evolution_execute.result>();
		}
		else
		{
			return pageID + "_601";
		}
		
		// charaInfo.
		if( tResult.charaInfo == null )
		{
			return pageID + "_602";
		}

		// Unlike the enhancement result, this one also checks RARE_RANK, under code 704.
		API_evolution_execute.charaEquipInfo tData = tResult.charaInfo;
		if( tData != null )
		{
			// アイテムコード.
			if ( tData.ITEM_CODE < 0 )
			{
				return pageID + "_701";
			}

			// アイテム名称.
			if ( tData.ITEM_NAME == null )
			{
				return pageID + "_702";
			}

			// 画像パス.
			if ( tData.FILE_PATH == null )
			{
				return pageID + "_703";
			}

			// レアランク.
			if ( tData.RARE_RANK < 0 )
			{
				return pageID + "_704";
			}

			// 攻撃力.
			if ( tData.ATK < 0 )
			{
				return pageID + "_705";
			}
			
			// 速度.
			if ( tData.SPD < 0 )
			{
				return pageID + "_706";
			}
			
			// 防御力.
			if ( tData.DEF < 0 )
			{
				return pageID + "_707";
			}
			
			// 属性コード.
			if ( tData.ATTRIBUTE_CODE < 0 )
			{
				return pageID + "_708";
			}

			// 経験値.
			if ( tData.EXP < 0 )
			{
				return pageID + "_710";
			}
			
			// 次のレベルまでの値.
			if ( tData.NEXT_EXP < 0 )
			{
				return pageID + "_711";
			}
			
			// レベル.
			if ( tData.LEVEL < 0 )
			{
				return pageID + "_712";
			}
			
			// レベルの最大値.
			if ( tData.MAX_LEVEL < 0 )
			{
				return pageID + "_713";
			}

			// 進化前情報.
			if ( tData.beforeInfo == null )
			{
				return pageID + "_714";
			}
			
			// The pre-evolution values are checked only after every 7xx check passes, in the same
			// order as the enhancement's 5xx checks.
			API_evolution_execute.paramInfo tParamData = tData.beforeInfo;
			if( tParamData != null )
			{
				// 攻撃力(進化前).
				if ( tParamData.ATK < 0 )
				{
					return pageID + "_801";
				}
				
				// 速度(進化前).
				if ( tParamData.SPD < 0 )
				{
					return pageID + "_802";
				}
				
				// 防御力(進化前).
				if ( tParamData.DEF < 0 )
				{
					return pageID + "_803";
				}

				// 現在経験値(進化前).
				if ( tParamData.EXP < 0 )
				{
					return pageID + "_804";
				}
				
				// 次のレベルアップ(進化前).
				if ( tParamData.NEXT_EXP < 0 )
				{
					return pageID + "_805";
				}
				
				// レベル(進化前).
				if ( tParamData.LEVEL < 0 )
				{
					return pageID + "_806";
				}
			}
		}

		return "NotError";
	}
}
