using UnityEngine;

/// <summary>
/// The life popup: SetRetry, sent before Show, puts it in its retry state, and Show shows the
/// retry element only in that state.
/// </summary>
public class LifePopup : GenericPopup
{
    public GameObject retryElement;

    private bool retry;

    void SetRetry()
    {
        retry = true;
    }

    void Show()
    {
        retryElement.SetActive(retry);
    }
}
