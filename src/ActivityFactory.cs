/*
 * Builds a live Activity from an ActivityInfo by cloning the prefab whose name equals its
 * mechanic. It reaches the prefab list through a static instance that Awake stores, so
 * CreateActivity works only after this component has awoken.
 */
using UnityEngine;

public class ActivityFactory : MonoBehaviour {
	private static ActivityFactory instance;
	public GameObject[] activityPrefabList;

	public ActivityFactory () {
	}

	public static ActivityFactory Instance {
		get { return instance; }
	}

	void Awake() {
		instance = this;
	}
	
	public static Activity CreateActivity(ActivityInfo activityInfo) {
		Activity a = null;
		GameObject prefab = null;
		
		foreach (GameObject g in instance.activityPrefabList) {
			if (g.name == activityInfo.mechanic) {
				prefab = g;
				break;
			}
		}
		
		// An unknown mechanic falls back to the first prefab, so only an empty list leaves the
		// result null.
		if (prefab == null && instance.activityPrefabList.Length > 0) {
			prefab = instance.activityPrefabList[0];
		}
		
		if (prefab != null) {
			GameObject go = Instantiate(prefab) as GameObject;
			a = go.GetComponentInChildren<Activity>();
		}
		
		return a;
	}
}
