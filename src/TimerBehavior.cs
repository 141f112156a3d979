/*
 * Shows an activity's elapsed time as whole seconds. On each change, it pulses the label, tints it
 * by the previous second's parity and plays a tick sound. Initialize must set the ActivityScore
 * before Start runs, since Start reads it without a null check.
 */
using UnityEngine;

public class TimerBehavior : MonoBehaviour
{

	public bool active;
    [SerializeField]
    private UILabel timer;

    private ActivityScore activityScore;
    /// <summary>
    /// Last whole second the label reacted to.
    /// </summary>
    public int timerValue
    {
        get
        {
            return oldValue;
        }
    }

    private int oldValue;

    public void Initialize(ActivityScore activityScore)
    {
        this.active = true;
        this.activityScore = activityScore;
        // Taken at once, so the last activity's 0 is not read as this one's time-out.
        oldValue = (int)activityScore.elapsedTime;
    }

    // Use this for initialization
    void Start ()
    {
        oldValue = (int)activityScore.elapsedTime;
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (activityScore != null && active)
        {
            if (oldValue != (int)activityScore.elapsedTime)
            {

                // The parity of the second being left picks the color: leaving 4 gives white and
                // leaving 3 gives red, so the label alternates.
                if (oldValue % 2 == 0)
                {
                    // Grows the label to 1.3 over 0.5 seconds; the second tween, delayed by 0.5
                    // seconds, shrinks it back to 1.
                    iTween.ScaleTo(
                    timer.gameObject,
                    iTween.Hash(
                        "scale", new Vector3(1.3f, 1.3f, 1.3f),
                        "time", 0.5f,
                        "easeType", iTween.EaseType.easeOutSine
                    ));

                    iTween.ScaleTo(
                        timer.gameObject,
                        iTween.Hash(
                            "scale", new Vector3(1, 1, 1),
                            "delay", 0.5f,
                            "time", 0.5f,
                            "easeType", iTween.EaseType.easeOutSine
                    ));
                    timer.color = Color.white;

                }
                else
                {
                    timer.color = Color.red;
                    iTween.ScaleTo(
                    timer.gameObject,
                    iTween.Hash(
                        "scale", new Vector3(1.3f, 1.3f, 1.3f),
                        "time", 0.5f,
                        "easeType", iTween.EaseType.easeOutSine
                    ));

                    iTween.ScaleTo(
                        timer.gameObject,
                        iTween.Hash(
                            "scale", new Vector3(1, 1, 1),
                            "delay", 0.5f,
                            "time", 0.5f,
                            "easeType", iTween.EaseType.easeOutSine
                    ));
                }

                this.oldValue = (int)activityScore.elapsedTime;
                // TimeClips[0] plays while the new second is 1 or more, and TimeClips[1] once it
                // reaches 0 or less; Data must hold at least two clips.
                if (this.oldValue >= 1)
                {
                    AudioManager.Instance.Play(
                        AudioManager.Instance.Data.TimeClips[0]);
                }
                else
                {
                    AudioManager.Instance.Play(
                        AudioManager.Instance.Data.TimeClips[1]);
                }
            }

            // The text refreshes every frame, even when the second has not changed.
            timer.text = ((int)activityScore.elapsedTime).ToString();
        }
	}

   
}
