/*
 * Drives one timed exercise through a fixed sequence of states. Initialize plays an optional intro
 * animation, then hands control to the subclass's StartPlayingActivity, and Victory or Loss play
 * an optional outro before the activity moves to FINISHED. Subclasses report each answer through
 * AnsweredCorrect, AnsweredWrong or MissedCorrectAnwer, which update the shared ActivityScore and
 * start the matching progress callback. Per-frame work reaches ActivityUpdate only after readyGo
 * turns true. Each callback is started as a coroutine on this component and receives the activity
 * itself.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Per-run tally filled in by Activity and its subclasses; Initialize replaces it with a new
/// instance on every call.
/// </summary>
public class ActivityScore {
    public float elapsedTime = 0;
    public int correctAttempts = 0;
    public int wrongAttempts = 0;
    public int missedAttempts = 0;
    public int totalPoints = 0;
    public int totalElementsAmount = 0;
}

public abstract class Activity : MonoBehaviour {

    /// <summary>
    /// Callbacks return IEnumerator because CallCallback runs them with StartCoroutine, so a
    /// listener can wait across frames.
    /// </summary>
    public delegate IEnumerator ActivityCallback(Activity activity);

    protected enum ActivityState {
        INACTIVE,
        INTRO_ANIMATION,
        PLAYING,
        PAUSED,
        OUTRO_ANIMATION,
        FINISHED
    }

    protected Activity.ActivityState state = ActivityState.INACTIVE;

    public IntroOutroAnimation introAnimation;
    public IntroOutroAnimation outroVictoryAnimation;
    public IntroOutroAnimation outroLossAnimation;

    protected ActivityCallback onVictoryCallback;
    public ActivityCallback OnVictoryCallback {
        get {
            return onVictoryCallback;
        }
        set {
            onVictoryCallback = value;
        }
    }

    protected ActivityCallback onLossCallback;
    public ActivityCallback OnLossCallback {
        get {
            return onLossCallback;
        }
        set {
            onLossCallback = value;
        }
    }

    protected ActivityCallback onPositiveProgressCallback;
    public ActivityCallback OnPositiveProgressCallback {
        get {
            return onPositiveProgressCallback;
        }
        set {
            onPositiveProgressCallback = value;
        }
    }

    protected ActivityCallback onNegativeProgressCallback;
    public ActivityCallback OnNegativeProgressCallback {
        get {
            return onNegativeProgressCallback;
        }
        set {
            onNegativeProgressCallback = value;
        }
    }

    protected ActivityInfo activityInfo;
    protected ActivityScore activityScore;
    public ActivityScore Score {
        get {
            return activityScore;
        }
    }

    /// <summary>
    /// Counts up from zero while readyGo is true, unlike the score's elapsedTime, which only counts
    /// down and only while it is positive.
    /// </summary>
    protected float elapsedTime = 0;
    public bool readyGo = false;
    
    /// <summary>
    /// Until readyGo is set, neither timer moves and ActivityUpdate is not called.
    /// </summary>
    private void Update() {
        if (readyGo) {
            if (activityScore.elapsedTime > 0) {
                activityScore.elapsedTime -= Time.deltaTime;
            }
            elapsedTime += Time.deltaTime;
            ActivityUpdate();
        }
    }

	/// <summary>
	/// Holds ActivityUpdate back for five seconds after Initialize starts it.
	/// </summary>
	public IEnumerator waitForReadyGo() {
		yield return new WaitForSeconds(5);
     	readyGo = true;
     }

    public virtual void Initialize(ActivityInfo info) {
        Debug.Log("initing activity " + info.id);
         activityScore = new ActivityScore();
        activityInfo = info;
        // Skips the wait when readyGo is already true, so a repeat Initialize does not start
        // another countdown.
        if (!readyGo) {
        StartCoroutine (waitForReadyGo());
        }

        // Only an INACTIVE activity plays its intro; a later call still resets the score and info
        // but leaves the state alone.
        if (state == ActivityState.INACTIVE) {
            state = ActivityState.INTRO_ANIMATION;
            if (introAnimation != null) {
                introAnimation.StartAnimation(OnIntroAnimationFinish);
            } else {
                // With no intro assigned, play starts within this call.
                OnIntroAnimationFinish();
            }
        }
    }

    protected abstract void StartPlayingActivity();
    protected abstract void ActivityUpdate();

    protected void Victory() {
        // Victory and Loss expect PLAYING; switching to OUTRO_ANIMATION before the outro starts is
        // what the finish handlers' asserts check.
        DebugUtils.Assert(state == ActivityState.PLAYING);
        state = ActivityState.OUTRO_ANIMATION;
        if (outroVictoryAnimation != null) {
            outroVictoryAnimation.StartAnimation(OnOutroVictoryAnimationFinish);
        } else {
            OnOutroVictoryAnimationFinish();
        }
    }

    protected void Loss() {
        DebugUtils.Assert(state == ActivityState.PLAYING);
        state = ActivityState.OUTRO_ANIMATION;
        if (outroLossAnimation != null) {
            outroLossAnimation.StartAnimation(OnOutroLossAnimationFinish);
        }
        else {
            OnOutroLossAnimationFinish();
        }
    }

    protected void AnsweredCorrect() {
        activityScore.correctAttempts++;
        PositiveProgress();
    }

    protected void AnsweredWrong() {
        activityScore.wrongAttempts++;
        NegativeProgress();
    }

    protected void MissedCorrectAnwer() {
        activityScore.missedAttempts++;
        NegativeProgress();
    }

    private void PositiveProgress() {
        CallCallback(onPositiveProgressCallback);
    }

    private void NegativeProgress() {
        CallCallback(onNegativeProgressCallback);
    }

    private void OnIntroAnimationFinish() {
        DebugUtils.Assert(state == ActivityState.INTRO_ANIMATION);
        state = ActivityState.PLAYING;
        StartPlayingActivity();
    }

    private void OnOutroVictoryAnimationFinish() {
        DebugUtils.Assert(state == ActivityState.OUTRO_ANIMATION);
        state = ActivityState.FINISHED;
        CallCallback(onVictoryCallback);
    }

    private void OnOutroLossAnimationFinish() {
        DebugUtils.Assert(state == ActivityState.OUTRO_ANIMATION);
        state = ActivityState.FINISHED;
        CallCallback(onLossCallback);
    }

    /// <summary>
    /// A null callback is skipped, so every listener is optional.
    /// </summary>
    private void CallCallback(ActivityCallback callback) {
        if (callback != null) {
            StartCoroutine(callback(this));
        }
    }
}
