/*
 * On click, destroys the button's parent GameObject, closing the popup that contains it.
 */
using UnityEngine;

public class PopupCloseButtonBehaviour : MonoBehaviour {

    void OnClick()
    {
        Destroy(this.gameObject.transform.parent.gameObject);
    }
}
