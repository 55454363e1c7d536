/*
 * Sets up one entry of the tutorial area list. It fills in the entry's name and number and enables
 * its button only for the active area. Areas 3 and 5 get a decorated sub-frame, which is hidden
 * again if the area is cleared. A cleared entry keeps that flag until the animator helper fires a
 * trigger; the cleared icon is then shown with a sound, once.
 */
using UnityEngine;
using WeldaNex;

public class UIObj_TutorialAreaCell : SACustomBehaviour
{

    [SerializeField]
    private UILabel _labelAreaName;
    [SerializeField]
    private UILabel _labelAreaNumber;
    [SerializeField]
    private Animator _cleardIconAnc;
    [SerializeField]
    private SAUtil_AnimatorHelper _helper;
    [SerializeField]
    private UIButton _button;
	[SerializeField]
	private UISprite _InfoImage;
	[SerializeField]
	private UILabel _InfoLabel2;
    [SerializeField]
	private GameObject _rareStarImage;
    [SerializeField]
    private GameObject _rareWardLabel;
    [SerializeField]
    private GameObject _btBrightBoard;
    [SerializeField]
    private GameObject _subFrame;

    /// <summary>
    /// Set by SetUp and reset by the first MotionCallback, so the cleared-icon reveal plays only
    /// once per SetUp call.
    /// </summary>
    private bool _isCleard;


    public SAUtil_AnimatorHelper Helper { get { return _helper; } }

	

	
	
	public void SetUp(string missionName , int missionNumber, bool active , bool cleard)
    {
        _labelAreaName.text = missionName;
        _labelAreaNumber.text = missionNumber.ToString();
        _button.isEnabled = active;
        _btBrightBoard.SetActive(active);
        // Areas 3 and 5 differ only in whether the star image or the ward label is shown and which
        // sprite the info image uses. Any other number hides the sub-frame.
        switch (missionNumber)
        {
            case 3:
                _subFrame.SetActive(true);
                _rareStarImage.SetActive(true);
                _rareWardLabel.SetActive(false);
                _InfoImage.spriteName = "QuestScreen_UI_deco_quest_22";
                break;

            case 5:
                _subFrame.SetActive(true);
                _rareStarImage.SetActive(false);
                _rareWardLabel.SetActive(true);
                _InfoImage.spriteName = "QuestScreen_UI_deco_quest_21";
                break;

            default:
                _subFrame.SetActive(false);
                break;
        }
        _isCleard = cleard;
        // The cleared icon always starts hidden. Only MotionCallback turns it on, so it appears in
        // step with the helper's animation trigger.
        _cleardIconAnc.gameObject.SetActive(false);
        if (cleard)
        {
            // This runs after the switch, so a cleared area 3 or 5 still loses the sub-frame the
            // switch just enabled.
            _subFrame.SetActive(false);
        }
        // Any trigger from the helper reaches MotionCallback, which ignores the trigger value
        // itself.
        _helper.setTriggerCallback(MotionCallback);
    }

    void MotionCallback(SAUtil_AnimatorHelper.TRIGGER trigger)
    {
        if (_isCleard)
        {
            _cleardIconAnc.gameObject.SetActive(true);
            _cleardIconAnc.SetBool("bFirst" , true);
            SAAudioManager.Play(AUDIO.SE.SE_0012);
            _isCleard = false;
        }
    }


}
