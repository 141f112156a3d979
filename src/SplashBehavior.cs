/*
 * Splash popup whose label blinks from an endless coroutine: 0.8 s visible, then 0.5 s hidden. Its
 * buttons open configuration or move on to character selection through the PopupControlBehaviour
 * on its parent.
 */
using UnityEngine;
using System.Collections;

public class SplashBehavior : GenericPopup {

    PopupControlBehaviour popupCtrl;

    public GameObject label;

    void Start () {
        StartCoroutine(showLabel());
	}
	
	IEnumerator showLabel()
    {
        // The loop never exits on its own; it stops only when the object is disabled or destroyed,
        // which halts its coroutines.
        while(true)
        {
            yield return new WaitForSeconds(0.8f);
            label.SetActive(false);
            yield return new WaitForSeconds(0.5f);
            label.SetActive(true);
        }
    }

    public void openPopUp()
    {
        popupCtrl = transform.parent.GetComponent<PopupControlBehaviour>();
        popupCtrl.ShowPopup<ConfigurationBehavior>();
    }

    public void OnClickPlay()
	{
        // The controller must be read from the parent before this object is destroyed, and the
        // next popup is shown first.
        popupCtrl = transform.parent.GetComponent<PopupControlBehaviour>();
        popupCtrl.ShowPopup<SelectCharacterBehavior>();
        Destroy(this.gameObject);
        Destroy(this);
    }


    void Update () {
	
	}
}
