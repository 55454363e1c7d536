/*
 * In raid battles, shows up to three ranking ribbons built from the ranking text and rebuilds them
 * about every ten seconds for as long as this object lives. It waits for MGManager.InitEnd before
 * checking the battle type, so in a non-raid battle the loop never starts.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using WeldaNex;

public class UIObjectMainGame_WaveObjects : SACustomBehaviour
{
	//---------------------------------------------------------- Public Methods

	//----------------------------------------------------------- Event Methods
	List<UIObjectMainGame_RankingRibbon> _ribbonList = new List<UIObjectMainGame_RankingRibbon>();
    
    protected IEnumerator Start()
    {
        while (!MGManager.InitEnd)
        {
            yield return 0;
        }

        if(MGManager.Battle.IsRaidBattle)
        {
            this.StartCoroutine(RankingMain());
        }
    }

	void Update ()
	{
	}

    /// <summary>
    /// Each pass destroys the previous ribbons before creating the new ones, so at most three exist
    /// at any time.
    /// </summary>
    IEnumerator RankingMain()
    {
        while(true)
        {
            //前の掲示物を削除
            foreach(UIObjectMainGame_RankingRibbon ribbon in _ribbonList)
            {
                Destroy(ribbon.gameObject);
            }
            _ribbonList = new List<UIObjectMainGame_RankingRibbon>();

            List<string> dispString = MGManager.SoulBurst.getRankingDispText();

            int count = 0;
            foreach( string prm in dispString )
            {
                // Each ribbon is offset by its index, so the third ribbon (count 2) sits at (40,
                // -80, 0).
                GameObject go = CreateWork( MGManager.Prefab.get<GameObject>("RES_ID_UIOBJECTMAINGAME_RANKINGRIBBON") , this.CacheTransform , new Vector3( (float)count * 20.0f , (float)count * -40.0f , 0 ) );
                UIObjectMainGame_RankingRibbon ribbon = go.GetComponent<UIObjectMainGame_RankingRibbon>();
                ribbon.setup(count,prm);

                _ribbonList.Add(ribbon);

                if(++count >= 3) break;
            }

            yield return 0;
            yield return new WaitForSeconds(10.0f);
        }
    }
}
