/*
 * Alert popup with a title, a message and up to two buttons. SetData must be called after
 * instantiation: it stores the destroy callback, finds the children by fixed paths, hides both
 * buttons, then fills the texts and buttons. A coroutine then resizes the message base and shifts
 * the buttons by the label's height. Button clicks go to the stored delegates, onDestroy runs when
 * the object is destroyed, and OnResume runs when the app resumes.
 */
using UnityEngine;
using System.Collections;

public class UIAlertPopup : GenericPopup
{
    public float MinTextBaseHeight;

    public AudioClip ShowPopup;

    /// <summary>
    /// Unity passes true on pause and false on resume, so this callback runs on resume with this
    /// popup's GameObject.
    /// </summary>
    public System.Action<GameObject> OnResume;

    public float Width;

    private float height;

    //	Labels
    private UILabel titleLabel;

    private Transform baseSprite;

    private Transform graveTransform;

    private Transform imageTransform;



    private Transform textTransform;
    private UILabel textLabel;
    private Transform baseText;

    private Transform button1;

    private Transform button2;

    /// <summary>
    /// Supplied through SetData and invoked once from OnDestroy.
    /// </summary>
    private System.Action onDestroy;

    private ClickDelegate button1Action;
    private ClickDelegate button2Action;

    public float Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    private void Awake()
    {
        
    }

    /// <summary>
    /// Empty, but PopupControlBehaviour sends "Show" with RequireReceiver, so a Show method must
    /// exist here.
    /// </summary>
    void Show()
    {
    }

    void OnApplicationPause(bool focus)
    {
        if (!focus && OnResume != null)
        {
            OnResume(this.gameObject);
        }
    }

    void OnDestroy()
    {
        if (onDestroy != null)
        {
            onDestroy();
        }
    }

    public void OnButton1Click()
    {
        if (button1Action != null)
            button1Action(this.gameObject);
    }

    public void OnButton2Click()
    {
        if (button2Action != null)
            button2Action(this.gameObject);
    }

    public void SetData(string title, string text, string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate, System.Action onDestroy)
    {
        this.onDestroy = onDestroy;
        // The children must be found before any label or button is touched; SetData is the only
        // method that does this.
        CacheElements();
        // Both buttons start hidden, and SetInfoButtons turns back on the ones that are needed.
        button1.gameObject.SetActive(false);
        button2.gameObject.SetActive(false);

        SetInfoTitle(title);
        SetInfoMessage(text);
        SetInfoButtons(button1Text, button1Delegate, button2Text, button2Delegate);
    }

    /// <summary>
    /// Depth-first: sets the layer on goTrans, then on every descendant at any depth.
    /// </summary>
    public void SetRecursivelyLayer(int layer, Transform goTrans)
    {
        goTrans.gameObject.layer = layer;

        if (goTrans.childCount > 0)
        {
            for (int i = 0; i < goTrans.childCount; i++)
            {
                SetRecursivelyLayer(layer, goTrans.GetChild(i));
            }
        }
    }

    void SetInfoMessage(string message)
    {
        textLabel.text = message;
        // Adjust runs after a wait of at least 0.01 s, so the height it reads is taken after the
        // new text has had time to apply.
        StartCoroutine(Adjust());
    }

    void SetInfoTitle(string title)
    {
        titleLabel.text = title;
    }

    IEnumerator Adjust()
    {
        yield return new WaitForSeconds(0.01f);

        // Example: a label height of 60 at y scale 1.5 gives delta 90. The base becomes 190 high
        // and both buttons move down 90, hidden ones included. The offset adds to the current
        // positions, so each further SetData moves the buttons down again.
        int delta = (int)System.Math.Floor(textLabel.height * textLabel.transform.localScale.y);
        baseText.GetComponent<UISprite>().height = delta + 100;

        Vector3 position = button1.localPosition;
        button1.localPosition = new Vector3(position.x, position.y - delta, position.z);
        position = button2.localPosition;
        button2.localPosition = new Vector3(position.x, position.y - delta, position.z);


        yield return null;
    }

    void SetInfoButtons(string button1Text, ClickDelegate button1Delegate, string button2Text, ClickDelegate button2Delegate)
    {
        // Each button's text sits in a child named "Label". Both texts and delegates are stored
        // even if the button ends up hidden.
        button1.Find("Label").GetComponent<UILabel>().text = button1Text;
        this.button1Action = button1Delegate;
        button2.Find("Label").GetComponent<UILabel>().text = button2Text;
        this.button2Action = button2Delegate;

        // Only an exactly empty string hides button2; null still shows it. A lone button1 is
        // centred at x 0.
        if (button2Text == string.Empty)
        {
            button2.gameObject.SetActive(false);

            button1.gameObject.SetActive(true);

            Vector3 position = button1.localPosition;
            button1.localPosition = new Vector3(0, position.y, position.z);
        }
        else
        {
            button1.gameObject.SetActive(true);
            button2.gameObject.SetActive(true);
        }

    }

    /// <summary>
    /// Fixed child paths: if one is missing, Find returns null and the GetComponent call or a later
    /// use throws.
    /// </summary>
    private void CacheElements()
    {
        titleLabel = transform.Find("Popup/Title/Label").GetComponent<UILabel>();
        baseSprite = transform.Find("Popup/Background");
        textTransform = transform.Find("Text");
        textLabel = transform.Find("Popup/Message").GetComponent<UILabel>();
        baseText = transform.Find("Popup/Base");
        button1 = transform.Find("Popup/Menu/Button1");
        button2 = transform.Find("Popup/Menu/Button2");
    }


}
