using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;



/// <summary>
/// There should be a single instance of this object in the 
/// scene. To use it, just call the static methods from the
/// AudioManager class.
/// 
/// The default MaxAudioSourceCount works well for our games
/// but you might want to increase that if you have a lot of
/// sounds in a single frame.
/// </summary>
public class AudioManager : PersistentSingleton<AudioManager>
{
    /// <summary>
    /// A collection of AudioSources used in the game. This 
    /// number is limited by MaxAudioSources and we reuse the
    /// sources so that only the fewest are created.
    /// </summary>
    private List<AudioSource> audioSources;

    private List<AudioSource> ambient; 

    /// <summary>
    /// Loopable AudioSources are managed directly.
    /// Loopable sounds will start playing when you call
    /// PlaySound, and will stop when you call
    /// StopLoopingSound().
    /// 
    /// You can use ChangeVolume and ChangePitch to change
    /// characteristics of the playing sound over time.
    /// </summary>
    private Dictionary<string, AudioSource> loopingSources;

    /// <summary>
    /// Songs that are currently playing.
    /// </summary>
    private List<AudioSource> jingleSources;

    private Coroutine playJingleCoroutine;

    public bool ShowLogs;


    //-------------------------------------------------------
    // Audio Tracks
    //-------------------------------------------------------

    private AudioSource engineSource;
    private AudioSource musicSource;
    public AudioSource audioSourceBaseObject;

    [Header("Music")]
    public AudioClip mainThemeClip;

    //-------------------------------------------------------

    [Header("Sound Collections")]
    public List<AudioClip> AmbientClips;
    public List<AudioClip> EnemyExplosionClips;
    public List<AudioClip> GunbladeHitClips;

    /// <summary>
    /// This is our uber-clip dictionary; it contains a link
    /// to all of the resources in the Resources/Sounds
    /// folder. Whenever we need to play a sound, we look it
    /// up here, which is very fast.
    /// </summary>
    private Dictionary<string, AudioClip> audioClips;

    /// <summary>
    /// We use this to prevent sounds from being "doubled up",
    /// which happens if multiple of the same sound is
    /// scheduled to play in a single frame.
    /// </summary>
    private List<AudioClip> currentFrameClips;

    /// <summary>
    /// The current source - when creating concurrent sounds,
    /// we don't want to stop a currently playing sound.
    /// </summary>
    private AudioSource currentAudioSource;

    /// <summary>
    /// When we have multiple AudioSources, this keeps track
    /// of the current one so that we preferentially select
    /// a non-playing source, but can still override it if
    /// every one is busy.
    /// </summary>
    private int currentSourceIndex = 0;

    /// <summary>
    /// The maximum number of simultaneous audio sources that
    /// this AudioManager can create. This should prevent you
    /// from creating too many sound effects at once.
    /// </summary>
    public int maxAudioSourceCount = 10;

    /// <summary>
    /// Set this value to 0.3f by default for a cool environmental
    /// look on all FX.
    /// </summary>
    [Range(0.0f, 1.0f)]
    public float SpatialBlend = 0.3f;

    private float previousSFXVolume = 1f;
    private float previousBGMVolume = 1f;

    private bool changingPitch;


    public override void Awake()
    {
        if ( Instance == null )
        {
            currentFrameClips = new List<AudioClip>();
            loopingSources = new Dictionary<string, AudioSource>();
            jingleSources = new List<AudioSource>();
            audioClips = LoadAudioClips("Sounds");
            GenerateAudioSources(maxAudioSourceCount);
            InitializeMusic();
        }

        base.Awake();
    }

    public static void MusicSlowDown(float duration)
    {
        Instance.StartCoroutine(
            Instance.ChangeMusicPitch(1, 0, duration));
    }

    public static void MusicSpeedUpToNormal(float duration)
    {
        Instance.StartCoroutine(
            Instance.ChangeMusicPitch(0, 1, duration));
    }

    private IEnumerator ChangeMusicPitch(float from, float to, float duration)
    {
        float timeSinceStarted = 0f;

        Instance.musicSource.pitch = from;

        // Wait for a current change in pitch to finish
        while (changingPitch) yield return null;
        changingPitch = true;

        while (timeSinceStarted < duration)
        {
            timeSinceStarted += Time.unscaledDeltaTime;
            Instance.musicSource.pitch = Mathf.Lerp(from, to, timeSinceStarted / duration);
            yield return null;
        }

        changingPitch = false;
        Instance.musicSource.pitch = to;
    }

    void LateUpdate()
    {
        UpdateVolume();
        currentFrameClips.Clear();
    }

    void UpdateVolume()
    {
        if (muted) return;

        // first look for a change in SFX volume
        if (GameManager.Instance.settings.SFXVolume != previousSFXVolume)
        {
            for (int i = 0; i < audioSources.Count; i++)
            {
                if (audioSources[i] != null)
                {
                    audioSources[i].volume = GameManager.Instance.settings.SFXVolume;
                }
            }
            foreach (AudioSource source in loopingSources.Values)
            {
                if (source != null)
                {
                    source.volume = GameManager.Instance.settings.SFXVolume;
                }
            }
        }

        // then for changes in music volume
        if ( GameManager.Instance.settings.BGMVolume != previousBGMVolume )
        {
            musicSource.volume = GameManager.Instance.settings.BGMVolume;
        }

        if (AudioManager.Instance.engineSource != null)
        {
            AudioManager.Instance.engineSource.volume = GameManager.Instance.settings.AmbientVolume;
        }

        previousSFXVolume = GameManager.Instance.settings.SFXVolume;
        previousBGMVolume = GameManager.Instance.settings.BGMVolume;
    }

    private bool muted = false;
    public void MuteAudio( bool value )
    {
        muted = value;
        for (int i = 0; i < audioSources.Count; i++)
        {
            if (audioSources[i] != null)
            {
                audioSources[i].volume = !value ? GameManager.Instance.settings.SFXVolume : 0;
            }
        }
        foreach (AudioSource source in loopingSources.Values)
        {
            if (source != null)
            {
                source.volume = !value ? GameManager.Instance.settings.SFXVolume : 0;
            }
        }
        musicSource.volume = !value ? GameManager.Instance.settings.BGMVolume : 0; 
        if (AudioManager.Instance.engineSource != null)
        {
            AudioManager.Instance.engineSource.volume = !value ? GameManager.Instance.settings.AmbientVolume : 0;
        }
    }

    private void InitializeMusic()
    {
        musicSource = AttachSound(transform, mainThemeClip, AudioType.Music);
        musicSource.spatialBlend = 0f;
    }

    private void SetMusicMode(MusicMode musicMode)
    {
        switch (musicMode)
        {
            case MusicMode.Menu:
                break;

            case MusicMode.Game:
                break;
        }
    }

    private Dictionary<string, AudioClip> LoadAudioClips(string resourcesPath)
    {
        Dictionary<string, AudioClip> toReturn = new Dictionary<string, AudioClip>();

        // Find all the resources in the path and convert them to AudioClips
        var loadClips = Resources.LoadAll<AudioClip>(resourcesPath);

        // Add the audio clips to the dictionary
        for (int i = 0; i < loadClips.Length; i++)
        {
            if (toReturn.ContainsKey(loadClips[i].name) == false)
            {
                toReturn.Add(loadClips[i].name, loadClips[i]);
            }
        }

        return toReturn;
    }

    /// <summary>
    /// This function generates sound sources once in the
    /// past, before we recycle them. This means you need
    /// to be sure that maxAudioSourceCount is a sensible
    /// number.
    /// </summary>
    private void GenerateAudioSources(int count)
    {
        audioSources = new List<AudioSource>();

        for (int i = 0; i < count; i++)
        {
            audioSources.Add(Instantiate(audioSourceBaseObject, transform));
        }
        currentAudioSource = audioSources[currentSourceIndex];

        // Initialize the music source as well.
        musicSource = Instantiate(audioSourceBaseObject, transform);
    }

    /// <summary>
    /// This finds the next AudioSource we can use in a cycle;
    /// preferring sources that aren't currently being used
    /// to avoid two different sounds from playing on
    /// top of one another.
    /// </summary>
    private void NextSource()
    {
        for (int i = 0; i <= maxAudioSourceCount; i++)
        {
            currentSourceIndex = (currentSourceIndex + 1) % maxAudioSourceCount;
            if (audioSources[currentSourceIndex] == null)
            {
                audioSources[currentSourceIndex] = Instantiate(audioSourceBaseObject, transform);
            }

            if (!audioSources[currentSourceIndex].isPlaying ||
                i == maxAudioSourceCount)
            {
                currentAudioSource = audioSources[currentSourceIndex];
                break;
            }
        }
    }

    /// <summary>
    /// This chooses a random AudioClip from a collection and returns it
    /// if the collection is empty or null it will return null.
    /// </summary>
    /// <param name="clipCollection"></param>
    /// <returns></returns>
    private AudioClip GetRandomClip( List<AudioClip> clipCollection )
    {
        if ( clipCollection == null || clipCollection.Count == 0 )
        {
            return null;
        }

        AudioClip randomClip = Utils.PickRandom(clipCollection);

        Console.Print("<color=#1111ff>♫ Playing audio: </color>" + randomClip.name);

        return randomClip;
    }

    private AudioClip GetRandomClip( SoundCollection soundType )
    {
        switch ( soundType )
        {
            case SoundCollection.Ambient: return GetRandomClip(AmbientClips);
            case SoundCollection.EnemyExplosion: return GetRandomClip(EnemyExplosionClips);
            case SoundCollection.GunbladeHit: return GetRandomClip(GunbladeHitClips);
        }

        return null;
    }

    /// <summary>
    /// Finds a clip by name; returns null if none was found.
    /// </summary>
    private AudioClip GetClip(string soundName)
    {
        if (audioClips.ContainsKey(soundName))
        {
            Console.Print("<color=#1111ff>♫ Playing audio: </color>" + soundName);
            return audioClips[soundName];
        }

        return null;
    }

    /// <summary>
    /// Gets or creates a looping AudioSource by name. If one exists 
    /// but has been cleaned up, it creates a new one.
    /// </summary>
    private AudioSource GetLoopingSource(string name)
    {
        AudioSource toReturn;
        if (loopingSources.ContainsKey(name))
        {
            // If it's null, the object has been destroyed. We
            // must have lost it somehow, so we'll recreate it.
            if (loopingSources[name] != null)
            {
                toReturn = loopingSources[name];
            }
            else
            {
                loopingSources.Remove(name);

                // We can't really change the "type" of source we want
                // after the fact, but this should only happen with
                // one-off logo sounds.
                toReturn = Instantiate(
                    audioSourceBaseObject,
                    transform);

                loopingSources.Add(name, toReturn);
            }
        }
        else
        {
            toReturn = Instantiate(
                audioSourceBaseObject,
                transform);

            loopingSources.Add(name, toReturn);
        }

        return toReturn;
    }

    /// <summary>
    /// Immediately stops looping sounds;
    /// </summary>
    public static void StopAllLoopingSounds()
    {
        foreach ( string sound in Instance.loopingSources.Keys )
        {
            if ( Instance.loopingSources[sound] != null )
            {
                Instance.loopingSources[sound].Stop();
                Destroy( Instance.loopingSources[sound].gameObject );
                Console.Print("<color=#1111ff>♪ Stopping audio: </color>" + sound);
            }
        }

        Instance.loopingSources.Clear();
    }

    public static void StopLoopingSound( string soundName)
    {
        if ( Instance.loopingSources.ContainsKey( soundName ))
        {
            if ( Instance.loopingSources[soundName] != null )
            {
                Instance.loopingSources[soundName].Stop();
                Destroy( Instance.loopingSources[soundName].gameObject );
            }
            
            Instance.loopingSources.Remove( soundName );
            Console.Print("<color=#1111ff>♪ Stopping audio: </color>" + soundName );
        }
    }

    /// <summary>
    /// The main method to play a sound; this changes
    /// which AudioSource is being used on each new sound
    /// so that they can overlap. It also prevents the
    /// same clip from playing twice in one frame.
    /// </summary>
    public static void PlaySound(SoundCollection sfxType, bool looping = false)
    {
        Instance.PlaySound(Vector3.zero, Instance.GetRandomClip(sfxType), false, looping);
    }

    public static void PlaySound(string soundName, bool looping = false)
    {
        Instance.PlaySound(Vector3.zero, Instance.GetClip(soundName), false, looping);
    }

    public static void PlaySound(Vector3 position, string soundName, bool looping = false)
    {
        Instance.PlaySound(position, Instance.GetClip(soundName), true, looping);
    }

    public static void PlaySound(Vector3 position ,SoundCollection sfxType)
    {
        Instance.PlaySound(position, Instance.GetRandomClip(sfxType), true, false);
    }

    private void PlaySound(Vector3 position, AudioClip clip, bool spatial, bool looping)
    {
        AudioSource source;
        if (looping)
        {
            source = GetLoopingSource(clip.name);
            source.loop = true;
        }
        else
        {
            source = currentAudioSource;
        }

        // prevent double playing
        if (!currentFrameClips.Contains(clip))
        {
            if (source == null)
            {
                NextSource();
                source = currentAudioSource;
            }

            source.volume = muted ? 0 : GameManager.Instance.settings.SFXVolume;
            if (spatial)
            {
                source.spatialBlend = SpatialBlend;
            }
            else
            {
                source.spatialBlend = 0;
            }

            source.clip = clip;
            source.transform.position = position;
            source.Play();
            NextSource();

            currentFrameClips.Add(clip);
        }
    }

    public static void StopAllJingles()
    {
        foreach (AudioSource source in Instance.jingleSources)
        {
            source.Stop();
        }
    }

    public static void PlayJingle(string soundName, float delay = 0f)
    {
        Instance.PlayJingle(Instance.GetClip(soundName), delay);
    }

    private void PlayJingle(AudioClip clip, float delay = 0f)
    {
        // prevent double playing
        if (currentFrameClips.Contains(clip))
        {
            return;
        }

        // Stop all other coroutines and jingles
        // before we try to open a new clip.
        if (playJingleCoroutine != null) StopCoroutine(playJingleCoroutine);
        foreach (AudioSource source in jingleSources)
        {
            source.Stop();
        }
        jingleSources.Clear();

        playJingleCoroutine = StartCoroutine(PlayJingleCoroutine(clip, delay));

    }

    /// <summary>
    /// Slowly attenuates the volume of the music, holds, then ramps
    /// it back up to top level. Does this in a Coroutine so we don't
    /// have to instantiate an object for it.
    /// </summary>
    /// <param name="clip"></param>
    /// <returns></returns>
    private IEnumerator PlayJingleCoroutine(AudioClip clip, float delay = 0)
    {
        // Change to a new source
        AudioSource source = currentAudioSource;
        if (clip != null)
        {
            if (source == null)
            {
                NextSource();
                source = currentAudioSource;
            }

            source.volume = muted ? 0 : GameManager.Instance.settings.BGMVolume;
            source.spatialBlend = 0;
            source.clip = clip;
            jingleSources.Add(source);
            currentFrameClips.Add(clip);
            source.PlayDelayed(delay);
            NextSource();

            float timer = 0;
            float duration = clip.length;
            while (timer < duration && source.isPlaying)
            {
                if (muted)
                {
                    musicSource.volume = 0;
                }
                else if (timer / duration < 0.8f)
                {
                    musicSource.volume = Mathf.Lerp(
                        GameManager.Instance.settings.BGMVolume,
                        GameManager.Instance.settings.BGMVolume * 0.3f,
                        timer / duration / 0.1f);
                }
                else
                {
                    musicSource.volume = Mathf.Lerp(
                        GameManager.Instance.settings.BGMVolume * 0.3f,
                        GameManager.Instance.settings.BGMVolume,
                        (timer / duration - 0.8f) / 0.2f);
                }

                timer += Time.unscaledDeltaTime;
                yield return null;
            }

            musicSource.volume = muted ? 0 : GameManager.Instance.settings.BGMVolume;
            jingleSources.Remove(source);
        }
    }

    /// <summary>
    /// Designates an AudioSource to be the "engine" audio
    /// source, which will always be playing. This is 
    /// pretty hacked-together; the AudioManager is
    /// probably not the place for it.
    /// </summary>
    public static AudioSource AttachEngineSound(
        Transform sourceTransform, string soundName)
    {
        Instance.engineSource =
            Instance.AttachSound(
                sourceTransform,
                Instance.GetClip(soundName),
                AudioType.LoopingSoundEffect);

        // this shouldn't be here, but this is how we look up which audio source we should be controlling
        Instance.engineSource.volume = GameManager.Instance.settings.AmbientVolume;

        return Instance.engineSource;
    }

    public static AudioSource AttachSound(
            Transform sourceTransform,
            string soundName,
            AudioType audioType = AudioType.SoundEffect)
    {
        return Instance.AttachSound(sourceTransform, Instance.GetClip(soundName), audioType);
    }

    public static AudioSource AttachSound(
        Transform sourceTransform,
        SoundCollection collection,
        AudioType audioType = AudioType.SoundEffect)
    {
        return Instance.AttachSound(sourceTransform, Instance.GetRandomClip(collection), audioType);
    }

    /// <summary>
    /// This method is a bit ad-hoc; it's used when we
    /// have a sound effect that should be attached to
    /// an object and follow it around, rather than being
    /// played at a particular coordinate or panned.
    /// 
    /// We currently use it for positional sounds like
    /// the engine watch, which follows the camera 
    /// and pans its stereo image around.
    /// </summary>
    private AudioSource AttachSound(
            Transform sourceTransform,
            AudioClip clip,
            AudioType audioType = AudioType.SoundEffect)
    {
        AudioSource source;

        switch (audioType)
        {
            case AudioType.Music:
                source = musicSource;
                break;
            case AudioType.LoopingSoundEffect:
                source = GetLoopingSource(clip.name);
                break;
            default:
                source = currentAudioSource;
                break;
        }
        source.transform.SetParent(sourceTransform);
        source.clip = clip;

        switch (audioType)
        {
            case AudioType.Music:
                source.loop = true;
                source.Play();
                source.volume = GameManager.Instance.settings.BGMVolume;
                break;
            case AudioType.LoopingSoundEffect:
                source.loop = true;
                source.Play();
                source.volume = GameManager.Instance.settings.SFXVolume;
                break;
            case AudioType.Jingle:
            case AudioType.Ambient:
            case AudioType.SoundEffect:
                source.PlayOneShot(clip);
                source.volume = GameManager.Instance.settings.SFXVolume;
                break;
        }

        // Only change source if it's not the music source
        if (audioType != AudioType.Music)
        {
            NextSource();
        }

        return source;
    }
}
