/*
 * Toggles a button between a checked look and a plus look by switching two named child objects,
 * and passes clicks on to the level goals popup. Awake must run before Check is set, since the
 * setter uses the children Awake finds.
 */
using UnityEngine;

public class BoostButtonBehaviour : MonoBehaviour
{
    private bool check;
    private GameObject checkGameObject;
    private GameObject plus;
    public LevelGoalsController LevelGoalsCtrl;
    private UIButton powerupButton;
    private UILabel powerupName;

    void Awake()
    {
        checkGameObject = transform.Find("Check").gameObject;
        plus = transform.Find("Plus").gameObject;
        check = false;
        powerupButton = GetComponent<UIButton>();
        powerupName = GetComponentInChildren<UILabel>();
    }

    public bool Check
    {
        get
        {
            return this.check;
        }
        set
        {
            this.check = value;
            checkGameObject.SetActive(this.check);
            plus.SetActive(!this.check);
        }
    }

    public void ClickBoostButton()
    {
        LevelGoalsCtrl.RefreshBoostButtons();
    }

    public void RefreshSprite()
    {
    }
}
