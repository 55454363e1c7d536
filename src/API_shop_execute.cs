/*
 * Purchase result: resultCode and resultMessage, buyItemInfo with the item and its amounts, and
 * payment_id. BEFORE_AMOUNT and AMOUNT give the gain, e.g. 5 then 15 means 10 added.
 */
using System.Collections.Generic;

//------------------------------------------------------
// ショップ購入 (購入したアイテムと所持数)
//------------------------------------------------------
public class API_shop_execute : ApiParserBase
{

	public class result
	{
		//購入結果 (0:成功 負:失敗)
		public int resultCode;
		public string resultMessage;
		public buyItemInfo buyItemInfo;
		//課金の付与の時、端末の決済記録 (PAYMENT_TBL.ID)
		public int payment_id;
	}


	public class buyItemInfo
	{
		public int SHOP_ITEM_CODE;
		public int ITEM_CODE;
		public string ITEM_NAME;
		public string FILE_PATH;
		//購入後の所持数
		public int AMOUNT;
		//購入前の所持数
		public int BEFORE_AMOUNT;
	}
}
