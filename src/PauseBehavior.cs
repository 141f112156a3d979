using UnityEngine;

public class PauseBehavior : ConfigurationBehavior {

	public override void OnClose()
	{
		// Restores normal time before the popup is destroyed, so gameplay resumes when the pause
		// screen closes.
		Time.timeScale = 1;
		base.OnClose();
	}

	public void OnReturnToMenu()
	{		
		// Time runs again on the map; the level scene's root object is removed before the map is
		// reloaded.
		Time.timeScale = 1;
		Destroy(Manifesto.Manager.GameManager.Instance.CurrentScene.GetComponent<SelectLevelSceneManager>().gameObject);
		Manifesto.Manager.GameManager.Instance.ReloadMap(false);
	}
}
