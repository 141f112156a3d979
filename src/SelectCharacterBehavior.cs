/*
 * Character-selection popup. A selection click stores the chosen name on GameManager, shows the
 * target object, hides the other and activates a button. Its other actions open the configuration
 * or splash popup through the PopupControlBehaviour on its parent, and it destroys itself on play
 * or back.
 */
using UnityEngine;
using System.Collections;
using Manifesto.Manager;


public class SelectCharacterBehavior : GenericPopup {

    PopupControlBehaviour popupCtrl;

    void Start()
    {
    }

    /// <summary>
    /// Activates the button, then waits half a second; nothing runs after the wait.
    /// </summary>
    IEnumerator activeCharacter(GameObject button)
    {
        button.SetActive(true);
        yield return new WaitForSeconds(0.5f);
    }

    public void OnClickSelect(GameObject playerTarget, GameObject player, GameObject buttonOn)
    {
        // Any target not named exactly "Monica" selects "Cebola", and both branches toggle the
        // same two objects.
        if (string.Equals(playerTarget.name, "Monica"))
        {
            GameManager.Instance.Player = "Monica";
            playerTarget.SetActive(true);
            player.SetActive(false);
        } 
        else
        {
            GameManager.Instance.Player = "Cebola";
            playerTarget.SetActive(true);
            player.SetActive(false);
        }

        buttonOn.SetActive(true);
    }

    public void openPopUp()
    {
        // The controller is looked up at call time, so this popup must be a direct child of the
        // object carrying PopupControlBehaviour, which is where ShowPopup<T> places it.
        popupCtrl = transform.parent.GetComponent<PopupControlBehaviour>();
        popupCtrl.ShowPopup<ConfigurationBehavior>();
    }

    public void backToSplash()
    {
        popupCtrl = transform.parent.GetComponent<PopupControlBehaviour>();
        popupCtrl.ShowPopup<SplashBehavior>();
        // The splash popup is shown before this one is destroyed; Destroy takes effect at the end
        // of the frame.
        Destroy(this.gameObject);
        
    }

    public void OnClickPlay()
	{
        Destroy(this.gameObject);
	}

    
    void Update()
    {
    }
}
