/*
 * Scene manager for the level map. Start calls the base Start and can wipe PlayerPrefs. It then
 * plays the game theme, clips and resets the map panel, and shows the splash popup when no player
 * name is set. Level buttons are gathered lazily from the map panel's children and cached; they
 * are used to frame the button whose Way equals LevelMax and to clear frames. The avatar toggle
 * follows the player name, and the nested comparer orders name/score pairs by score.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Manifesto.Manager;

public class SelectLevelSceneManager : SceneManager
{

    /// <summary>
    /// Filled on first access to LevelButtons; buttons added to the map panel later are not picked
    /// up.
    /// </summary>
    private LevelButtonBehaviour[] mLevelButtons;

    private const int ShowEventRate = 8;

    public UIPanel mapPanel;

    public UILabel mapName;

    public PopupControlBehaviour PopupControl;

    public GameObject FacebookButton;
    public GameObject TutorialChooseLevel;
    public GameObject FramePlayer;
    public GameObject FrameFriend;

    public List<GameObject> avatars;

    /// <summary>
    /// When set in the inspector, Start deletes every PlayerPrefs key before anything else reads
    /// them.
    /// </summary>
    public bool teste;
   
    private LevelButtonBehaviour[] LevelButtons
    {
        get
        {
            if (mLevelButtons == null)
            {
                // By default GetComponentsInChildren skips inactive children, so only buttons that
                // are active at first access are cached.
                mLevelButtons = mapPanel.GetComponentsInChildren<LevelButtonBehaviour>();
            }

            return mLevelButtons;
        }
    }
    
    public override void Start()
    {
        base.Start();
        Debug.Log(GameManager.Instance.Player == null);
        if(teste)
        PlayerPrefs.DeleteAll();

        AudioManager.Instance.Play(AudioManager.Instance.Data.GameTheme);

        // NGUI clip range given as a centre of (0, -1538) and a size of 2300 by 1533.
        mapPanel.clipRange = new Vector4(0, -1538,2300,1533);
        mapPanel.transform.localPosition = new Vector3(0, 0, 0);

        // With no player name, the flow starts at the splash popup, which leads on to character
        // selection.
        if(GameManager.Instance.Player == null)
        {
            PopupControl.ShowPopup<SplashBehavior>();
        }else
        {
            GameManager.Instance.Player = GameManager.Instance.Player;

        }
    }

    bool CheckShowEvent()
    {
        return false;
    }

    public void switchAvatar()
    {
        // Any name other than "Monica", null included, shows avatars[1]; the list needs at least
        // two entries.
        if(string.Equals(GameManager.Instance.Player, "Monica"))
        {
            avatars[0].SetActive(true);
            avatars[1].SetActive(false);
        }
        else
        {
            avatars[0].SetActive(false);
            avatars[1].SetActive(true);
        }
    }

    public void loadCharacterScreen()
    {
        PopupControl.ShowPopup<SelectCharacterBehavior>();
    }

    private void LoadLevel(string id)
    {
        // Adds the prefab at "Prefabs/Levels/" + id as a child of the map panel. The id is
        // capitalised, so "forest" gives "Forest", and an empty id throws on id[0].
        GameObject sceneLoad = mapPanel.transform.AddChild(ResourcesUtil.Load<GameObject>("Prefabs/Levels/" + id));

        string content = char.ToUpper(id[0]) + id.Substring(1);
    }

    private void AddOfflinePlayerFrame()
    {
        Debug.Log("Level Max:"+GameManager.Instance.LevelMax);
        foreach (LevelButtonBehaviour buttonBehaviour in LevelButtons)
        {
            // Only buttons whose Way matches LevelMax exactly get the player frame.
            if (buttonBehaviour.Way == GameManager.Instance.LevelMax)
            {
                buttonBehaviour.LoadImage(null, FramePlayer);
            }
        }
    }

    private void ClearPictureFrames()
    {
        foreach (LevelButtonBehaviour lButton in LevelButtons)
        {
            lButton.DestroyFrame();
        }
    }

    public class RankingComparer : IComparer<KeyValuePair<string, int>>
    {
        #region Comparer implementation

        /// <summary>
        /// Ascending by Value: ("a", 3) against ("b", 5) returns -1, so "a" sorts first. Equal
        /// values return 0, leaving their order to the sort.
        /// </summary>
        int IComparer<KeyValuePair<string, int>>.Compare(KeyValuePair<string, int> obj1, KeyValuePair<string, int> obj2)
        {
            if (obj1.Value > obj2.Value)
            {
                return 1;
            }
            else if (obj1.Value < obj2.Value)
            {
                return -1;
            }
            else
            {
                return 0;
            }
        }

        #endregion
    }
}
