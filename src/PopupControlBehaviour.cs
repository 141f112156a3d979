/*
 * Spawns popup prefabs as children of this object and fills them with data. Awake indexes the
 * GenericPopups prefabs by their component type, so ShowPopup<T>() can find a prefab from a type
 * alone. The dedicated Show methods each follow the same steps: instantiate, reparent, reset
 * scale, set depth, send "Show", then pass data to the popup's own component. The static
 * promotional counters are shared by every instance and advance once per Awake when
 * HasCheckPromotionPopup is set.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class PopupControlBehaviour : MonoBehaviour
{
    public bool Gameplay;

    public GameObject Popup;

    public GameObject AlertPopup;

    public GameObject LifePopup;

    public GameObject DailyReward;

    public GameObject PromotionalPopup;

    public GameObject[] GenericPopups;


    public List<GameObject> locks;

    public bool HasCheckPromotionPopup;

    public bool Store;

    public GameObject LastInstanceScene;

    /// <summary>
    /// Static, so the count carries over between instances and scenes for the life of the app.
    /// </summary>
    public static int PromotionalCounter = 0;

    /// <summary>
    /// Period of the promotional check; it grows by half, truncated, after each showing: 5 → 7 → 10
    /// → 15.
    /// </summary>
    public static int PromotionalLoop = 5;

    /// <summary>
    /// Filled in Awake, so ShowPopup&lt;T&gt;() only works after Awake has run.
    /// </summary>
    private Dictionary<Type, GameObject> genericPopupsHash;

    private void Awake()
    {
        genericPopupsHash = new Dictionary<Type, GameObject>();

        foreach (GameObject popupPrefab in GenericPopups)
        {
            // Keyed by the runtime type of the prefab's GenericPopup component; a prefab carrying
            // SplashBehavior is stored under SplashBehavior. Two prefabs with the same component
            // type make Add throw.
            genericPopupsHash.Add(popupPrefab.GetComponent<GenericPopup>().GetType(), popupPrefab);
        }

        if(HasCheckPromotionPopup)
        {
            CheckPromotionPopup();
        }
    }

    void OnDestroy()
    {
    }

    void Start()
    {
    }

    public void ShowPopup(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, List<ImageInfo> images, bool close)
    {
        GameObject popup = Instantiate(Popup) as GameObject;

        // Setting the parent keeps the world transform, so the local scale is reset to one
        // afterwards to restore the prefab's own size.
        popup.transform.parent = this.gameObject.transform;

        popup.transform.localScale = Vector3.one;
        
        UIAnchor anchor = popup.GetComponent<UIAnchor>();
        // The anchor needs the camera above the popup in its new hierarchy, so this lookup must
        // come after reparenting.
        anchor.uiCamera = NGUITools.FindInParents<Camera>(popup);
        // RequireReceiver logs an error if no component on the popup defines Show; the data is
        // only set after Show has run.
        popup.SendMessage("Show", SendMessageOptions.RequireReceiver);

        popup.GetComponent<UIPopup>().SetData(title, text, button1Text, button1Delegate, button2Text, button2Delegate, images, close);
    }

    public UIAlertPopup ShowAlertPopup(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, Action onDestroy)
    {
        GameObject popup = Instantiate(AlertPopup) as GameObject;
        popup.transform.parent = this.gameObject.transform;
        popup.transform.localScale = Vector3.one;
        // Alert popups sit at z -600, life popups at -400 and generic popups at 0, giving each
        // kind its own depth.
        popup.transform.localPosition = new Vector3(0f, 0f, -600f);
        popup.SendMessage("Show", SendMessageOptions.RequireReceiver);

        UIAlertPopup alertPopup = popup.GetComponent<UIAlertPopup>();
        alertPopup.SetData(title, text, button1Text, button1Delegate, button2Text, button2Delegate, onDestroy);

        // Returned so the caller can keep working with the popup after it is shown, for example to
        // assign OnResume.
        return alertPopup;
    }

    public GameObject ShowLifePopup(bool retry)
    {
        GameObject popup = Instantiate(LifePopup) as GameObject;
        popup.transform.parent = this.gameObject.transform;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = new Vector3(0f, 0f, -400f);
        if (retry)
        {
            // BroadcastMessage reaches SetRetry on the popup and all of its children, and it runs
            // before Show.
            popup.BroadcastMessage("SetRetry", SendMessageOptions.RequireReceiver);
        }
        popup.SendMessage("Show", SendMessageOptions.RequireReceiver);
        return popup;
    }

    public void ShowPromotionalBlackFriday()
    {
    }

    /// <summary>
    /// Instantiates the given prefab at the local origin under this object and returns its T
    /// component.
    /// </summary>
    public T ShowPopup<T>(GameObject prefab) where T : GenericPopup
    {
        GameObject popup = Instantiate(prefab) as GameObject;
        popup.transform.parent = this.gameObject.transform;
        popup.transform.localScale = Vector3.one;
        popup.transform.localPosition = Vector3.zero;

        return popup.GetComponent<T>();
    }

    public T ShowPopup<T>() where T : GenericPopup
    {
        // Throws KeyNotFoundException unless a prefab whose component is exactly of type T was
        // listed in GenericPopups; a prefab holding a subclass of T does not match T.
        return ShowPopup<T>(genericPopupsHash[typeof(T)]);
    }

    void CheckPromotionPopup()
    {
        // With a loop of 5, calls see the counter at 0, 1, 2 and 3 and do nothing. On the fifth
        // call it reads 4, which equals 5 - 1, so the promotion shows and the loop grows to 7.
        if (PromotionalCounter % PromotionalLoop == PromotionalLoop - 1)
        {
            ShowPromotionalBlackFriday();
            PromotionalLoop = PromotionalLoop + (int)(PromotionalLoop * 0.5f);
            PromotionalCounter = -1;
        }

        // After a show the counter stands at -1, so the wrap restarts it from 0 in the grown loop.
        PromotionalCounter = (PromotionalCounter + 1) % PromotionalLoop;
    }

}
