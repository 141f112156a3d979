/*
 * Base for timed intro and outro animations: StartAnimation resets and enables the component,
 * Update counts elapsed time, and OnAnimationFinish stops it and fires the callback.
 */
using UnityEngine;

public class IntroOutroAnimation : MonoBehaviour 
{
	public bool performAnimationOnBackground = false;
	public delegate void AnimationCallback();

	protected AnimationCallback onFinishCallback;

	protected bool isPlaying = false;
	protected float elapsedTime = 0.0f;

	public virtual void StartAnimation(AnimationCallback finishCallback)
	{
		// Calls made while playing are ignored. In background mode the callback fires at start
		// instead of at finish.
		if(!isPlaying)
		{
			this.enabled = true;
			this.elapsedTime = 0;
			this.isPlaying = true;
			this.onFinishCallback = finishCallback;
			
			if(performAnimationOnBackground)
			{
				this.onFinishCallback();
			}
		}
	}

	protected virtual void Update()
	{
		if(isPlaying) this.elapsedTime += Time.deltaTime;
	}

	protected virtual void OnAnimationFinish()
	{
		this.enabled = false;
		this.isPlaying = false;
		
		if(!performAnimationOnBackground) 
		{
			this.onFinishCallback();
		}
	}
}
