/*
 * Keeps a fixed pool of child AudioSource channels, built once in Awake, and hands one out for
 * each Play call. Play asks GetFreeChannel for an index, sets up that source, and returns an
 * AudioMessage naming the source and its index. The loopingChannels flags are set by Play and
 * cleared only by StopChannel or resetAllChannels, and they reserve a channel so no later Play
 * reuses it. _lastUsedChannel keeps the newest sound from being cut off by the next request.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("FishTank/FTAudioManager")]
public class FTAudioManager : FTObject
{
  public int channelsNo = 32;
  
  private List<AudioSource> audioChannels;
  private int _lastUsedChannel;
	/// <summary>
	/// Indexed in step with audioChannels; true reserves a looping channel even after its source
	/// has stopped playing.
	/// </summary>
	private bool[] loopingChannels;
	
    private void Awake()
    {
         audioChannels = new List<AudioSource>(channelsNo);
				 loopingChannels = new bool[channelsNo];
         for (int i = 0; i < channelsNo; i++)
         {
             var obj = new GameObject();
             var auSource = obj.AddComponent<AudioSource>();
             auSource.playOnAwake = false;
             auSource.rolloffMode = AudioRolloffMode.Logarithmic;
             auSource.maxDistance = 3f;
             obj.transform.parent = transform;
             audioChannels.Add(auSource);
						 loopingChannels[i] = false;
         }
         _lastUsedChannel = 0;

        //debug stuff
        if (Debug.isDebugBuild)
            DebugMonitorChannels();
    }

    public AudioMessage Play(AudioClip clip, Vector3 position)
    {
        return Play(clip, position, 1f, 1f, false);
    }

    public AudioMessage Play(AudioClip pClip, Vector3 pPosition, float pVolume, float pPitch, bool pLoop)
    {
        //sanity check
        if (pClip == null)
        {
            Debug.Log("******** ATTEMPT TO PLAY NULL CLIP *************");
            return null;
        }

        //get a free sound channel
        int freeChannel = GetFreeChannel();
        if (freeChannel == -1)
        {
            Debug.Log("**************** NO CHANNELS AVAILABLE ****************** ");
            return null;
        }
        _lastUsedChannel = freeChannel;
        var chan = audioChannels[freeChannel];
        chan.transform.position = pPosition;
        chan.clip = pClip;
        chan.volume = pVolume;
        chan.pitch = pPitch;
        chan.loop = pLoop;
			  loopingChannels[freeChannel] = pLoop;
			  // Starts playback from the beginning of the clip.
			  chan.time = 0;
        chan.Play();

        var audioMessage = new AudioMessage();
        audioMessage.SoundSource = chan;
        audioMessage.ChannelId = freeChannel;

        return audioMessage;
    }

    /// <summary>
    /// The first pass wants an idle, non-looping channel other than the last one used. The second
    /// pass takes any non-looping channel other than the last used, cutting off whatever it is
    /// playing. For example, with channel 0 playing, 1 idle and 2 last used, the first pass returns
    /// 1. Returns -1 when every other channel is looping.
    /// </summary>
    private int GetFreeChannel()
    {
      int index = 0;
      

      for (index = 0; index < channelsNo; index++)
      {
        AudioSource chan = audioChannels[index];
        bool chanLooping = loopingChannels[index];
        if (!chan.isPlaying && !chanLooping && index != _lastUsedChannel)
        {
          return index;
        }
      }

      for (index = 0; index < channelsNo; index++)
      {
        bool chanLooping = loopingChannels[index];
        if (!chanLooping && index != _lastUsedChannel)
        {
          return index;
        }
      }

      return -1;
    }

		/// <summary>
		/// Only looping channels are stopped and released; a one-shot channel passed here keeps
		/// playing. chId must be in 0..channelsNo-1.
		/// </summary>
		public void StopChannel(int chId)
		{
			if (loopingChannels[chId])
			{
				audioChannels[chId].Stop();
				loopingChannels[chId] = false;
			}
		}
		
		public void resetAllChannels()
		{
			for (int i = 0; i < channelsNo; i++)
			{
				audioChannels[i].Stop();
				audioChannels[i].loop = false;
				loopingChannels[i] = false;
			}
		}
		
   /// <summary>
   /// Renames each channel to show its clip and looping state, then reschedules itself every 0.01
   /// seconds; Awake starts it only in debug builds.
   /// </summary>
   private void DebugMonitorChannels()
  {
        for (int i = 0; i < channelsNo; i++)
        {
          if (!audioChannels[i].isPlaying && !loopingChannels[i])
          {
            audioChannels[i].name = "Audio Channel " + i;
          }
          else if (!audioChannels[i].isPlaying && loopingChannels[i])
          {
            audioChannels[i].name = "Audio Channel " + i + " (" + audioChannels[i].clip.name + ")[looping but not playing]";
          }
          else if (loopingChannels[i])
          {
            audioChannels[i].name = "Audio Channel " + i + " (" + audioChannels[i].clip.name + ")[looping]";
          }
          else
          {
            audioChannels[i].name = "Audio Channel " + i + " (" + audioChannels[i].clip.name + ")";
          }
        }
        Invoke("DebugMonitorChannels", 0.01f);
    }

  
}
