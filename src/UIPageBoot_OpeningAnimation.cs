/*
 * Plays the opening movie full screen during init, then changes to the title screen and marks the
 * movie as watched. On a first viewing the movie has no controls and cannot be skipped. Once
 * AccountManager.isWatched is true, any input cancels it.
 */
using UnityEngine;
using WeldaNex;

/// <summary>
/// オープニングムービー表示ページ
/// </summary>
public class UIPageBoot_OpeningAnimation : UIPageAppBase
{
    /// <summary>表示時間</summary>
    public const float DISPLAY_TIME = 0.0f;

    public const string IS_WATCHED_KEY = "IS_WATCHED";
    
    private float _displayTime;

    protected override void UIInit() 
    {
        _displayTime = DISPLAY_TIME;
        SetInitComplete();

        var movie_mode = FullScreenMovieControlMode.Hidden;
        if (AccountManager.isWatched)
        {
            movie_mode = FullScreenMovieControlMode.CancelOnInput;
        }
        Handheld.PlayFullScreenMovie("opening.mp4", Color.black, movie_mode, FullScreenMovieScalingMode.AspectFit);
    }
    
    
    protected override void UIUpdate()
    {
        base.UIUpdate();

		_displayTime -= Time.deltaTime;
		
		if (!IsTouchEnable)
        {
            return;
        }

        if (SAUISystemManager.IsExecOpenReqest ||
            !OwnerScreenManager.IsStateIdle)
        {
            return;
        }

        // 再生完了待つ(スタートページではないので一度再生が始まれば終わる前に画面遷移しない)
        if (_displayTime <= 0)
        {
            SAUISystemManager.setScreenChange("RES_ID_UIScreenTitle");
            // Setting this makes later playbacks skippable by input.
            AccountManager.isWatched = true;
        }
    }

    protected override void UIButtonClicked(UIButton btn)
    {

    }
}
