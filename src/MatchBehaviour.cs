/*
 * Makes a match piece draggable through UICamera drag events and reports where it is released to
 * DragToMatchActivity.OnMatch. A drag is tied to the touch that started it, moves the piece by the
 * screen delta converted to world units, and tweens it back when nothing matchable is under it.
 */
using System.Collections;
using UnityEngine;

public class MatchBehaviour : MonoBehaviour
{
    public DragToMatchActivity parentActivity;
    public bool isDraggable;

    protected bool hasBeenAnswered = false;

    protected Vector3 originalPosition;
    protected string answerId = "defaultId";

    /// <summary>
    /// int.MinValue means no drag is in progress; otherwise it holds the touch that owns the drag.
    /// </summary>
    protected int mTouchID = int.MinValue;

    public string AnswerId
    {
        get { return answerId; }

        set { answerId = value;  }
    }


    void Start()
    {
        if (parentActivity == null)
        {
            parentActivity = FindObjectOfType<DragToMatchActivity>();
        }

        // Replaces the collider with a new one sized to the current object and widens it to at
        // least 1 unit.
        var coll = GetComponent<BoxCollider>();
        if (coll != null)
        {
            Destroy(coll);
            var col = gameObject.AddComponent<BoxCollider>();
            if (col.size.x < 1)
            {
                col.size = new Vector3(1, col.size.y, col.size.z);
            }
        }
    }

    void OnDragStart()
    {
        if (enabled && mTouchID == int.MinValue && isDraggable && !hasBeenAnswered)
        {
            // Prevents multiple drags with different touches.
            mTouchID = UICamera.currentTouchID;

            // With the collider off the piece cannot be the hovered object when released, so the
            // drop target under it is found.
            if (collider != null)
            {
                collider.enabled = false;
            }

            originalPosition = transform.position;

            // Tweens and springs are stopped so they do not move the piece during the drag.
            TweenPosition tp = GetComponent<TweenPosition>();
            if (tp != null) tp.enabled = false;

            SpringPosition sp = GetComponent<SpringPosition>();
            if (sp != null) sp.enabled = false;
        }
    }


    void OnDrag(Vector2 delta)
    {
        if (enabled && mTouchID == UICamera.currentTouchID)
        {
            // Converts pixels to world units for an orthographic camera: with orthographicSize 5
            // and a 1000-pixel-high screen, each pixel is 0.01 units, so a 50-pixel drag moves 0.5
            // units.
            Vector3 worldDelta = delta * (Camera.main.orthographicSize * 2f / Screen.height);
            transform.localPosition += worldDelta;
        }
    }


    void OnDragEnd()
    {
        if (enabled && mTouchID == UICamera.currentTouchID)
        {
            mTouchID = int.MinValue;

            if (collider != null)
            {
                collider.enabled = true;
            }

            GameObject go = UICamera.hoveredObject;
            MatchBehaviour matchable = go != null ? go.GetComponent<MatchBehaviour>() : null;

            if (matchable != null)
            {
                parentActivity.OnMatch(this, matchable);
            }
            else
            {
                ReturnToPosition();
            }
        }
    }

    public void PerformDeleteAnimation()
    {
        StartCoroutine(SelfDestroy());
    }

    protected IEnumerator SelfDestroy()
    {
        yield return new WaitForSeconds(1f);
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Sets whether the answer has been answered by the user.
    /// </summary>
    public void SetAnswered()
    {
        hasBeenAnswered = true;
        isDraggable = false;

        UIButtonScale anim = GetComponent<UIButtonScale>();
        if (anim != null)
        {
            Destroy(anim);
        }
    }


    /// <summary>
    /// Gets whether the answer has been answered by the user.
    /// </summary>
    public bool HasBeenAnswered()
    {
        return hasBeenAnswered;
    }


    public void ReturnToPosition()
    {
        // Tweens back in 0.05 seconds to the position saved when the drag started.
        TweenPosition.Begin(gameObject, 0.05f, originalPosition, true);
    }

    public void AttachToMatch(MatchBehaviour droppedBehaviour)
    {
        transform.parent = droppedBehaviour.transform;
        // After becoming the target's child, shrinks to 30 percent and slides onto it over 0.2
        // seconds.
        TweenScale.Begin(gameObject, 0.2f, transform.localScale * 0.3f);
        TweenPosition.Begin(gameObject, 0.2f, droppedBehaviour.transform.position, true);
    }
}
