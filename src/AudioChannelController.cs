using UnityEngine;
using System;

public class AudioChannelController : MonoBehaviour
{
    private bool mute;
    public bool IsMute { get { return this.mute; } }

    /// <summary>
    /// Set mute property.
    /// </summary>
    /// <param name="mute">Mute flag.</param>
    public void SetMute(bool mute)
    {
        this.mute = mute;

        // Mutes every source on the channel's object, including ones that are playing now.
        AudioSource[] sources = gameObject.GetComponents<AudioSource>();
        foreach (AudioSource source in sources)
            source.mute = mute;
    }

    /// <summary>
    /// Stops all sources in this controller.
    /// </summary>
    public void Stop()
    {
        AudioSource[] sources = gameObject.GetComponents<AudioSource>();
        foreach (AudioSource source in sources)
            source.Stop();
    }

    /// <summary>
    /// Gets a list containing playing sources that use this controller.
    /// </summary>
    /// <returns>Playing AudioSource list.</returns>
    public AudioSource[] GetPlayingSources()
    {
        AudioSource[] sources = gameObject.GetComponents<AudioSource>();
        return Array.FindAll<AudioSource>(sources,
            delegate(AudioSource x) { return x.isPlaying; });
    }

    /// <summary>
    /// Gets a AudioSource that isn't being reproduced;
    /// If all channels are being reproduced, returns the AudioSource that has been working longer;
    /// </summary>
    public AudioSource GetUnusedOrOlderSource()
    {
        // A free source wins at once; otherwise the one with the largest playback time is taken.
        int sourceId = -1;
        float oldTime = -1;

        var sources = gameObject.GetComponents<AudioSource>();
        for (int i = 0; i < sources.Length; i++)
        {
            if (!sources[i].isPlaying)
            {
                sourceId = i;
                break;
            }
            if (sources[i].time > oldTime)
            {
                oldTime = sources[i].time;
                sourceId = i;
            }
        }

        // With no AudioSource on the object, sourceId stays -1 and the index throws.
        return sources[sourceId];
    }
}
