/*
 * Animates the player's heroes in the city. After a random pause, one to three heroes run across
 * the scene. A running hero now and then shows a speech bubble while it crosses an x range. A
 * standing hero shows a bubble whenever outside code sets standHeroCanSay, and a mouse release
 * later dismisses it. The constructor finds the scene objects by name, queries the player data,
 * registers for data changes and loads the first group of runners. The class is not a
 * MonoBehaviour, so its owner must call Update every frame and OnDestroy at teardown.
 */
using System;
using System.Collections.Generic;
using Cymevel.Mercenary2;
using Cymevel.Mercenary2.Data;
using Cymevel.Mercenary2.Entity.Character;
using Cymevel.Mercenary2.Entity.Scene;
using Cymevel.Mercenary2.Message;
using Cymevel.Mercenary2.UI;
using UnityEngine;
using Cymevel.Mercenary2.UI.Utils;
using Cymevel.Mercenary2.Behaviour;
using Cymevel.Mercenary2.Sound;
public class LJBhvCityHeroTalking

{
	public GameObject goStandHero = null;
	public string standHeroSay = null;
	public bool standHeroCanSay = false;
    /// <summary>
    /// True from the moment the stand bubble appears until it is hidden; while true, a runner's
    /// turn to talk is postponed.
    /// </summary>
    bool standHeroSaying = false;

	//time.s
    double delayTime = 3;

    string nowHeroSay = null;

	//x
	double startSayPos = 2;
	/// <summary>
	/// The run bubble shows only while the speaking runner's local x lies between startSayPos and
	/// endSayPos, here from 2 down to -9.
	/// </summary>
	double endSayPos = -9;
	
	/// <summary>
	/// Random.Range with ints excludes the max, so nextTime falls in 2..8 laps and the pause
	/// between runs in 20..89 seconds.
	/// </summary>
	int nextTimeMin = 2;
	int nextTimeMax = 9;
	
	int nextRunTimeMin = 20;
	int nextRunTimeMax = 90;
	
	/// <summary>
	/// Laps the speaking runner must complete before it may talk; 1 for the first turn.
	/// </summary>
	int nextTime = 1;

	Transform trsRenWu;

    GameObject goRunSayingHero = null;

	GameObject goRunHero1 = null;
	GameObject goRunHero2 = null;
	GameObject goRunHero3 = null;
    /// <summary>
    /// Slots in index order: entityRunHero[i] is parented under goRunHeros[i], and heroSay[i] is
    /// the line of the model loaded into it.
    /// </summary>
    List<GameObject> goRunHeros = new List<GameObject>();

    List<LJEntityCharacter> entityRunHero = new List<LJEntityCharacter>();

	GameObject goRunHeroSay = null;
	GameObject goStandHeroSay = null;
	
	UILabel labelStandHeroSay = null;
	UILabel labelRunHeroSay = null;
	
    List<string> heroSay = new List<string>();

	Camera cameraToLookAt = null;

    LJDtPlayerMe playerMe = null;
    List<LJDtHero> heros = null;

    /// <summary>
    /// While no dismissal is pending, oldTime follows the current time every frame, so the wait
    /// before hiding starts at the release.
    /// </summary>
    DateTime oldTime;
    DateTime newTime;

    DateTime lastRunTime;

    bool mouseDown = false;
    bool mouseCanClick = false;

    /// <summary>
    /// Width of the talk range (2 - -9 = 11). A per-frame x change larger than this is taken as the
    /// runner jumping back to its start, and is counted as one lap.
    /// </summary>
    private double maxRunLenth;

	bool runHeroCanSay	=false;
	bool runHeroSaying	=false;

	bool heroRunning	=false;
	/// <summary>
	/// Starts at 0 so the first run begins on the first Update after runners are loaded.
	/// </summary>
	int nextRunTime		=0;

    int runTime = 0;

    double oldPos = 0;
    double newPos = 0;

	public LJBhvCityHeroTalking()
	{

		// Needs a Renwu object with children hero_1..hero_3 and UIHeroTalking, plus a
		// CityMainCamera object; a missing one throws a NullReferenceException here.
		trsRenWu = GameObject.Find("Renwu").transform;

		goRunHero1 = trsRenWu.FindChild("hero_1").gameObject;
		goRunHero2 = trsRenWu.FindChild("hero_2").gameObject;
		goRunHero3 = trsRenWu.FindChild("hero_3").gameObject;

		goRunHeroSay = trsRenWu.FindChild("UIHeroTalking").FindChild("LJUIButtonTalkRunning").gameObject;
		goStandHeroSay = trsRenWu.FindChild("UIHeroTalking").FindChild("LJUIButtonTalkStand").gameObject;
		goRunHeroSay.SetActive(false);
		goStandHeroSay.SetActive(false);

		
		labelRunHeroSay = 	goRunHeroSay.transform.FindChild("LJUILabelTalkStory").GetComponent<UILabel>();
		labelStandHeroSay =	goStandHeroSay.transform.FindChild("LJUILabelTalkStory").GetComponent<UILabel>();

		cameraToLookAt = GameObject.Find("CityMainCamera").GetComponent<Camera>();
		
		oldTime = LJTime.ServerTime;
		newTime = LJTime.ServerTime;

		lastRunTime = LJTime.ServerTime;

        // Seeding both with the same x keeps the first frame from counting as a lap.
        oldPos = newPos = this.goRunHero1.transform.localPosition.x;

        maxRunLenth = startSayPos - endSayPos;

        runTime = 0;

        goRunHeros.Add(goRunHero1);
        goRunHeros.Add(goRunHero2);
        goRunHeros.Add(goRunHero3);

        goRunSayingHero = goRunHero1;

        // OnDataQuery fills heros from the answer; LoadNextHeros below needs that list.
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184,
                                                                     OnDataQuery,
                                                                     new LJDtPlayer.QPBase()));

        // Later changes reach OnDataChange, which re-queries on an OPCallHeroNotice.
        LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtAddChangeHandler(184,
                                                                              OnDataChange));

        LoadNextHeros();
		
	}

    public void Update()
    {

        // No runners are loaded, e.g. the player has no heroes, so nothing is turned or shown.
        if (entityRunHero == null || entityRunHero.Count < 1)
        {
            return;
        }
		
		newTime = LJTime.ServerTime;

        // Keeps only the y difference so the bubble turns about its vertical axis. Example: camera
        // (5,10,-3), bubble (1,2,0) gives target (0,8,0) and look point (5,2,-3), level with the
        // bubble.
        Vector3 target = cameraToLookAt.transform.position - goRunHeroSay.transform.position;
		target.x =0;
		target.z =0;

		goRunHeroSay.transform.LookAt(cameraToLookAt.transform.position - target);

		target = cameraToLookAt.transform.position - goStandHeroSay.transform.position;
		target.x =0;
		target.z =0;

		goStandHeroSay.transform.LookAt(cameraToLookAt.transform.position - target);
		
		// The stand hero aims at the same point as the stand bubble.
		if(goStandHero!=null)
			goStandHero.transform.LookAt(cameraToLookAt.transform.position - target);
		

		if(!heroRunning)
		{
			double val =(newTime - lastRunTime).TotalSeconds;
			// A run starts once more than nextRunTime seconds have passed since the last one
			// ended; only the first entityRunHero.Count slots are activated.
			if(val > nextRunTime)
			{
                for(int i=0;i< entityRunHero.Count ;i++)
                {
                    goRunHeros[i].SetActive(true);
                    entityRunHero[i].PlayAnim("run", (byte)LJAnimation.PlayMode.Loop, 1f);
                }
				
				heroRunning = true;
				// Returning skips the lap and bubble logic on the frame a run starts.
				return;
			}
			
		}

		if(heroRunning)
		{
			// A run ends when hero_1's local z drops below -20: all three slots hide, a new pause
			// is drawn and a new group is loaded.
			if(goRunHero1.transform.localPosition.z<-20)
			{
				heroRunning = false;
				
				goRunHero1.SetActive(false);
                goRunHero2.SetActive(false);
                goRunHero3.SetActive(false);

				lastRunTime = LJTime.ServerTime;
				nextRunTime = UnityEngine.Random.Range(nextRunTimeMin,nextRunTimeMax);
				
				LoadNextHeros();
			}

		}

        // Example: x going from -10 to 3 in one frame changes by 13 > 11, so runTime goes up by
        // one.
        oldPos = newPos;
        newPos = this.goRunSayingHero.transform.localPosition.x;

        if(System.Math.Abs(newPos - oldPos ) > maxRunLenth)
        {
            runTime ++;
        }
		
		// The stand bubble waits while a runner is talking; standHeroCanSay is consumed here, so
		// outside code sets it once per line.
		if(standHeroCanSay && !runHeroSaying)
		{
			labelStandHeroSay.text = standHeroSay;
			goStandHeroSay.SetActive(true);
			standHeroCanSay = false;
			standHeroSaying = true;
			mouseCanClick = true;
		}

		
        // The label text is set once when the turn opens; runHeroCanSay stays true until the
        // runner passes endSayPos.
        if (runTime >= nextTime && !runHeroCanSay)
        {
            runHeroCanSay = true;
            labelRunHeroSay.text = nowHeroSay;
        }

        // Kept 4 units above the speaking runner every frame, even while hidden.
        goRunHeroSay.transform.position = new Vector3(goRunSayingHero.transform.position.x, goRunSayingHero.transform.position.y + 4.0f, goRunSayingHero.transform.position.z);
		
		
        if (runHeroCanSay)
        {
            if (standHeroSaying)
            {
                // Dropping runTime by one makes the turn wait for the next lap. The return also
                // skips the mouse handling on this frame.
                runTime--;//重设为上一次检查
                runHeroCanSay = false;
                return;
            }
            else
            {
                //目前没有站立英雄说话

                if (goRunSayingHero.transform.localPosition.x < startSayPos
                    && goRunSayingHero.transform.localPosition.x > endSayPos)
                {
                    runHeroSaying = true;
                    goRunHeroSay.SetActive(true);
                }
                else
                {

                    //跑动英雄出了说话点
                    runHeroSaying = false;
                    goRunHeroSay.SetActive(false);
                }

                // Past endSayPos the turn ends: the lap count restarts and the next turn needs
                // 2..8 more laps.
                if (goRunSayingHero.transform.localPosition.x < endSayPos)
                {
                    runTime = 0;

                    runHeroCanSay = false;

                    nextTime = UnityEngine.Random.Range(nextTimeMin, nextTimeMax);
                }
            }
        }


        // Only the first left-button release after the stand bubble appears counts.
        if (mouseCanClick && Input.GetMouseButtonUp(0))
        {
            mouseCanClick = false;
            mouseDown = true;

        }

        if (mouseDown)
        {
            // Example: with the release at time t, the bubble hides on the first frame later than
            // t + 3 seconds of server time.
            if ((newTime - oldTime).TotalSeconds > delayTime)
            {
                mouseDown = false;

                goStandHeroSay.SetActive(false);
                standHeroSaying = false;
            }
        }
        else
        {
            oldTime = LJTime.ServerTime;
        }

    }



	/// <summary>
	/// Replaces the runners with a new random group of distinct models and picks which one talks
	/// next. The previous entities are unloaded first.
	/// </summary>
	void LoadNextHeros()
	{
		if(goRunHero1 == null || goRunHero2 ==null || goRunHero3 == null)
			return;
		
		heroSay.Clear();
		
        for (int i = 0; i < entityRunHero.Count; i++)
        {
            if (entityRunHero[i] != null)
            {
                entityRunHero[i].Unload();
				
                entityRunHero[i] = null;
            }
        }

		
        entityRunHero.Clear();

		List<int> loadModelIDs = new List<int>();
		
		List<int> lst=LJUIUtils.Instance.GetHeroCfg().GetTabKeys();
		
		//加载几个跑动英雄

        int maxLoad = 4;
		
		// heros is set only by OnDataQuery. With no heroes this returns with entityRunHero empty,
		// which makes Update return early.
		if(heros.Count < 1)
		{
			return;
		}
		
		// Random.Range excludes its int max, so loadNum is 1..3 with three or more heroes. With
		// fewer it is 1..heros.Count; e.g. two heroes give maxLoad 3 and loadNum 1 or 2.
		if(heros.Count < maxLoad)
		{
			maxLoad = heros.Count + 1;
		}

        int loadNum = UnityEngine.Random.Range(1, maxLoad);

        // Several heroes can share one model, so loadNum may not exceed the distinct model count.
        for (int i = 0; i < heros.Count; i++)
        {
            int modelId = LJUIUtils.Instance.GetHeroTab(heros[i].Id).ModelResId;
            if (!loadModelIDs.Contains(modelId))
            {
                loadModelIDs.Add(modelId);
            }
        }
        loadNum = System.Math.Min(loadNum, loadModelIDs.Count);
        loadModelIDs.Clear();

		
        // Sizes the list to loadNum so slots can be assigned by index below.
        for (int i = 0 ; i< loadNum ; i++)
        {
			LJEntityCharacter t = new LJEntityCharacter();
			entityRunHero.Add(t);
		}

		//保证不会重复加载
		
        int rand = 0;

        // Picks until there are loadNum distinct model ids. loadNum is capped above at the number
        // of distinct models, so this always finishes.
        while (loadModelIDs.Count < loadNum)
        {

            rand = UnityEngine.Random.Range(0, heros.Count);

            int val = LJUIUtils.Instance.GetHeroTab(heros[rand].Id).ModelResId;

            if (!loadModelIDs.Contains(val))
            {
                loadModelIDs.Add(val);

                // heroSay gets one line per picked model in the same order, so heroSay[i] belongs
                // to slot i.
                heroSay.Add(LJUIUtils.Instance.GetHeroTab(heros[rand].Id).CityHeroRunDialogue);
            }
        }
		
		float entityScale = 1.0f;
		
        for (int i = 0 ; i < loadNum ; i++)
        {
			entityRunHero[i] = new LJEntityCharacter();
			
			// Copies i because the lambda runs when loading finishes, and all closures would
			// otherwise share the one loop variable.
			int index = i;
			
			// When loaded, the model is parented under its slot with a zero local transform, so it
			// moves with the slot; its layer is set to 0.
			entityRunHero[i].Load(loadModelIDs[i],()=>
				{
					entityRunHero[index].Trans.parent= goRunHeros[index].transform;
				
					entityRunHero[index].Trans.localPosition = Vector3.zero;
					entityRunHero[index].Trans.localEulerAngles = Vector3.zero;
					entityRunHero[index].Trans.localScale = Vector3.one * entityScale;
					
					NGUITools.SetLayer(entityRunHero[index].GameObj,0);
				}
			);
			
			entityRunHero[i].PlayAnim("run",(byte)LJAnimation.PlayMode.Loop,1.0f);
		
		
		}
		
        loadModelIDs.Clear();

        lst.Clear();

        lst = null;

        loadModelIDs = null;
		
		
		// The talker is one of the loaded slots, chosen from 0..loadNum-1.
		int nowSayIndex = UnityEngine.Random.Range(0,loadNum);
		
        nowHeroSay = heroSay[nowSayIndex];

        goRunSayingHero = goRunHeros[nowSayIndex];


	}

	
    /// <summary>
    /// Only player-me data is kept; heros takes playerMe.Heros and is read at each LoadNextHeros.
    /// </summary>
    void OnDataQuery(LJData data)
    {
        if (data is LJDtPlayerMe)
        {
            playerMe = data as LJDtPlayerMe;

            this.heros = playerMe.Heros;
        }
    }

    /// <summary>
    /// Does not reload runners: a recruit notice re-queries the player, and the new list takes
    /// effect when the current run ends.
    /// </summary>
    void OnDataChange(LJData data, List<LJDtOperationParam> changeParams)
    {
		
		
        LJDtPlayerMe player = data as LJDtPlayerMe;
        if (player != null)
        {
            foreach (LJDtOperationParam changeParam in changeParams)
            {

                //有新英雄招募/被抓，需要更新城市跑动英雄
                if (changeParam is LJDtPlayerMe.OPCallHeroNotice)
                {
                    LJGame.Instance.SendMessage(this, MsgTarget.Data, new LJMsgDtQuery(184,
                                                                                         OnDataQuery,
                                                                                         new LJDtPlayer.QPBase()));
                }
            }
        }
    }


    /// <summary>
    /// Unloads the runner models and drops references; the scene objects themselves stay in place.
    /// </summary>
    public void OnDestroy()
    {
        goStandHero = null;
		
        if (entityRunHero != null)
        {
            for (int i = 0; i < entityRunHero.Count;i++ )
            {
                if (entityRunHero[i] != null)
                {
                    entityRunHero[i].Unload();
						
                    entityRunHero[i] = null;
                   
                }

            }

            entityRunHero.Clear();

            entityRunHero = null;
        }

        if (goRunHeros != null)
        {
            for (int i = 0; i < goRunHeros.Count; i++)
            {
                goRunHeros[i] = null;
            }
            goRunHeros.Clear();
            goRunHeros = null;
        }




        if (heroSay != null)
        {
            heroSay.Clear();
            heroSay = null;
        }

        goRunSayingHero = null;

        goRunHero1 = null;
        goRunHero2 = null;
        goRunHero3 = null;

        goRunHeroSay = null;
        goStandHeroSay = null;
        labelStandHeroSay = null;
        labelRunHeroSay = null;
        cameraToLookAt = null;

        playerMe = null;
        heros = null;
    }
}
