/*
 * Plays the prologue as four text pages, typed out by a typewriter over a dimmed background while
 * music loops. Each btNext click either finishes the current typing at once or moves to the next
 * page, and after the last page the page backs out to the previous one. UIUpdate shows the notify
 * icon as soon as typing ends on its own, so the icon marks a page that is ready to advance.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;



/// <summary>
/// 説明: チュートリアルプロローグシーン
/// </summary>
public class UIPageTutorial_Prologue : UIPageAppBase
{
    private const string BACKGROUND_RES_ID = "RES_ID_bg00019_talk";

    [SerializeField]
    private UI2DSprite _bg = null;
    [SerializeField]
    private UIObj_TalkTypeWriter _talkTypeWriter = null;

    [SerializeField]
    private GameObject _notifyIcon = null;

    /// <summary>
    /// Keys must run from 1 with no gaps, because _talkNum counts upward and is compared with
    /// Count. The {0} in page 3 is replaced with the user name.
    /// </summary>
    private Dictionary<int, string> talk = new Dictionary<int, string>()
    {
        {1,"錬金術より生まれし、人智を超えた人工生命\n「ファントム」\n\nその「ファントム」を軍事利用した\nガルド帝国の手により、世界は戦火に包まれた。"},
        {2,"ガルド帝国は、ファントムを保持せず\n不戦の姿勢を貫いてきたアルティア王国に\n対しても侵略を開始。"},
        {3,"アルティア王国のソウルズアルケミスト\n“{0}”\n\nアルティア王国守備隊の少年“カイド”"},
        {4,"幼き頃から共に育ち、共に歩んできた2人に、\nガルド帝国の魔の手が伸びようとしていた…。"},
    };

    private int _talkNum = 1;

	protected override void UIInit ()
	{
        StartCoroutine(LoadEndWait());
	}

    private IEnumerator LoadEndWait()
    {
        WeldaNex.SAAudioManager.Play("RES_ID_BGM_0010", true, 2.0f);
        SACB_GetObjectRequest(BACKGROUND_RES_ID, typeof(Sprite));
        while (!SACB_IsPrefabLoadEnd())
            yield return 0;

        _talkNum = 1;
        _bg.sprite2D = SACB_GetLoadedPrefab<Sprite>(BACKGROUND_RES_ID);
        _bg.color = new Color(0.454901981f, 0.454901981f, 0.454901981f);
        // The first page is shown without string.Format. Every later page goes through
        // string.Format with the user name.
        _talkTypeWriter.setSerif(talk[_talkNum], 24, Color.white);
        _notifyIcon.SetActive(false);

        AppDebug.Log("通信完了");
        SetInitComplete();
        yield return 0;
    }

	protected override void UIButtonClicked ( UIButton btn )
	{
        switch (btn.name)
        {
            case "btNext":
                // While text is still typing, the click only completes it and leaves _talkNum
                // unchanged.
                if (_talkTypeWriter._isFinished == false)
                {
                    _talkTypeWriter.finishSetText();
                    _notifyIcon.SetActive(true);
                }
                else
                {
							_talkNum++;
                    // With four pages, a click on the fourth page after its typing finishes makes
                    // _talkNum 5, which exceeds Count and calls BackPage.
                    if (_talkNum > talk.Count)
                    {
                        OwnerScreenManager.BackPage();
                    }
                    else
                    {
                        _notifyIcon.SetActive(false);
                        _talkTypeWriter.setSerif(string.Format(talk[_talkNum], AccountManager.UserName), 24, Color.white);
                    }
                }
                break;
        }
	}


    protected override void UIUpdate()
    {
        if (_talkTypeWriter._isFinished && !_notifyIcon.activeSelf)
            _notifyIcon.SetActive(true);
    }

}
