/*
 * Base class for list rows. It holds the display tables indexed by guild type and by join setting.
 * SetButtonColor swaps the button's sprite by colour, and BLUE and any unlisted colour share one
 * sprite. The button must carry a UISprite.
 */
using UnityEngine;

public class UIListObjectBase : MonoBehaviour
{
    protected string[] _ambienceType = { "普通", "まったり", "ガツガツ" };
    protected string[] _approvalType = { "手動承認", "自動承認" };

    protected void SetButtonColor(UIButton button, COLOR_CODE_LIST.COLOR color)
    {
        UISprite sprite = button.GetComponent<UISprite>();
        string color_name;

        switch (color)
        {
            case COLOR_CODE_LIST.COLOR.BLUE:
                color_name = "Common_UI_btn_common_02";
                break;
            case COLOR_CODE_LIST.COLOR.PINK:
                color_name = "Common_UI_btn_common_13";
                break;
            case COLOR_CODE_LIST.COLOR.ORANGE:
                color_name = "Common_UI_btn_common_11";
                break;
            default:
                color_name = "Common_UI_btn_common_02";
                break;
        }

        sprite.spriteName = color_name;
    }
}
