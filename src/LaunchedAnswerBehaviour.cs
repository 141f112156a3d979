/*
 * A tappable launched answer that reports presses and its exit from the play area to its
 * LaunchedAnswerActivity, and removes itself when told to.
 */
using UnityEngine;

public class LaunchedAnswerBehaviour : BaseAnswer {

    public bool isCorrect = false;

    private LaunchedAnswerActivity ParentLaunchedActivity {
        get {
            return parentActivity as LaunchedAnswerActivity;
        }
    }

    private void OnTriggerExit(Collider collider) {
        // Only leaving a collider on the "LimitBounds" layer counts as out of bounds.
        if (LayerMask.LayerToName(collider.gameObject.layer) == "LimitBounds") {
            ParentLaunchedActivity.OnAnswerOutOfBounds(this);
        }
    }

    public void OnPress(bool isPressed) {
        if (enabled) {
            // Fires on press-down only; the release call is ignored.
            if (isPressed) {
                parentActivity.OnAnswerCallback(new BaseAnswer[] { this });
            }
        }
    }

    public override void PerformDeleteAnimation() {
        Destroy(gameObject);
    }

    public override void PerformDeleteAnimationDelay() {
        Destroy(gameObject, 2.5f);
    }
}
