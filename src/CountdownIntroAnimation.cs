/*
 * Intro animation that shows its label on start, then on the first update while playing clears and
 * hides it and reports completion.
 */
using UnityEngine;

public class CountdownIntroAnimation : IntroOutroAnimation
{
	public TextMesh textLabel;
	public int countDownTime = 3;

	public override void StartAnimation(AnimationCallback finishCallback)
	{
		base.StartAnimation(finishCallback);
		textLabel.gameObject.SetActive(true);
	}

	protected override void Update()
	{
		base.Update();

		if(isPlaying)
		{
			textLabel.text = string.Empty;
			textLabel.gameObject.SetActive(false);

			OnAnimationFinish();
		}
	}
}
