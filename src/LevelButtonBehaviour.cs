/*
 * Opens the chapter popup for one world, brings each chapter's progress record in PlayerPrefs up
 * to date, and loads an avatar picture into a frame on the button. OnClick reads or creates a JSON
 * record per chapter and drives the popup's progress bars from it. It then unlocks later bars from
 * the overall rate of done activities. SetActiveLevel picks sprites by level state. LoadImage,
 * DestroyFrame and LoadImageRoutine share pictureFrame and the coroutine that is started by name.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelButtonBehaviour : MonoBehaviour
{
    /// <summary>
    /// World number: it names the chapter save keys and resources through LevelJSONtoLoad, and is
    /// compared with CurrentLevel and AutoOpenWorld.
    /// </summary>
    public int Way;
    public Material AvatarMaterial;
    public GameObject LevelGoalsPrefab;

    private UISprite icon;
    private PopupControlBehaviour popupCtrl;

    private UITexture mAvatar;
    private Material avatarMaterialCopy;
    private string imageUrl;

    private GameObject pictureFrame;
    
    private string[] activitiesIds;
    public UITexture Avatar { get { return mAvatar; } }

    /// <summary>
    /// Reused for every new chapter in OnClick; its activities are cleared after each save so that
    /// one chapter's ids do not carry into the next.
    /// </summary>
    private Manifesto.Manager.Data savedData;

    // Use this for initialization
    void Start () {
        // Relies on this button sitting two levels below a MapPanelBehaviour whose CenterGUI has a
        // child named Popup Control.
        this.popupCtrl = transform.parent.parent.GetComponent<MapPanelBehaviour>().CenterGUI.Find("Popup Control").GetComponent<PopupControlBehaviour>();
        icon = transform.Find("Icon").GetComponent<UISprite>();

		// Lets the game reopen this world's popup on its own when the scene starts.
		if(Manifesto.Manager.GameManager.Instance.AutoOpenWorld == Way){
			OnClick();
		}
	}

    public void OnClick()
    {
        savedData = new Manifesto.Manager.Data();
        // Prefix for every key and resource path below. For example, Way 2 gives Caminho#2#, so
        // chapter Atividade#3# is saved under Caminho#2#_Atividade#3#_ followed by the player.
        Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad = "Caminho#" + Way + "#";
        LevelGoalsController levelCtrl = popupCtrl.ShowPopup<LevelGoalsController>();
        levelCtrl.World = Way;

        // activityCount follows every chapter button in child order and is the bar index for new
        // chapters. donedCount sums done over saved chapters. activities is only summed in the
        // final loop.
        int activityCount = 0, donedCount = 0, activities = 0;
        
        List<UIButton> chaps = new List<UIButton>();
        UIButton[] chapButtons = popupCtrl.GetComponentsInChildren<UIButton>();
        foreach (UIButton chapButton in chapButtons)
        {

            
            if (chapButton.name.Contains("Atividade"))
            {
                if (!PlayerPrefs.HasKey(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + Manifesto.Manager.GameManager.Instance.Player))
                {
                    // A chapter without a record is created only if it is the first, or if the bar
                    // just before it shows more than 45 points. That bar was filled earlier in
                    // this same loop, so this depends on GetComponentsInChildren returning the
                    // buttons in chapter order.
                    if (chapButton.name == "Atividade#1#" || 
                        (activityCount > 0 && levelCtrl.progressBars[activityCount - 1].getScore() > 45))
                    {
						// The chapter's level JSON is a Resources TextAsset named by the same
						// prefix and button name; if it is missing, nothing is saved and the
						// chapter stays without a record.
						TextAsset levelAsset = Resources.Load<TextAsset>(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name);
                        
						Debug.Log(string.Format("Loading json: {0}", Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name));

						if (levelAsset)
                        {
                            string jsonArguments = levelAsset.text;

							this.activitiesIds = ActivityParser.activitiesIds(jsonArguments);

                            foreach (string id in activitiesIds)
                            {
                                this.savedData.activities.Add(id, false);
                            }

                            // Split('#') on Atividade#1# yields the 1 between the signs.
                            if (int.Parse(chapButton.name.Split('#')[1]) == 1)
                            {
                                // Chapter 1 plays its unlock animation now but is stored as open
                                // 2, so later visits show it unlocked without replaying the
                                // animation.
                                this.savedData.open = 1;
                                Debug.Log(chapButton.name);
                                levelCtrl.progressBars[activityCount].handleUnlockAnimation(1);
                                this.savedData.open = 2;
                            }
                            else
                            {
                                this.savedData.open = 2;
                                levelCtrl.progressBars[activityCount].handleUnlockAnimation(2);
                            }

                            PlayerPrefs.SetString(
                                    Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + Manifesto.Manager.GameManager.Instance.Player,
                                    JsonFx.Json.JsonWriter.Serialize(this.savedData));

                            // A new chapter starts with no score and no activities to fill.
                            levelCtrl.progressBars[activityCount].setScore(0);
                            levelCtrl.progressBars[activityCount].Initialize(0);
                            levelCtrl.progressBars[activityCount].positiveFeedback(0);

                            this.savedData.activities.Clear();
                        }
                    }
                }
                else
                {

                    // Chapters that already have a record are indexed by the number in their name,
                    // e.g. Atividade#3# gives bar 2.
                    int indice = int.Parse(chapButton.name.Split('#')[1]) - 1;
                    Manifesto.Manager.Data chapterData = JsonFx.Json.JsonReader.Deserialize<Manifesto.Manager.Data>(PlayerPrefs.GetString(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + Manifesto.Manager.GameManager.Instance.Player));

                    donedCount += chapterData.done;

                    // open 1 means unlocked but not yet animated; the animation is played once
                    // here and the record is stored back as 2.
                    if (chapterData.open == 0)
                    {
                        levelCtrl.progressBars[indice].handleUnlockAnimation(0);
                    }
                    else if (chapterData.open == 1)
                    {
                        levelCtrl.progressBars[indice].handleUnlockAnimation(1);
                        chapterData.open = 2;
                    }
                    else
                    {
                        levelCtrl.progressBars[indice].handleUnlockAnimation(2);
                    }

                    PlayerPrefs.SetString(
                        Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chapButton.name + "_" + Manifesto.Manager.GameManager.Instance.Player,
                        JsonFx.Json.JsonWriter.Serialize(chapterData));

                    levelCtrl.progressBars[indice].setScore(chapterData.points);
                    levelCtrl.progressBars[indice].Initialize(chapterData.activities.Count);
                    levelCtrl.progressBars[indice].positiveFeedback(chapterData.done);
                    chaps.Add(chapButton);
                }
                activityCount++;
            }
        }
        // Second pass over the saved chapters only, starting at the second one, with activities
        // growing by each chapter's count. With donedCount 8 and 10 activities at i = 1, rate is
        // 0.8, and 0.8 / 1 > 0.4 unlocks bar 1. Bars that fail the test keep their state.
        float rate = 0;
        for(int i = 1; i < chaps.Count; i++){
			Manifesto.Manager.Data chapterData = JsonFx.Json.JsonReader.Deserialize<Manifesto.Manager.Data>(PlayerPrefs.GetString(Manifesto.Manager.GameManager.Instance.LevelJSONtoLoad + "_" + chaps[i].name + "_" + Manifesto.Manager.GameManager.Instance.Player));
			activities+=chapterData.activities.Count;
            rate = (float)donedCount / (float)activities;
			if(rate/i > 0.4f){
				levelCtrl.progressBars[i].handleUnlockAnimation(2);
			}
		}
    }

    /// <summary>
    /// Gives the button a single sprite for every state: button for the current level,
    /// button_pressed for other enabled levels and button_off when disabled. The icon is then sized
    /// to that atlas sprite.
    /// </summary>
    public void SetActiveLevel(bool able)
    {
        UIButton renderButton = GetComponent<UIButton>();

        if (able)
        {
            if (Manifesto.Manager.GameManager.Instance.CurrentLevel == Way)
            {
                renderButton.disabledSprite = renderButton.hoverSprite = renderButton.normalSprite = icon.spriteName = renderButton.pressedSprite = "button";
            }
            else
            {
                renderButton.disabledSprite = renderButton.hoverSprite = renderButton.normalSprite = icon.spriteName = renderButton.pressedSprite = "button_pressed";
            }
        }
        else
        {
            renderButton.disabledSprite = renderButton.hoverSprite = renderButton.normalSprite = icon.spriteName = renderButton.pressedSprite = "button_off";
        }

        Vector2 spriteSize = new Vector2(icon.GetAtlasSprite().width, icon.GetAtlasSprite().height);
        icon.width = (int)spriteSize.x;
        icon.height = (int)spriteSize.y;
    }

    /// <summary>
    /// StopCoroutine by name matches the string start in LoadImage, so the download for the old
    /// frame ends together with it.
    /// </summary>
    public void DestroyFrame()
    {
        StopCoroutine("LoadImageRoutine");
        Destroy(pictureFrame);
    }

    #region DOWNLOAD FOTO
    public void LoadImage(string imageUrl, GameObject prefab)
    {
        // Only one frame exists per button: the previous frame and its download are removed first.
        DestroyFrame();

        GameObject frame = Instantiate(prefab) as GameObject;
        // Setting parent keeps the world transform, so the prefab's local scale and position are
        // applied again afterwards.
        frame.transform.parent = transform;
        frame.transform.localScale = prefab.transform.localScale;
        frame.transform.localPosition = prefab.transform.localPosition;

        pictureFrame = frame;

        // With a null URL, the frame is shown without a picture and mAvatar keeps its old value.
        if (imageUrl != null)
        {
            mAvatar = pictureFrame.transform.Find("Avatar").GetComponent<UITexture>();

            this.imageUrl = imageUrl;
            
            StartCoroutine("LoadImageRoutine");
        }
    }

    public IEnumerator LoadImageRoutine()
    {
        // Waits for the download. The material copy and texture are set only when error is null;
        // otherwise the error is logged and the frame keeps its default look.
        WWW www = new WWW(imageUrl);
        www.threadPriority = ThreadPriority.High;
        yield return www;

        if (www.error == null)
        {
            Debug.Log(AvatarMaterial);
            Debug.Log(www.texture);
				
            // Each load gets its own copy of the material so avatars do not share a texture; the
            // previous load's copy, left by its destroyed frame, is freed.
            Destroy(avatarMaterialCopy);
            avatarMaterialCopy = new Material(AvatarMaterial);
            Avatar.material = avatarMaterialCopy;
            Avatar.mainTexture = www.texture;            
        }
        else
        {
            Debug.Log(www.error);
        }
    }
    #endregion

}
