/*
 * Popup listing the chapters of one world, each with a progress bar filled from that chapter's
 * JSON record in PlayerPrefs for the active player. Start finds its child sections and calls
 * Initialize, which picks the player's character art and runs loadCharacterStats. That method sums
 * done activities, then sets each bar's score, stars, fill and lock state, unlocking later
 * chapters by the done rate. OnClickPlay extends LevelJSONtoLoad with the chapter name and loads
 * the level for World.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class LevelGoalsController : GenericPopup
{
    public AudioClip levelStartClip;
    public UILabel GoalScoreLabel;
    public UILabel DeadlineLabel;
    public UILabel DeadlineTypeLabel;
    public StarSystemController StarController;

    public GameObject RankingElement;
    public UIGrid RankingGrid;
    public GameObject RankingOfflineSection;
    public GameObject RankingOnlineSection;

    public LevelGoalsTutorialController TutorialController;
    public GameObject TutorialArrow;
	public GameObject TutorialGoalArrow;
    public GameObject TutorialCouple;
    public GameObject TutorialHighlight;
    /// <summary>
    /// Bar i belongs to the i-th chapter button under this popup; LevelButtonBehaviour and
    /// loadCharacterStats both index the bars that way.
    /// </summary>
    public List<ProgressBarBehavior> progressBars;

    public string MovementsText;
    public string MinutesText;
    public string SecondsText;

    public List<GameObject> characters;
    private string actualPlayer;

    /// <summary>
    /// World number, set by the opener right after ShowPopup returns; it is read only when a
    /// chapter is played.
    /// </summary>
    public int World { get; set; }

    private Transform boost;
    private Transform objective;

    private BoostButtonBehaviour currentCheck;
    private bool running;
    private PopupControlBehaviour popupCtrl;

    // Use this for initialization
    void Start()
    {
        // Falls back to the Objectives/Score child when the label is not assigned.
        if (GoalScoreLabel == null) GoalScoreLabel = transform.Find("Objectives/Score").GetComponent<UILabel>();
        boost = transform.Find("Boosts");
        objective = transform.Find("Objectives");
        Initialize();
    }

    // Update is called once per frame
    void Update()
    {
		
    }

    public void Initialize()
    {
        actualPlayer = Manifesto.Manager.GameManager.Instance.Player;
        // Any player name other than Monica takes the second branch, which shows Cebola's art.
        if (string.Equals(Manifesto.Manager.GameManager.Instance.Player, "Monica") ){
            loadCharacterStats("Monica");
            characters[0].transform.Find("MonicaOn").gameObject.SetActive(true);
            characters[1].transform.Find("CebolaOn").gameObject.SetActive(false);
            characters[1].transform.Find("CebolaOff").gameObject.SetActive(false);
			characters[1].transform.Find("LabelCebola").gameObject.SetActive(false);
            
        }
        else
        {
               loadCharacterStats("Cebola");
			characters[0].transform.Find("LabelMonica").gameObject.SetActive(false);
			characters[0].transform.Find("MonicaOn").gameObject.SetActive(false);
			characters[0].transform.Find("MonicaOff").gameObject.SetActive(false);
            characters[1].transform.Find("CebolaOn").gameObject.SetActive(true);
               
        }

    }

    private void InitRankingElements()
    {
        //Tela de ranking offline
        RankingOfflineSection.SetActive(true);
        RankingOnlineSection.SetActive(false);
    }

    public void RefreshBoostButtons()
    {
    }

    public IEnumerator switchCharacterThread()
    {
        yield return null;
    }

    public void switchCharacter(GameObject targetElmOn, GameObject targetElmOff, GameObject elmOn, GameObject tElmOff)
    {
    }

    public void openPopUp()
    {
        // Looks for the popup control on the direct parent, unlike LevelButtonBehaviour, which
        // reaches it through the map panel.
        popupCtrl = this.transform.parent.GetComponent<PopupControlBehaviour>();
        popupCtrl.ShowPopup<ConfigurationBehavior>();
    }
    
    /// <summary>
    /// player may differ from the active player: that player's records are then read, but every
    /// chapter with a record is shown locked.
    /// </summary>
    public void loadCharacterStats(string player)
    {
        int activityCount = 0, donedCount = 0, activities = 0;

        List<UIButton> chaps = new List<UIButton>();
        // Every chapter button goes into chaps, whether it has a record or not, so index i below
        // matches progress bar i.
        UIButton[] chapButtons = this.GetComponentsInChildren<UIButton>();
        foreach (UIButton chapButton in chapButtons)
        {
            if (chapButton.name.Contains("Atividade"))
            {
                if (PlayerPrefs.HasKey(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + player))
                {
                    Manifesto.Manager.Data savedChapter = JsonFx.Json.JsonReader.Deserialize<Manifesto.Manager.Data>(PlayerPrefs.GetString(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + player));

                    // donedCount is the player's total done across all saved chapters, not only
                    // the chapters before i.
                    donedCount += savedChapter.done;
                }
                chaps.Add(chapButton);
            }
        }
        Manifesto.Manager.Data chapterData = null;
        float rate = 0;
        for (int i = 0; i < chaps.Count; i++)
        {
            if (PlayerPrefs.HasKey(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chaps[i].name + "_" + player))
            {
                chapterData = JsonFx.Json.JsonReader.Deserialize<Manifesto.Manager.Data>(PlayerPrefs.GetString(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chaps[i].name + "_" + player));
                
                if (string.Equals(Manifesto.Manager.GameManager.Instance.Player, player))
                {
                    if (i > 0)
                    {
                        // activities holds only the counts of earlier saved chapters, added at the
                        // end of each pass. For example, donedCount 3 with a first chapter of 10
                        // gives rate 0.3 at i = 1, and 0.3 / 1 > 0.1 unlocks bar 1. When no
                        // earlier chapter added activities, the division gives infinity, which
                        // passes, or NaN when donedCount is also 0, which fails.
                        rate = (float)donedCount / (float)activities;
                        
						Debug.Log("RATE: " + rate);
						if (rate / i > 0.1f)
                        {                        
							// Bars that miss the threshold are not touched here, so they keep
							// whatever lock state they already had.
							progressBars[i].handleUnlockAnimation(2);
						}
                    }
                    else
                    {
                        progressBars[i].handleUnlockAnimation(2);
                    }

                    activities += chapterData.activities.Count;
                }
                else
                {
                    progressBars[i].handleUnlockAnimation(0);
                }

				Debug.Log (chapterData.stars);
                // reset clears the fill first, so positiveFeedback adds done to zero instead of to
                // a previous count.
                progressBars[i].reset();
                progressBars[i].setScore(chapterData.points);
                progressBars[i].setStars(chapterData.stars);
                progressBars[i].Initialize(chapterData.activities.Count);
                progressBars[i].positiveFeedback(chapterData.done);
            }
            else
            {                
                // Chapters without a record are zeroed and locked.
                progressBars[i].reset();
                progressBars[i].setScore(0);
                progressBars[i].setStars(0);
                progressBars[i].Initialize(0);
                progressBars[i].positiveFeedback(0);
                progressBars[i].handleUnlockAnimation(0);
            }
        }
    }

    public void OnClickPlay(GameObject button)
    {
        // Appends the chapter button name, e.g. Caminho#2# becomes Caminho#2#_Atividade#3#, the
        // same path LevelButtonBehaviour loads the chapter JSON from. LevelButtonBehaviour.OnClick
        // sets the prefix again before its next use.
        Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad = Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + button.name;
        Manifesto.Manager.GameManager.Instance.LoadLevel(World);
    }
}
