/*
 * Outro animation that shows text from the game manager, blinks it on and off, and finishes after
 * playTime.
 */
using UnityEngine;

public class FlashingTextOutroAnimation : IntroOutroAnimation
{
	public TextMesh textLabel;
	public string flashText;
	public float playTime = 2.0f;
	public float blinkTime = 0.4f;

	public override void StartAnimation(AnimationCallback finishCallback)
	{
		base.StartAnimation(finishCallback);
		textLabel.gameObject.SetActive(true);
		textLabel.text = Manifesto.Manager.GameManager.Instance.flashText;
	}

	protected override void Update()
	{
		base.Update();

		if(isPlaying)
		{
			// Counts whole blink periods: with blinkTime 0.4, an elapsed time of 0.9 gives 2
			// (visible) and 0.5 gives 1 (hidden).
			int times = (int)(elapsedTime / blinkTime);

			if(times % 2 == 0)
			{
				textLabel.gameObject.SetActive(true);
			}
			else
			{
				textLabel.gameObject.SetActive(false);
			}

			// Leaves the label visible before finishing.
			if(elapsedTime > playTime)
			{
				textLabel.gameObject.SetActive(true);
				OnAnimationFinish();
			}
		}
	}
}
