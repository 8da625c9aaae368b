/*
 * Pairs an AudioSource with the channel number that the audio manager's StopChannel uses to stop
 * that sound later.
 */
using UnityEngine;

public class AudioMessage
{
    private AudioSource _soundSource;
    private int _channelId;

	public AudioSource SoundSource
	{
		get { return _soundSource; }
		set { _soundSource = value; }
	}

	public int ChannelId
	{
		get { return _channelId; }
		set { _channelId = value; }
	}
}
