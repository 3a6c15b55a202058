/*
 * Plays named audio clips through a pool of AudioSource objects kept under one persistent parent
 * GameObject. The first BGMChannelCount entries of soundPlayers are fixed background-music
 * channels addressed by index. Every later entry is an effect player, reused when idle and added
 * when none is free. Initialize must run before any BGM call, since it fills the clip lookup and
 * creates the channel sources that GetBGMPlayer indexes. BGM changes and stops can fade through
 * HOTween sequences tagged per channel, so each new request first completes that channel's running
 * fade.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Holoville.HOTween;
using Holoville.HOTween.Core;

using PriveLio;

public class BMSound : ScriptableObject
{
	private const string themeSettingsAssetName = "BMSoundSettings";
	private const string themeSettingsPath = "Resources";
	private const string themeSettingsAssetExtension = ".asset";

	private static BMSound instance;

    public     AudioClip[]                      audioClips;

    public     int                              BGMChannelCount = 1;        // 배경 음악 재생 채널      

    [System.NonSerialized()]
    private    Transform                        soundParent;

    /// <summary>
    /// Indices 0 to BGMChannelCount-1 are BGM channels and higher indices are effect players; with
    /// BGMChannelCount 2, entries 0 and 1 carry music and entry 2 onward carry effects.
    /// </summary>
    [System.NonSerialized()]
    private    List<AudioSource>                soundPlayers    = new List<AudioSource>();
    /// <summary>
    /// Maps clip name to AudioClip; a missing name reads back as null rather than throwing.
    /// </summary>
    [System.NonSerialized()]
    private    Hashtable                        clips           = new Hashtable();

    public static BMSound Instance
    {
        get
        {
            if (instance == null)
            {
                // Falls back to an empty instance with no clips when no BMSoundSettings asset is
                // found under Resources.
                instance = Resources.Load(themeSettingsAssetName) as BMSound;

                if (instance == null)
                {
                    instance = ScriptableObject.CreateInstance<BMSound>();
                }                
            }

            return instance;
        }
    }

    #region Volume
    public float VolumeOfBGM
    {
        // Reads channel 0 only, while the setter writes every BGM channel.
        get { return GetBGMPlayer().volume; }
        set 
        {
            for (int i = 0; i < BGMChannelCount; ++i)
            {
                GetBGMPlayer(i).volume = value;
            }
        }
    }
    #endregion

    void OnEnable()
    {
        DontDestroyOnLoad(this);
    }

    #region Initialize
    public void Initialize()
    {
        if (audioClips == null) return;

        foreach (AudioClip clip in audioClips)
        {
            // Hashtable.Add throws ArgumentException when two clips share a name, so clip names
            // must be unique.
            if( clip != null)
                clips.Add(clip.name , clip);
        }

        if (soundParent == null)
        {
            soundParent = new GameObject("+BMSound").transform;
            // Sources created later are parented here, so they survive scene loads along with this
            // root.
            DontDestroyOnLoad(soundParent.gameObject);
        }

        // Tops the pool up only to BGMChannelCount; effect players are created later on demand.
        InitBGMPlayer();
    }
#endregion

#region Sound
    public void SetVolumeSFX(float volumeSFX)
    {
        // Only sources that already exist are changed; effect players created afterwards take
        // their volume from Play.
        if (soundPlayers.Count <= BGMChannelCount)
        {
            return;
        }

        for (int i = BGMChannelCount; i < soundPlayers.Count; ++i)
        {
            if (soundPlayers[i] == null)
            {
                continue;
            }
            soundPlayers[i].volume = volumeSFX;
        }
    }


    public void SetVolumeBGM(float volumeBGM)
    {
        for (int i = 0; i < BGMChannelCount; ++i)
        {
            if (soundPlayers[i] == null)
            {
                continue;
            }
            soundPlayers[i].volume = volumeBGM;
        }
    }
#endregion

#region BGM
    /// <summary>
    /// 배경음 재생
    /// </summary>
    public void PlayBGM(string clipName
        , float volume = 1.0f
        , int channel = 0
        , bool loop = true, bool useFade = true)
    {
		// When NativeInterface.IsMusicPlaying() returns true, the request is dropped before any
		// clip lookup.
		if (NativeInterface.IsMusicPlaying())
		{
			return;
		}
		
        AudioClip newClip = clips[clipName] as AudioClip;

        if (newClip == null)
        {
            Debug.LogWarning(string.Format("Can't found audio clip - {0}", clipName));
            return;
        }

        AudioSource bgmPlayer = GetBGMPlayer(channel);

        // Asking for the clip already playing on this channel does nothing, so repeated calls do
        // not restart the track.
        if (bgmPlayer.isPlaying && bgmPlayer.clip == newClip)
        {
            return;
        }

        // BGM 페이드인/아웃 실행(채널 단위)...
        HOTween.Complete("BGM_Fade_" + channel);

        // The Complete call above snaps any earlier fade on this channel to its end, so the new
        // sequence does not overlap it on the same volume property.
        if (useFade)
        {
            Sequence seq = new Sequence(new SequenceParms().Id("BGM_Fade_" + channel));

            // A playing channel fades to 0 over 0.5 s, waits 0.3 s, swaps clips, then rises over
            // 0.5 s, 1.3 s in all; an idle channel swaps at once and only rises.
            if (bgmPlayer.isPlaying)
            {
                seq.Append(HOTween.To(bgmPlayer, 0.5f, "volume", 0.0f));
                seq.AppendInterval(0.3f);
            } 
            
            // The clip, loop flag and Play are set inside the callback, so the swap happens only
            // after the fade-out ends.
            seq.AppendCallback(() => 
            {
                bgmPlayer.clip = newClip;
                bgmPlayer.loop = loop;
                bgmPlayer.Play();
            });

            seq.Append(HOTween.To(bgmPlayer, 0.5f, "volume", volume));

            seq.Play();
        }
        else
        {
            bgmPlayer.clip = newClip;
            bgmPlayer.volume = volume;
            bgmPlayer.loop = loop;
            bgmPlayer.Play();
        }
    }

    /// <summary>
    /// BGM 재생 중지
    /// </summary>
    public void StopBGM(int channel = 0, bool useFade = true)
    {
        AudioSource bgmPlayer = GetBGMPlayer(channel);
        
        if (!bgmPlayer.isPlaying)
        {
            return;
        }

        // Finishes any earlier fade on this channel first, so the fade-out below does not run
        // alongside it.
        HOTween.Complete("BGM_Fade_" + channel);

        if (useFade)
        {
            Sequence seq = new Sequence(new SequenceParms().Id("BGM_Fade_" + channel));
            seq.Append(HOTween.To(bgmPlayer, 0.5f, "volume", 0.0f));
            // Stop runs only once volume reaches 0, and volume stays at 0; a later faded PlayBGM
            // on an idle channel then rises from 0.
            seq.AppendCallback(() => { bgmPlayer.Stop(); });
            seq.Play();
        }
        else
        {
            bgmPlayer.Stop();
        }
    }

    public void StopBGMAll(bool useFade = true)
    {
        for (int i = 0; i < BGMChannelCount; ++i)
        {
            StopBGM(i, useFade);
        }
    }
#endregion

#region Sound
    public void Play(string clipName, float volume = 1.0f, bool loop = false)
    {
        
        AudioClip clip = clips[clipName] as AudioClip;

        if (clip == null)
        {
            Debug.LogWarning(string.Format("Can't found audio clip - {0}", clipName));
            return;
        }

        // Reuses the first idle effect player or grows the pool by one; BGM channels are never
        // handed out here.
        AudioSource player = GetSoundPlayer();

        player.clip = clip;
        player.loop = loop;
        player.volume = volume;

        player.Play();
    }

    public void Stop(string clipName)
    {
        AudioClip clip = clips[clipName] as AudioClip;

        // Every pool entry is checked, BGM channels included, so a clip playing as music is
        // stopped too.
        foreach (AudioSource audioSource in soundPlayers)
        {
            if (audioSource == null) continue;

            if (audioSource.isPlaying && audioSource.clip == clip)
            {
                audioSource.Stop();
            }
        }
    }

    public void StopAll()
    {
        // Starts at BGMChannelCount, so background music keeps playing.
        for (int i = BGMChannelCount; i < soundPlayers.Count; ++i )
        {
            if (soundPlayers[i] == null)
            {
                continue;
            }
            
            if (soundPlayers[i].isPlaying)
            {
                soundPlayers[i].Stop();
            }
        }
    }

    public bool IsPlayingBGM(int channel = 0)
    {
        AudioSource bgmPlayer = GetBGMPlayer(channel);
        return bgmPlayer.isPlaying;
    }

    public bool IsPlaying(string clipName)
    {
        AudioClip clip = clips[clipName] as AudioClip;

        foreach (AudioSource audioSource in soundPlayers)
        {
            if (audioSource == null) continue;

            if (audioSource.isPlaying && audioSource.clip == clip)
            {
                return true;
            }
        }

        return false;
    }
#endregion

#region Private
    #region SFX
    private AudioSource GetSoundPlayer()
    {
        for (int i = BGMChannelCount; i < soundPlayers.Count; ++i)
        {
            // A non-looping source reports not playing once its clip ends, so finished effects are
            // reused without an explicit release.
            if (!soundPlayers[i].isPlaying) 
                return soundPlayers[i];
        }
        
        return CreateAudioSource();
    }

    private AudioSource CreateAudioSource()
    {
        GameObject go = new GameObject("SoundPlayer");
        AudioSource player = go.AddComponent("AudioSource") as AudioSource;

        // Relies on Initialize having created soundParent; being under it keeps the source across
        // scene loads.
        go.transform.parent = soundParent;
        soundPlayers.Add(player);

        return player;
    }
    #endregion

    #region BGM
    private void InitBGMPlayer()
    {
        if (soundPlayers.Count < BGMChannelCount)
        {
            // With BGMChannelCount 2 and an empty pool, this creates two sources; a pool already
            // holding two or more creates none.
            int missingCount = BGMChannelCount - soundPlayers.Count;
            for (int i = 0; i < missingCount; ++i)
            {
                CreateAudioSource();
            }
        }
    }


    private AudioSource GetBGMPlayer(int channel = 0)
    {
        // channel must be below soundPlayers.Count or the List indexer throws
        // ArgumentOutOfRangeException; an index at or above BGMChannelCount reaches an effect
        // player.
        return soundPlayers[channel];
    }
    #endregion 
#endregion
}
