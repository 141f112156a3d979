/*
 * Serializable audio settings: each AudioChannel names a channel with a size, looping and pause
 * behaviour, each GameAudioClip pairs a clip with a channel index, pitch and volume, and AudioData
 * groups the game's named clips and the channel list under a fixed resource path.
 */
using UnityEngine;

[System.Serializable]
public class AudioChannel
{
	public string name;
	public int size;
	public bool loop;
	public bool ignorePause;
}

[System.Serializable]
public class GameAudioClip
{
	public AudioClip audio;

	[ChannelSelector]
	public int channel;

	public float pitch = 1.0f;

	[Range(0, 1)]
	public float volume = 1.0f;

	/// <summary>
	/// Applies clip, pitch and volume only; the channel index is not set on the source.
	/// </summary>
	public void SetAudioSource(AudioSource source)
	{
		source.clip = audio;
		source.pitch = pitch;
		source.volume = volume;
	}

	public void Copy(GameAudioClip other)
	{
		audio = other.audio;
		pitch = other.pitch;
		volume = other.volume;
		channel = other.channel;
	}
}

public class AudioData : GameDatabase
{
	public AudioChannel[] Channels;

	[Header("Main")]
	public GameAudioClip GameTheme;
	public GameAudioClip GameplayTheme;
	public GameAudioClip SimpleButtonClick;
	[Header("Activity Feedback")]
	public GameAudioClip NormalCorrect;
	public GameAudioClip BonusCorrect;
	public GameAudioClip ReachedBonus;
	public GameAudioClip NormalWrong;
	public GameAudioClip LaunchedWrong;
	public GameAudioClip LaunchAnswer;
	public GameAudioClip[] TimeClips;

	public static string Path
	{
		get
		{
			return "Config/audio";
		}
	}
}
