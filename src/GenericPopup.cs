/*
 * Base popup component holding enter and leave clips; closing destroys the whole popup object.
 */
using UnityEngine;

public class GenericPopup : MonoBehaviour
{
    public AudioClip enterClip;

    public AudioClip leaveClip;

    public virtual void OnCloseButtonClick()
    {
        Destroy(this.gameObject);
    }
}
