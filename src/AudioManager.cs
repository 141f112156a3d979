using UnityEngine;

public class AudioManager
{
	#region PRIVATE_MEMBERS

	private AudioChannel[] channelData;
	private AudioChannelController[] channels;
	private GameObject managerObject;
	private AudioData audioData;

	#endregion
	#region PUBLIC_MEMBERS

	private static AudioManager instance;
	/// <summary>
	/// Created lazily on first use, which registers the data and builds the channel objects.
	/// </summary>
	public static AudioManager Instance {
		get {
			if(instance == null){
				instance = new AudioManager();
			}
			return instance;
		}
	}
	/// <summary>
	/// Gets the data object.
	/// </summary>
	public AudioData Data { get { return audioData ?? DataManager.Instance.Get<AudioData>(); } }

	#endregion
	#region METHODS

	/// <summary>
	/// Constructor for AudioManager
	/// </summary>
	private AudioManager()
	{
		//Verifica se os dados já foram registrados.
		DataManager.Instance.Register<AudioData>(AudioData.Path);
		AudioData audioData = DataManager.Instance.Get<AudioData>();
		
		//Inicializa as variaveis.
		this.channels = new AudioChannelController[audioData.Channels.Length];
		this.channelData = audioData.Channels;
		this.managerObject = new GameObject("[Audio Manager]");
		// Hidden and kept across scene loads, so the channels last for the whole session.
		this.managerObject.hideFlags = HideFlags.HideAndDontSave;
		MonoBehaviour.DontDestroyOnLoad(this.managerObject);
		
		//Loop para criar os canais
		for(int i = 0; i < this.channels.Length; i++)
		{
			GameObject channel = new GameObject(this.channelData[i].name);
			channel.hideFlags = HideFlags.HideAndDontSave;
			channel.transform.parent = this.managerObject.transform;
			this.channels[i] = channel.AddComponent<AudioChannelController>();
			
			//Loop para criar AudioSources dentro do canal
			for(int j = 0; j < this.channelData[i].size; j ++)
			{
				// Each channel gets as many sources as its size, which limits how many sounds it
				// can play at once.
				AudioSource source = channel.AddComponent<AudioSource>();
				source.playOnAwake = false;
				source.loop = this.channelData[i].loop;
				source.ignoreListenerPause = this.channelData[i].ignorePause;
			}
		}
	}
	
	/// <summary>
	/// Sets mute property on the desired channel.
	/// </summary>
	public void SetChannelMute(int channel, bool mute)
	{
		this.channels[channel].SetMute(mute);
	}
	
	/// <summary>
	/// Gets the mute property from the desired channel.
	/// </summary>
	public bool IsChannelMute(int channel)
	{
		return this.channels[channel].IsMute;
	}
	
	/// <summary>
	/// Pauses audio.
	/// </summary>
	public void Pause()
	{
		//Pala para guardar os sons para continuar tocando
		System.Collections.Generic.List<AudioSource> tempList = new System.Collections.Generic.List<AudioSource>();
		
		// Sources on channels marked ignorePause are collected before the global pause.
		for(int i = 0; i < this.channelData.Length; i ++)
		{
			//Verifica se o canal não deve ser pausado
			if(this.channelData[i].ignorePause)
				tempList.AddRange(this.channels[i].GetPlayingSources());
		}
		
		//Pausa todos os sons.
		AudioListener.pause = true;
		// Pausing also halves the listener volume, and Unpause sets it back to full.
		AudioListener.volume = 0.5f;
		
		//Coloca os sons em tocando novamente
		foreach(AudioSource s in tempList)
		{
			// The collected sources go on from where they are through the pause.
			s.UnPause();
		}
		
	}
	
	/// <summary>
	/// Unpauses audio.
	/// </summary>
	public void Unpause()
	{
		AudioListener.pause = false;
		AudioListener.volume = 1f;
	}
	
	/// <summary>
	/// Stantard reset for audio system
	/// </summary>
	public void Reset()
	{
		//Loop para resetar todos os canais que não sejam de efeito sonoros globais
		for(int i = 0; i < this.channelData.Length; i ++)
		{
			// Channels marked ignorePause keep playing through a reset.
			if(!this.channelData[i].ignorePause)
				this.Stop(i);
		}
		//Despausa os sons caso o jogo tenha sido despausado dessa forma.
		if(AudioListener.pause) this.Unpause();
	}
	
	
	
	/// <summary>
	/// Play the specified clip;
	/// </summary>
	public AudioSource Play(GameAudioClip clip)
	{
		// Returns null when the clip or its audio is missing, so callers must handle no source.
		if(clip == null || !clip.audio)
			return null;

		int channel = clip.channel;
		AudioSource source = GetUnusedOrOlderSource(channel);
		clip.SetAudioSource(source);
		source.Play();

		return source;
	}

	/// <summary>
	/// Plays the clip with a new pitch.
	/// </summary>
	public AudioSource Play(GameAudioClip clip, float newPitch)
	{
		// Copies the clip so the new pitch does not change the shared clip.
		GameAudioClip c = new GameAudioClip();
		c.Copy(clip);
		c.pitch = newPitch;
		
		return Play(c);
		
	}
	
	/// <summary>
	/// Gets a AudioSource that isn't being reproduced;
	/// If all channels are being reproduced, returns the AudioSource that has been working longer;
	/// </summary>
	private AudioSource GetUnusedOrOlderSource(int channel)
	{
		return this.channels[channel].GetUnusedOrOlderSource();
	}
	
	/// <summary>
	/// Stops the specifier channel.
	/// </summary>
	private void Stop(int channel)
	{
		this.channels[channel].Stop();
	}

	#endregion
}
