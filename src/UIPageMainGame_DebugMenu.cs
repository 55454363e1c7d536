/*
 * An in-battle debug menu that tunes the three MGChrParam order-rate values with sliders and
 * applies cheats to the running battle. The sliders map their 0 to 1 range onto rates from 0 to 5.
 * UIInit divides the current rates by 5 to place the handles, and each slider callback multiplies
 * by 5 again, raises the result to at least 0.1, and writes both the rate and its label. The
 * button checks are separate if statements on the button name.
 */
using UnityEngine;


public class UIPageMainGame_DebugMenu : UIPageAppBase
{
    [SerializeField]
    private UISlider _sliderNormalSpeed;

    [SerializeField]
    private UISlider _sliderSpecialSpeed;

    [SerializeField]
    private UISlider _sliderShapeChangeSpeed;

    [SerializeField]
    private UILabel _labelNormalSpeed;

    [SerializeField]
    private UILabel _labelSpecialSpeed;

    [SerializeField]
    private UILabel _labelShapeChangeSpeed;

    protected override void UIInit()
    {
        //既存数値の反映
        _sliderNormalSpeed.value = MGChrParam.ORDER_RATE_NORMAL_ATTACK / 5f;
        _sliderSpecialSpeed.value = MGChrParam.ORDER_RATE_SPECIAL_ATTACK / 5f;
        _sliderShapeChangeSpeed.value = MGChrParam.ORDER_RATE_SHAPE_CHANGE / 5f;

        SetInitComplete();
    }

    protected override void UIButtonClicked(UIButton btn)
    {
        if (btn.name == "btDebugEffectTest")
        {
            OwnerScreenManager.SwapPage("RES_ID_UIPAGEMAINGAME_CHECKCHARAEFFECT",string.Empty, null,0);
        }

        if (btn.name == "btDebugSoulBurst")
        {
            // A large fixed amount is added to the soul burst gauge through its debug method.
            MGManager.SoulBurst.AddGaugeDebug(100000);
        }

        if (btn.name == "btDebugEnemyHP1")
        {
            foreach( MGChrParam ep in MGManager.Battle.Enemies )
            {
                if (ep.IsDead == false)
                {
                    // NowHp - 1 is passed as the damage, meant to leave each living enemy at 1 HP;
                    // for example, 250 HP takes 249. Dead enemies are skipped.
                    MGManager.Battle.SetDamage(ep, ep.NowHp - 1);
                }
            }
        }

        if (btn.name == "btDebugEnemyHPMAX")
        {
            foreach (MGChrParam ep in MGManager.Battle.Enemies)
            {
                if (ep.IsDead == false)
                {
                    // MaxHp is used as the cure amount, which is enough to refill from any HP
                    // level.
                    ep.setCure(ep.MaxHp);
                }
            }
        }

        if (btn.name == "btDebugSoulChangeTest")
        {
            OwnerScreenManager.SwapPage("RES_ID_UIPAGEMAINGAME_CHECKSOULCHANGE", string.Empty, null, 0);
        }

        if (btn.name == "btDebugPlayerHP1")
        {
            foreach (MGChrParam ep in MGManager.Battle.Players)
            {
                if (ep.IsDead == false)
                {
                    // Same 1-HP trick as for enemies, applied to each living player.
                    MGManager.Battle.SetDamage(ep, ep.NowHp - 1);
                }
            }
        }

        if (btn.name == "btDebugSPCharge")
        {
            foreach (MGChrParam ep in MGManager.Battle.Players)
            {
                if (ep.IsDead == false)
                {
                    ep.addSpGauge(100);
                }
            }
        }


        //終了
        if (btn.name == "btClose")
        {
            // Closes this menu through the battle UI manager instead of OwnerScreenManager.
            MGManager.UI.BackPage();
        }
    }

    /// <summary>
    /// Handles a dialog result: true switches to the map screen, and false goes back one page.
    /// </summary>
    private void Confirmationg(bool dialogResult)
    {
        if( dialogResult == true )
        {
            WeldaNex.SAUISystemManager.setScreenChange("RES_ID_UISCREENMAP", string.Empty);
        }
        else
        {
            MGManager.UI.BackPage();
        }
    }


    public void onChangeSliderNormalSpeed()
    {
        // Slider 0.5 gives 2.50. Slider 0 gives 0, which is raised to the 0.1 floor and shown as
        // 0.10, so the rate never reaches zero.
        float value = Mathf.Max(0.1f, 5f * _sliderNormalSpeed.value);
        _labelNormalSpeed.text = value.ToString("0.00");
        MGChrParam.ORDER_RATE_NORMAL_ATTACK = value;
    }

    public void onChangeSliderSpecialSpeed()
    {
        float value = Mathf.Max(0.1f, 5f * _sliderSpecialSpeed.value);
        _labelSpecialSpeed.text = value.ToString("0.00");
        MGChrParam.ORDER_RATE_SPECIAL_ATTACK = value;
    }

    public void onChangeSliderShapeChangeSpeed()
    {
        float value = Mathf.Max(0.1f, 5f * _sliderShapeChangeSpeed.value);
        _labelShapeChangeSpeed.text = value.ToString("0.00");
        MGChrParam.ORDER_RATE_SHAPE_CHANGE = value;
    }
}
