/*
 * A debug settings page that toggles the web-request debug log flag and inspects or seeds the
 * local payment table. UIUpdate copies the flag to a label every frame, so the toggle button only
 * flips the flag and the label catches up on the next update. The payment buttons query, insert
 * into or clear PAYMENT_TBL in the user database. Queries print the first matching row's RECEIPT,
 * PRODUCT_NAME, PLATFORM and ORG_JSON columns into four labels.
 */
using UnityEngine;
using System.Collections.Generic;
using WeldaNex;

public class UIPageDebug_Setting : UIPageAppBase
{
    public UILabel lblWwwLogState;

    // 決済データ
    public UILabel paymentData;
    public UILabel paymentDataReceipt;
    public UILabel paymentDataProduct;
    public UILabel paymentDataStatus;
    public UILabel paymentDataJson;

    // Update is called once per frame
    protected override void UIUpdate ()
    {
        base.UIUpdate();

        bool isActive = DRWwwManager.Instance.isDisplayDebugLog;

        lblWwwLogState.text = isActive ? "ON" : "OFF";
    }


    protected override void UIInit ()
    {
        SetInitComplete();
	}


	protected override void UIButtonClicked (UIButton btn)
	{
		switch(btn.name)
		{
			case "bt_Back":
			{
				OwnerScreenManager.BackPage();
			}
			break;

			case "bt_ChangeWwwLog":
			{
				DRWwwManager.Instance.isDisplayDebugLog = !DRWwwManager.Instance.isDisplayDebugLog;
			}
			break;


			case "bt_GetPaymentData":
			{
                AppDebug.Log("[payment increment]check");
                // Only the lowest-ID row with STATUS 0 is fetched. The result is keyed by int, and
                // key 0 is taken to mean that a row came back.
                Dictionary<int, Dictionary<string, string>> keyValues = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM PAYMENT_TBL WHERE STATUS = 0 ORDER BY ID ASC LIMIT 1");
				// This shown SQL is a separate literal, so any change to the query above must be
				// copied here by hand.
				paymentData.text = "SQL=SELECT * FROM PAYMENT_TBL WHERE STATUS = 0 ORDER BY ID ASC LIMIT 1¥n";

				// The labels are cleared first because the loop below appends with +=, which would
				// otherwise add to the previous press's text.
				paymentDataReceipt.text = string.Empty;
				paymentDataProduct.text = string.Empty;
				paymentDataStatus.text = string.Empty;
				paymentDataJson.text = string.Empty;

				if(keyValues.ContainsKey(0) == true)
				{
					// With LIMIT 1 this loop runs at most once per press.
					foreach( Dictionary<string,string> keyValue in keyValues.Values )
					{
						paymentDataReceipt.text += "RECEIPT=>"+ keyValue["RECEIPT"];
						paymentDataProduct.text += ",PRODUCT_NAME=>"+ keyValue["PRODUCT_NAME"];
						// The label named for status shows the PLATFORM column; the STATUS value
						// itself is not displayed.
						paymentDataStatus.text += ",PLATFORM=>"+ keyValue["PLATFORM"];
						paymentDataJson.text += ",ORG_JSON=>"+ keyValue["ORG_JSON"];
					}
				}
				else
				{
					paymentDataReceipt.text = "RECEIPT=>empty";
					paymentDataProduct.text = "PRODUCT_NAME=>empty";
					paymentDataStatus.text = "PLATFORM=>empty";
					paymentDataJson.text = "ORG_JSON=>empty";
				}
			}
			break;

			
			case "bt_FinishPaymentData":
			{
                AppDebug.Log("[payment increment]check");
                // Same as the pending-row query, but for STATUS 1 rows. Here the product, platform
                // and JSON labels get no leading comma.
                Dictionary<int, Dictionary<string, string>> keyValues = SADataManager.execSelectSQL(SADataManager.DB_KIND.USER, "SELECT * FROM PAYMENT_TBL WHERE STATUS = 1 ORDER BY ID ASC LIMIT 1");
				paymentData.text = "SQL=SELECT * FROM PAYMENT_TBL WHERE STATUS = 1 ORDER BY ID ASC LIMIT 1¥n";

				paymentDataReceipt.text = string.Empty;
				paymentDataProduct.text = string.Empty;
				paymentDataStatus.text = string.Empty;
				paymentDataJson.text = string.Empty;
				
				if(keyValues.ContainsKey(0) == true)
				{
					foreach( Dictionary<string,string> keyValue in keyValues.Values )
					{
						paymentDataReceipt.text += "RECEIPT=>"+ keyValue["RECEIPT"];
						paymentDataProduct.text += "PRODUCT_NAME=>"+ keyValue["PRODUCT_NAME"];
						paymentDataStatus.text += "PLATFORM=>"+ keyValue["PLATFORM"];
						paymentDataJson.text += "ORG_JSON=>"+ keyValue["ORG_JSON"];
					}
				}
				else
				{
					paymentDataReceipt.text = "RECEIPT=>empty";
					paymentDataProduct.text = "PRODUCT_NAME=>empty";
					paymentDataStatus.text = "PLATFORM=>empty";
					paymentDataJson.text = "ORG_JSON=>empty";
				}
			}
			break;


			case "bt_InsertPaymentData":
			{
				// Adds a fixed dummy row with STATUS 0, the status that bt_GetPaymentData looks
				// for.
				var fields_ = new Dictionary <string, string>();

				fields_.Add("RECEIPT","receipt");
				fields_.Add("PRODUCT_NAME","30");
				fields_.Add("ORG_JSON",string.Empty);
				fields_.Add("PLATFORM","1");
				fields_.Add("STATUS","0");

                SADataManager.execInsertSQL("PAYMENT_TBL", fields_, false, SADataManager.DB_KIND.USER);
			}
			break;


			
			case "bt_InsertFinishedPaymentData":
			{
				// Same dummy row but with STATUS 1, the status that bt_FinishPaymentData looks
				// for.
				var fields_ = new Dictionary <string, string>();
				
				fields_.Add("RECEIPT","receipt");
				fields_.Add("PRODUCT_NAME","30");
				fields_.Add("ORG_JSON",string.Empty);
				fields_.Add("PLATFORM","1");
				fields_.Add("STATUS","1");

                SADataManager.execInsertSQL("PAYMENT_TBL", fields_, false, SADataManager.DB_KIND.USER);
			}
			break;

			
			case "bt_DeletePaymentData":
			{
                // Only the table name is passed, so the delete targets the user-side PAYMENT_TBL
                // as a whole. The calls that follow consume each listed product ID with Google
                // Play billing.
                SADataManager.execDeleteSQL(SADataManager.DB_KIND.USER, "PAYMENT_TBL");
                AppDebug.Log("[debug]delete");

                //消耗フラグの変更
                GoogleIAB.consumeProduct("30");
                GoogleIAB.consumeProduct("55");
                GoogleIAB.consumeProduct("120");
                GoogleIAB.consumeProduct("250");
                GoogleIAB.consumeProduct("700");
            }
			break;
        }

	}
	
}
