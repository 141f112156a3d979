/*
 * Runs one cave-themed play session. On wake it loads the level JSON named by GameManager, parses
 * the activities, a bonus activity and the progress-bar point count, shows one of the player's two
 * child models, and hands all of it to the sibling ActivityLevel. As an ActivityLevelListener it
 * reacts to events: an activity win plays a timed cave animation, and a level win totals correct
 * attempts, fills the victory screen and hides the in-game HUD. Reload repeats the setup after a
 * win, and the end-screen buttons destroy the select-level object and ask GameManager to reload
 * the map.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Manifesto.Manager;

public class GameLevel : ActivityLevelListener {

	/// <summary>
	/// Sibling component, cached so that both Awake and Reload can feed it the parsed level data.
	/// </summary>
	private ActivityLevel activityLevel;
	
	public Animator feedBackAnimator;
	public VictoryScreen victoryScreenScript;
	/// <summary>
	/// Assigned in the inspector. CaveElements needs children named drop, drop2, cave_stalactits,
	/// cave_stalactits2 and bat_flying to bat_flying3, and player needs at least two children.
	/// </summary>
	public GameObject CaveElements, bonusElm, PauseButton, Timer, ProgressBar, victoryScreen, RopeAndTools, player;
	
	void Awake(){
		activityLevel = GetComponent<ActivityLevel>();
		AudioManager.Instance.Play(AudioManager.Instance.Data.GameplayTheme);
		List<ActivityInfo> actList = new List<ActivityInfo>();
        Debug.Log(GameManager.Instance.LevelJSONtoLoad + "_" + GameManager.Instance.Player);
		string json = Resources.Load<TextAsset>(GameManager.Instance.LevelJSONtoLoad).text;
		// The second argument joins the level name and the player with an underscore, so level L
		// with player Cebola gives L_Cebola.
		ActivityInfo[] act = ActivityParser.ParseLevel(json, GameManager.Instance.LevelJSONtoLoad + "_" + GameManager.Instance.Player);
		ActivityInfo bon = ActivityParser.ParseBonusActivities(json);
		int progresPoints = ActivityParser.progressBarPoints(json);
		
		actList.AddRange(act);
        Debug.Log(GameManager.Instance.Player);
        // Child 0 is shown only on an exact, case-sensitive match with "Cebola". Any other value,
        // including null, shows child 1.
        if (GameManager.Instance.Player == "Cebola")
        {
            player.transform.GetChild(0).gameObject.SetActive(true);
            player.transform.GetChild(1).gameObject.SetActive(false);
        }
        else
        {
            player.transform.GetChild(0).gameObject.SetActive(false);
            player.transform.GetChild(1).gameObject.SetActive(true);
        }
        // The bonus activity goes in as its own argument and is never added to actList.
        activityLevel.InitializeGroup(actList, progresPoints, bon);
	}

	public void Reload()
    {
        Destroy(victoryScreenScript.gameObject);    
        // Later wins call setVictoryScreeen on the VictoryScreen read from the victoryScreen
        // object.
        victoryScreenScript = victoryScreen.GetComponent<VictoryScreen>();

        // This undoes the hide done in OnLevelVictory, and the bar starts empty again.
        bonusElm.SetActive(true);
        ProgressBar.SetActive(true);
        Timer.SetActive(true);
        PauseButton.SetActive(true);
        RopeAndTools.SetActive(true);
        ProgressBar.GetComponent<ProgressBarBehavior>().reset();
		// From here the steps mirror Awake, except that the player model is not chosen again and
		// stays as it was.
		activityLevel = GetComponent<ActivityLevel>();
		AudioManager.Instance.Play(AudioManager.Instance.Data.GameplayTheme);
		List<ActivityInfo> actList = new List<ActivityInfo>();
        Debug.Log(GameManager.Instance.LevelJSONtoLoad + "_" + GameManager.Instance.Player);
		string json = Resources.Load<TextAsset>(GameManager.Instance.LevelJSONtoLoad).text;
		ActivityInfo[] act = ActivityParser.ParseLevel(json, GameManager.Instance.LevelJSONtoLoad + "_" + GameManager.Instance.Player);
		ActivityInfo bon = ActivityParser.ParseBonusActivities(json);
		int progresPoints = ActivityParser.progressBarPoints(json);
		
		actList.AddRange(act);
		activityLevel.InitializeGroup(actList, progresPoints, bon);
	}


	void Update () {
	
		// In the editor Application.Quit has no effect, so Escape only quits a built player.
		if (Input.GetKeyDown(KeyCode.Escape)){
			Application.Quit();
		}
	}

/* ----------------------------------------------------------------------------  */
/* ----------------------------------------------------------------------------  */
	/* ACTIVITY RELATED EVENTS. */
	public override IEnumerator OnActivityVictory(Activity activity){
        // The drops stay hidden for 1.8 s, through the stalactite play and the move, and are then
        // re-enabled before their Play trigger.
        CaveElements.transform.Find("drop").gameObject.SetActive(false);
        CaveElements.transform.Find("drop2").gameObject.SetActive(false);

        yield return new WaitForSeconds(0.3f);
        CaveElements.transform.Find("cave_stalactits").GetComponent<Animator>().SetTrigger("Play");
        CaveElements.transform.Find("cave_stalactits2").GetComponent<Animator>().SetTrigger("Play");
        // The target is the current local y minus 10, so y 2 ends at -8. Each activity win moves
        // the cave another 10 units down, linearly over 1.5 s.
        iTween.MoveTo(CaveElements.gameObject, iTween.Hash("position", new Vector3(CaveElements.transform.localPosition.x, CaveElements.transform.localPosition.y - 10.0f, CaveElements.transform.localPosition.z), "time", 1.5f,"easeType", iTween.EaseType.linear));
        player.GetComponentInChildren<Animator>().SetTrigger(Animator.StringToHash("ActivityVictory"));

        // This wait matches the 1.5 s tween time, so the bats and drops start after the move ends.
        yield return new WaitForSeconds(1.5f);

        CaveElements.transform.Find("drop").gameObject.SetActive(true);
        CaveElements.transform.Find("drop2").gameObject.SetActive(true);

        CaveElements.transform.Find("bat_flying").GetComponent<Animator>().SetTrigger("Play");
        CaveElements.transform.Find("bat_flying2").GetComponent<Animator>().SetTrigger("Play");
        CaveElements.transform.Find("bat_flying3").GetComponent<Animator>().SetTrigger("Play");

        CaveElements.transform.Find("drop").GetComponent<Animator>().SetTrigger("Play");
        CaveElements.transform.Find("drop2").GetComponent<Animator>().SetTrigger("Play");
	}

	/// <summary>
	/// The loss and progress events yield once and do nothing else.
	/// </summary>
	public override IEnumerator OnActivityLoss(Activity activity){
        yield return null;
	}

	public override IEnumerator OnActivityPositiveProgress(Activity activity){
		yield return null;
	}

	public override IEnumerator OnActivityNegativeProgress(Activity activity){
		yield return null;
	}
	/* -------------------------------------------------------------------------------  */
	/* -------------------------------------------------------------------------------  */
	/* LEVEL RELATED EVENTS. */
	public override void OnLevelVictory(ActivityLevel activityLevel){
        // Sums correctAttempts over every ActivityScore, so scores of 3, 0 and 2 give 5.
        var acertosFinais = 0;
        foreach (var score in activityLevel.ActivityScores)
        {
            acertosFinais += score.correctAttempts;
        }
        // Passes the progress bar's current value, that sum and the BonusVictory value.
        victoryScreenScript.setVictoryScreeen(activityLevel.progressBarContainer.GetComponent<UIProgressBar>().value, acertosFinais, activityLevel.BonusVictory);
        bonusElm.SetActive(false);
        ProgressBar.SetActive(false);
        Timer.SetActive(false);
        PauseButton.SetActive(false);
        RopeAndTools.SetActive(false);
	}
	
	public override void OnLevelLoss(ActivityLevel activityLevel){
	}

    public void OnCloseEndScreen()
    {
        // Both end-screen buttons destroy the SelectLevelSceneManager's object and differ only in
        // the flag passed to ReloadMap.
        Destroy(GameManager.Instance.CurrentScene.GetComponent<SelectLevelSceneManager>().gameObject);
        GameManager.Instance.ReloadMap(false);
    }

    public void RestartButton()
    {
        Destroy(GameManager.Instance.CurrentScene.GetComponent<SelectLevelSceneManager>().gameObject);
        GameManager.Instance.ReloadMap(true);
    }

	/// <summary>
	/// Waits five seconds, then ends without any other action.
	/// </summary>
	protected IEnumerator WaitAndQuit(){
		yield return new WaitForSeconds(5.0f);
	}
	
}
