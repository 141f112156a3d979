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
		// Removes the level scene's root object before the map is reloaded.
		Destroy(Manifesto.Manager.GameManager.Instance.CurrentScene.GetComponent<SelectLevelSceneManager>().gameObject);
		Manifesto.Manager.GameManager.Instance.ReloadMap(false);
	}
}
