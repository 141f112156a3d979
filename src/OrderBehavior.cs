/*
 * One draggable answer or drop frame in OrderActivity. NGUI drag messages move the item under a
 * single touch. On release the object under the pointer is looked up; if it is another
 * OrderBehavior the pair goes to OrderActivity.OnMatch, otherwise the item tweens back to where
 * the drag began. Matched items are marked answered, then shrunk and moved onto their frame.
 */
using UnityEngine;
using System.Collections;

public class OrderBehavior : MonoBehaviour {

    public OrderActivity parentActivity;
    public bool isDraggable = false;

    protected bool hasBeenAnswered = false;
    protected Vector3 originalPosition;
    protected string answerId = "defaultId";
    /// <summary>
    /// int.MinValue means no drag is in progress; any other value is the touch that owns the drag.
    /// </summary>
    protected int mTouchID = int.MinValue;

    public string AnswerId {
        get {
            return answerId;
        }

        set {
            answerId = value;
        }
    }

    private void Update() {
    }

    private void Start() {
        // Falls back to the first OrderActivity in the scene when none was assigned.
        if (parentActivity == null) {
            parentActivity = FindObjectOfType(typeof(OrderActivity)) as OrderActivity;
        }

        //Verifica colisor para respeitar tamanho do botão
        BoxCollider collider = GetComponent<BoxCollider>();

        if (collider != null) {
            Destroy(collider);
            collider = gameObject.AddComponent<BoxCollider>();
            // The collider is rebuilt and kept at least 1 unit wide so that small buttons stay
            // easy to hit.
            if (collider.size.x < 1f) {
                collider.size = new Vector3(1f, collider.size.y, collider.size.z);
            }
        }
    }

    private void OnDragStart() {
        // A second touch cannot start a drag, and neither can a drop frame or an answered item.
        if (!enabled || mTouchID != int.MinValue || !isDraggable || hasBeenAnswered) return;
        mTouchID = UICamera.currentTouchID;
        // The collider is off during the drag so that, at release, the pointer can hover the
        // object underneath.
        if (collider != null) collider.enabled = false;

        originalPosition = transform.position;

        TweenPosition tp = GetComponent<TweenPosition>();
        if (tp != null) tp.enabled = false;

        SpringPosition sp = GetComponent<SpringPosition>();
        if (sp != null) sp.enabled = false;
        
    }

    private void OnDrag(Vector2 delta) {
        if (!enabled || mTouchID != UICamera.currentTouchID) return;

        // Converts pixels to world units: orthographicSize 5 on a 1000-pixel-high screen gives
        // 0.01 units per pixel, so a 50-pixel move shifts the item 0.5.
        Vector3 worldDelta = delta * (Camera.main.orthographicSize * 2 / Screen.height);
        transform.localPosition += worldDelta;
    }

    private void OnDragEnd() {
        if (!enabled || mTouchID != UICamera.currentTouchID) return;

        mTouchID = int.MinValue;
        if (collider != null) collider.enabled = true;

        // Dropping on nothing, or on an object without an OrderBehavior, counts as a cancelled
        // drag.
        GameObject go = UICamera.hoveredObject;
        OrderBehavior dropped = go != null ? go.GetComponent<OrderBehavior>() : null;

        if (dropped != null) {
            parentActivity.OnMatch(this, dropped);
        } else {
            ReturnToPosition();
        }
    }

    public void PerformDeleteAnimation() {
        StartCoroutine(SelfDestroy());
    }

    /// <summary>
    /// Hides the object after one second rather than destroying it.
    /// </summary>
    protected IEnumerator SelfDestroy() {
        yield return new WaitForSeconds(1);
        gameObject.SetActive(false);
    }

    public void SetAnswered() {
        hasBeenAnswered = true;
        isDraggable = false;
        // Removing the scale effect stops an answered item from reacting to presses.
        UIButtonScale popUpEffect = GetComponent<UIButtonScale>();
        if (popUpEffect != null)
        {
            Object.Destroy(popUpEffect);
        }
    }

    public bool HasBeenAnswered() {
        return hasBeenAnswered;
    }

    public void ReturnToPosition() {
        // Tweens in world space back to the position saved at drag start.
        TweenPosition.Begin(gameObject, 0.05f, originalPosition, true);
    }

    public void AttachToMatch(OrderBehavior droppedBehaviour) {
        // Becomes a child of the frame, then over 0.2 seconds shrinks to 0.4 of its scale if wide
        // or 0.6 otherwise, and moves onto the frame.
        transform.parent = droppedBehaviour.transform;

        //Personalização para slides e rodomoças
        if (gameObject.renderer.bounds.extents.x > 1.1f)
        {
            iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 0.4f, "time", 0.2f,
                               "easeType", iTween.EaseType.easeInSine));
        }
        else
        {
            iTween.ScaleTo(gameObject, iTween.Hash("scale", transform.localScale * 0.6f, "time", 0.2f,
                               "easeType", iTween.EaseType.easeInSine));
        }

        TweenPosition.Begin(gameObject, 0.2f, droppedBehaviour.transform.position, true);
    }
}
