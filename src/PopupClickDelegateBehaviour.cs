/*
 * When clicked, invokes an optional ClickDelegate with this button's GameObject. It then destroys
 * the button's parent, the popup that holds it.
 */
using UnityEngine;

public class PopupClickDelegateBehaviour : MonoBehaviour {

    private ClickDelegate clickDelegate;
    
    public ClickDelegate ClickDelegate
    {
        get
        {
            return clickDelegate;
        }
        set
        {
            clickDelegate = value;
        }
    }

    void OnClick()
    {
        if (clickDelegate != null)
        {
            ClickDelegate(this.gameObject);
        }

        // Runs whether or not a delegate is set, and always after the delegate returns.
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
