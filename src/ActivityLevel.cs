/*
 * Runs a chapter of activities in order. InitializeGroup stores the list and loads the first
 * activity, and each activity then reports victory, loss and progress through coroutine callbacks.
 * This class plays sounds, updates the progress bar and forwards each event to every
 * ActivityLevelListener child in turn, then moves on or reloads. Once the progress bar reports its
 * bonus active, the bonus activity is appended to the end of the list, at most once. Progress is
 * kept in PlayerPrefs as JSON under the level key joined with the player: points, done activities,
 * opened chapters and, at the end, stars.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Manifesto.Manager;
using JsonFx.Json;


public class ActivityLevel : MonoBehaviour {

	/// <summary>
	/// These are ascending point thresholds; meeting the threshold at index i earns i+1 stars.
	/// </summary>
	[SerializeField]
	private int[] scoreToStars;

	// Activity list
	protected Activity activeActivity;
	/// <summary>
	/// Index into activityList: -1 before the first load, and equal to Count once the list is
	/// finished.
	/// </summary>
	protected int currentActivityIndex;
	
	protected List<ActivityInfo> activityList;
	protected List<ActivityScore> activityScores;

	// Level properties
	protected GameObject activityContainer;
	
	public GameObject bonusScreenEffect;
	public GameObject readyGO;
	public GameObject bigBonus;

	public GameObject flames;
	public PopupControlBehaviour popupCtrl;
	public Transform progressBarContainer;
	public TimerBehavior timerContainer;
	public Transform activityContainerOwner;
	public Camera guiCamera;
	public Camera gamePlayCamera;

	private int progressBarPoints;

	private bool bonusVictory = false;
	private ActivityInfo bonus;
	/// <summary>
	/// Set when the bonus is appended; together with currentActivityIndex on the last entry, it
	/// marks the bonus as the running activity.
	/// </summary>
	private bool bonusPlayed;
	private float elapsedTime = 0f;

	/// <summary>
	/// Keeps a timer stuck at zero from advancing more than once; cleared when the next activity
	/// loads.
	/// </summary>
	private bool timeOut;

	private bool paused;

	public bool BonusVictory {
		get { return bonusVictory; }
		set { bonusVictory = value; }
	}
	
	public List<ActivityScore> ActivityScores {
		get {
			return activityScores;
		}
	}

	void Update()
	{
		// After 4.5 s of scaled time the ready prompt is destroyed, and LoadActivity then sees
		// readyGO null and marks later activities ready at once.
		elapsedTime += Time.deltaTime;    
		if (elapsedTime > 4.5f) { 
			Destroy(readyGO);
		}
		// A timeout moves straight to the next activity without EndCurrentActivity, so that
		// activity's score is neither saved nor added to activityScores.
		if (timerContainer.timerValue == 0 && !timeOut) {
			timeOut = true;
			LoadNextActivity();
		}
	}
	
	public void InitializeGroup(List<ActivityInfo> activities, int progressBarPoints, ActivityInfo bonus) {
		DebugUtils.Assert(activities != null && activities.Count > 0, "ActivityGroup.InitializeGroup with bad activity list");
		
		activityList = activities;
		currentActivityIndex = -1;
		activityScores = new List<ActivityScore>();
		bonusPlayed = false;
		bonusVictory = false;
        this.bonus = bonus;
		this.progressBarPoints = progressBarPoints;

		LoadNextActivity();
	}

	public void OnClickPlay() {
		Debug.Log("Click!");
		// A time scale of 0 stops Time.deltaTime and WaitForSeconds, freezing Update's clock and
		// the coroutines here while the pause popup shows.
		Time.timeScale = 0;
		popupCtrl.ShowPopup<PauseBehavior>();
	}
	
	// Methods
	protected void EndCurrentActivity() {
		// Saved progress changes only when a record for this level and player already exists; each
		// correct attempt adds one point.
		if (PlayerPrefs.HasKey(GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player) != false) {
			string key = GameManager.Instance.LevelJSONtoLoad + "_" + GameManager.Instance.Player;
			Data data = JsonReader.Deserialize<Data>(PlayerPrefs.GetString(GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player));
			data.points = data.points + this.activeActivity.Score.correctAttempts;


            // An activity counts as done once; the bonus is not among the saved activities, so it
            // never counts.
            if (data.activities.ContainsKey(activityList[currentActivityIndex].id) && !data.activities[activityList[currentActivityIndex].id])
            {
                data.activities[activityList[currentActivityIndex].id] = true;
                data.done = data.done + 1;
            }

			PlayerPrefs.SetString (GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player, JsonWriter.Serialize(data));
			// The text between the key's first and second '#' must parse as an int; for a key
			// built like those in levelOpened, such as Caminho#2#_Atividade#3#_ plus the player,
			// that is 2. levelOpened writes before Save, so both land in the same save.
			levelOpened(int.Parse(key.Split('#')[1]));
			PlayerPrefs.Save ();
		}

		// Callbacks are removed before the container is destroyed, so the finished activity no
		// longer drives this level.
		activeActivity.OnVictoryCallback -= OnActivityVictory;
		activeActivity.OnLossCallback -= OnActivityLoss;
		activeActivity.OnNegativeProgressCallback -= OnActivityNegativeProgress;
		activeActivity.OnPositiveProgressCallback -= OnActivityPositiveProgress;
		activityScores.Add(activeActivity.Score);
		
		Destroy(activityContainer);
		activeActivity = null;
	}

	/// <summary>
	/// Opens chapters 1 to 7 of the given path. The first loop sums done counts over every saved
	/// chapter. The second always sets chapter 1's open to 2, and sets a later chapter i from 0 to
	/// 1 when that sum, over the activity count of the saved chapters before i, divided again by
	/// i-1, exceeds 0.1.
	/// </summary>
	public void levelOpened(int way) {
		string name;
		int open = 0;
		int all = 0;
		
		for (int i = 1; i < 8; i++) {
			name = "Caminho#" + way + "#_Atividade#" + i + "#_" + GameManager.Instance.Player;
			if(PlayerPrefs.HasKey(name)){
				Data chapterData = JsonReader.Deserialize<Data> (PlayerPrefs.GetString(name));
				open = open + chapterData.done;    
			}
		}
		float rate = 0;
		for (int i = 1; i < 8; i++) {
			name = "Caminho#" + way + "#_Atividade#" + i + "#_" + GameManager.Instance.Player;
			if(PlayerPrefs.HasKey(name)){
				Data chapterData = JsonReader.Deserialize<Data> (PlayerPrefs.GetString(name));
				
				// With 3 done and 10 activities in chapter 1, chapter 2 gets 0.3/1 > 0.1 and
				// opens. If chapter 2 also has 10, chapter 3 gets 0.15/2 = 0.075 and stays closed.
				if(i-1 > 0){
					rate = (float) open / (float) all;
					if(rate/(i-1) > 0.1f) {
						Debug.Log ("RATE: "+rate);
						if(chapterData.open== 0){
							chapterData.open = 1;
						}
					}
				}else{
					chapterData.open = 2;
				}
				
				
				
				PlayerPrefs.SetString (name, JsonWriter.Serialize(chapterData));
				all = all + chapterData.activities.Count;
			}
		}	
	}
	
	protected void ReloadCurrentActivity() {
		LoadActivity(activityList[currentActivityIndex]);
	}
	
	/// <summary>
	/// The new activity is created before the old container is destroyed, then parented at the
	/// origin of a fresh container under activityContainerOwner; callbacks are hooked before
	/// Initialize runs.
	/// </summary>
	protected void LoadActivity(ActivityInfo info) {
		Activity a = ActivityFactory.CreateActivity(info);


		if (activityContainer != null) {
			DestroyObject(activityContainer);
		}
		activityContainer = new GameObject ("ActivityContainer");

		activityContainer.transform.parent = this.activityContainerOwner.transform;
		activityContainer.transform.localPosition = Vector3.zero;
		if (a != null) {
			a.transform.parent = activityContainer.transform;
			a.transform.localPosition = Vector3.zero;
		}

		a.OnVictoryCallback += OnActivityVictory;
		a.OnLossCallback += OnActivityLoss;
		a.OnNegativeProgressCallback += OnActivityNegativeProgress;
		a.OnPositiveProgressCallback += OnActivityPositiveProgress;
		activeActivity = a;
		activeActivity.Initialize(info);

        if(readyGO == null)
            activeActivity.readyGo = true;
		
		// These are written after Initialize, so they win over any values it sets; elapsedTime
		// starts at the activity's timer.
		activeActivity.Score.totalPoints = progressBarPoints;
		activeActivity.Score.elapsedTime = info.timer;

		timerContainer.Initialize(activeActivity.Score);
		progressBarContainer.GetComponent<ProgressBarBehavior>().Initialize(progressBarPoints);

		// The bonus is appended at the end of the list, so the big bonus animation plays when the
		// last entry starts after the bonus was added.
		if (bonusPlayed && currentActivityIndex == activityList.Count - 1) { 
			StartCoroutine(handleBonusAnimation());
		}
	}

	#region Animations
	/// <summary>
	/// Shows the bonus banner and screen effect and triggers the Start animation. After 1.8 s of
	/// scaled time it hides only the banner; the screen effect stays on.
	/// </summary>
	public IEnumerator handleBonusAnimation(){
		bigBonus.SetActive(true);
		bonusScreenEffect.SetActive(true);
		bigBonus.GetComponent<Animator> ().SetTrigger ("Start");
		yield return new WaitForSeconds (1.8f);
		bigBonus.SetActive (false);
	}
	#endregion
	
	protected void LoadNextActivity() {
		// The bonus joins the list at most once, and only when the progress bar reports bonus
		// active and the chapter has one.
		if (this.progressBarContainer.GetComponent<ProgressBarBehavior>().BonusActive && !bonusPlayed && bonus != null) {
			activityList.Add(bonus);
			bonusPlayed = true;
		}
		currentActivityIndex++;
		// Past the last entry the chapter is finished, and Victory sets stars and notifies
		// listeners.
		if (currentActivityIndex < activityList.Count) {
			timeOut = false;
			LoadActivity(activityList[currentActivityIndex]);
		} else {
            
			Victory();
		}
	}
	
	// Callbacks
	protected IEnumerator OnActivityVictory(Activity activity) {
		yield return StartCoroutine(PerformVictory(activity));
	}

	public void setTextFlash(){
		// Errors are wrong plus missed attempts, and more elements give more leeway. "That's Bad!"
		// comes at 1 error for two elements, 2 for three, 3 for four and 5 for any other size; for
		// example, 5 elements with 3 errors give "Booo! Try again!".
		switch(this.activeActivity.Score.totalElementsAmount) {
		case 2 :
			int errors = activeActivity.Score.wrongAttempts + activeActivity.Score.missedAttempts;
			GameManager.Instance.flashText = "Great job!";
			if (errors != 0)
				GameManager.Instance.flashText = "That's Bad!";
			break;
		case 3 :
			switch (activeActivity.Score.wrongAttempts + activeActivity.Score.missedAttempts) {
			case 0 :
				GameManager.Instance.flashText = "Great job!";
				break;
			case 1 :
				GameManager.Instance.flashText = "Study more!";
				break;
			default :
				GameManager.Instance.flashText = "That's Bad!";
				break;
			}
			break;
		case 4 :
			switch (activeActivity.Score.wrongAttempts + activeActivity.Score.missedAttempts) {
			case 0 :
				GameManager.Instance.flashText = "Great job!";
				break;
			case 1 :
				GameManager.Instance.flashText = "Awesome!";
				break;
			case 2 :
				GameManager.Instance.flashText = "Study more!";
				break;
			default :
				GameManager.Instance.flashText = "That's Bad!";
				break;
			}
			break;
		default :
			switch (activeActivity.Score.wrongAttempts + activeActivity.Score.missedAttempts) {
			case 0 :
				GameManager.Instance.flashText = "Great job!";
				break;
			case 1 :
				GameManager.Instance.flashText = "Awesome!";
				break;
			case 2 :
				GameManager.Instance.flashText = "Study more!";
				break;
			case 3 :
				GameManager.Instance.flashText = "Booo! Try again!";
				break;
			case 4 :
				GameManager.Instance.flashText = "Try harder!";
				break;
			default :
				GameManager.Instance.flashText = "That's Bad!";
				break;
			}
			break;
		}
	}

	protected IEnumerator PerformVictory(Activity activity) {
		timerContainer.active = false;
		// The time bonus and its progress step come once, whatever the number of listeners.
		if ((int)activeActivity.Score.elapsedTime > 0) {
			activeActivity.Score.correctAttempts ++;
			progressBarContainer.GetComponent<ProgressBarBehavior>().positiveFeedback (1);
		}
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			// While the bonus is active but not yet appended, the bonus sound plays between
			// half-second pauses before each listener runs.
			if(progressBarContainer.GetComponent<ProgressBarBehavior>().BonusActive && !bonusPlayed) 
			{
				yield return new WaitForSeconds(0.5f);
				AudioManager.Instance.Play (AudioManager.Instance.Data.ReachedBonus);
				yield return new WaitForSeconds(0.5f);
			}
			

			yield return StartCoroutine(listener.OnActivityVictory(activity));
		}
		
		// Ending before loading keeps currentActivityIndex on the finished activity for the save;
		// LoadNextActivity may then append the bonus.
		EndCurrentActivity();
		LoadNextActivity();
	}
	
	protected IEnumerator OnActivityLoss(Activity activity) {
		yield return StartCoroutine(PerformLoss(activity));
	}
	
	protected IEnumerator PerformLoss(Activity activity) {
		// The activity is ended before listeners run, so its score is recorded and its container
		// destroyed; the same index then loads again.
		EndCurrentActivity();
		
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			yield return StartCoroutine(listener.OnActivityLoss(activity));
		}

		ReloadCurrentActivity();
	}

	protected IEnumerator OnActivityPositiveProgress(Activity activity) {
		setTextFlash ();
		// A correct step while the bonus is the current entry sets BonusVictory and plays the
		// bonus sound.
		if (bonusPlayed && currentActivityIndex == activityList.Count - 1) {
			BonusVictory = true;
			AudioManager.Instance.Play (AudioManager.Instance.Data.BonusCorrect);
		} else
			AudioManager.Instance.Play (AudioManager.Instance.Data.NormalCorrect);
		progressBarContainer.GetComponent<ProgressBarBehavior>().positiveFeedback (1);
		
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			yield return StartCoroutine(listener.OnActivityPositiveProgress(activity));
		}
	}

	protected IEnumerator OnActivityNegativeProgress(Activity activity) {
		setTextFlash ();
		// An activity whose GameObject name contains Launched gets its own wrong-answer sound.
		if (activity.name.Contains ("Launched"))
			AudioManager.Instance.Play (AudioManager.Instance.Data.LaunchedWrong);
		else
			AudioManager.Instance.Play (AudioManager.Instance.Data.NormalWrong);
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			yield return StartCoroutine(listener.OnActivityNegativeProgress(activity));
		}
	}
	
	// Level control

	private void UpdateStars()
	{
		// Stars come from total saved points and are rewritten only while the stored value is
		// below 5. With thresholds 5, 10 and 20, 12 points give 2 stars, since the loop keeps the
		// last threshold met.
		if (PlayerPrefs.HasKey(GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player) != false) {
			Data data = JsonReader.Deserialize<Data>(PlayerPrefs.GetString(GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player));
			
			int stars = 0;
			for (int i = 0; i < this.scoreToStars.Length; ++i)
			{
				if (data.points >= this.scoreToStars[i])
					stars = i+1;
			}

			if (data.stars < 5)
			{		
				data.stars = stars;
				PlayerPrefs.SetString (GameManager.Instance.LevelJSONtoLoad + "_"+ GameManager.Instance.Player, JsonWriter.Serialize(data));
			}

			
		}
	}


	protected void Victory() {
		UpdateStars();
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			listener.OnLevelVictory(this);
		}
	}
	
	protected void Loss() {
		foreach(ActivityLevelListener listener in GetComponentsInChildren<ActivityLevelListener>()) {
			listener.OnLevelLoss(this);
		}
	}
}
