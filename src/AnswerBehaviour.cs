/*
 * A pressable answer that reports presses to its activity while enabled, and is destroyed at once
 * or after 2.5 seconds.
 */
using UnityEngine;

public class AnswerBehaviour : BaseAnswer
{
    public bool isCorrect = false;


    public void OnPress(bool isPressed)
    {
        if (enabled && isPressed)
        {
            parentActivity.OnAnswerCallback(this);
        }
    }
	

    public override void PerformDeleteAnimation()
    {
        Destroy(gameObject);
    }


    public override void PerformDeleteAnimationDelay()
    {
        Destroy(gameObject, 2.5f);
    }
}
