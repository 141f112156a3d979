using UnityEngine;

/// <summary>
/// Describes behaviour for an answerable behaviour component.
/// </summary>
public abstract class BaseAnswer : MonoBehaviour
{
    public string answerId;
    public BaseActivity parentActivity;

    protected bool hasBeenAnswered = false;


    /// <summary>
    /// A parent activity set at creation takes priority. Otherwise the first BaseActivity found in
    /// the scene is used.
    /// </summary>
    public virtual void Start()
    {
        if (parentActivity == null)
        {
            parentActivity = FindObjectOfType<BaseActivity>();
        }

        var coll = GetComponent<BoxCollider>();
        if (coll != null)
        {
            // Replacing the collider makes the new BoxCollider fit the current renderer, for
            // instance after a sprite or text was assigned at runtime.
            Destroy(coll);
            gameObject.AddComponent<BoxCollider>();
        }
    }


    public abstract void PerformDeleteAnimation();


    public abstract void PerformDeleteAnimationDelay();


    /// <summary>
    /// Gets whether the answer has been answered by the user.
    /// </summary>
    public bool HasBeenAnswered()
    {
        return hasBeenAnswered;
    }


    /// <summary>
    /// Sets whether the answer has been answered by the user.
    /// </summary>
    public void SetAnswered()
    {
        // The Animator is removed so that it no longer drives the answered object.
        Animator anim = GetComponent<Animator>();
        if (anim)
        {
            Destroy(anim);
        }

        hasBeenAnswered = true;
    }
}
