/*
 * Popup with music and sound effect toggles: each reads a channel's mute state from AudioManager,
 * flips it, and shows its mark only while that channel can be heard.
 */
using UnityEngine;

public class ConfigurationBehavior : GenericPopup
{
	public GameObject musicMark;
	public GameObject soundMark;
	
	[ChannelSelectorAttribute]
	[SerializeField]
	private int musicChannel;

	[ChannelSelectorAttribute]
	[SerializeField]
	private int sfxChannel;
	
	// Use this for initialization
	void Start () {
		// The marks start out matching each channel's current mute state, as read from
		// AudioManager.
		bool muted = AudioManager.Instance.IsChannelMute(musicChannel);
		musicMark.SetActive(!muted);
		muted = AudioManager.Instance.IsChannelMute(sfxChannel);
		soundMark.SetActive(!muted);
	}

	// Close this popup
	public virtual void OnClose()
	{
		Destroy(gameObject);
	}

	// Mute Music
	public void MuteMusic()
	{
		bool muted = AudioManager.Instance.IsChannelMute(musicChannel);
		AudioManager.Instance.SetChannelMute(musicChannel, !muted);
		// The old value is the new audible state: a channel that was muted is now unmuted, so its
		// mark turns on.
		musicMark.SetActive(muted);
	}

	// Mute Sound FX
	public void MuteSound()
	{
		bool muted = AudioManager.Instance.IsChannelMute(sfxChannel);
		AudioManager.Instance.SetChannelMute(sfxChannel, !muted);
		soundMark.SetActive(muted);		
	}
}
