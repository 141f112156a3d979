/*
 * Contract for children of an ActivityLevel: the level awaits the per-activity coroutines one
 * listener after another, while level victory and loss are plain calls.
 */
using UnityEngine;
using System.Collections;

public abstract class ActivityLevelListener : MonoBehaviour {
	public abstract IEnumerator OnActivityVictory(Activity activity);
	public abstract IEnumerator OnActivityLoss(Activity activity);
	public abstract IEnumerator OnActivityPositiveProgress(Activity activity);
	public abstract IEnumerator OnActivityNegativeProgress(Activity activity);
	public abstract void OnLevelVictory(ActivityLevel activityLevel);
	public abstract void OnLevelLoss(ActivityLevel activityLevel);
}
