/*
 * Asset describing one music track as an optional intro, a main clip and an optional outro,
 * sharing volume, fade times and mixer output. SetSources adds an AudioSource per assigned clip to
 * the given object and stores them on the asset, where MusicManager starts, fades and stops them.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "New Music Container", menuName = "Audio/Music Container")]
public class Music : ScriptableObject
{
    [Header("Music Settings")]
    public string eventName;

    public AudioClip intro;
    public AudioClip main;
    public bool isLoopable;
    public AudioClip outro;
    public AudioMixerGroup mixerGroup;

    [Range(0, 1)] public float volume = 0.5f;

    [Range(0, 10)] public float fadeInTime;
    [Range(0, 10)] public float fadeOutTime;
    
    /// <summary>
    /// A repeated PlayMusic of this track sets this false so that a running FadeOut exits on its
    /// next frame; FadeOut sets it back to true.
    /// </summary>
    public bool allowedToFade;

    [HideInInspector] public AudioSource introSource;
    [HideInInspector] public AudioSource mainSource;
    [HideInInspector] public AudioSource outroSource;

    public void SetSources(GameObject _gameOject)
    {
        // Without an intro clip no source is made, and introSource keeps whatever it held before;
        // the outro below follows the same rule.
        if (intro != null)
        {
            introSource = _gameOject.AddComponent<AudioSource>();
            introSource.clip = intro;
            introSource.volume = volume;
            introSource.outputAudioMixerGroup = mixerGroup;
        }
        
        mainSource = _gameOject.AddComponent<AudioSource>();
        mainSource.clip = main;
        mainSource.volume = volume;
        mainSource.outputAudioMixerGroup = mixerGroup;
        mainSource.loop = isLoopable;
        
        if (outro != null)
        {
            outroSource = _gameOject.AddComponent<AudioSource>();
            outroSource.clip = outro;
            outroSource.volume = volume;
            outroSource.outputAudioMixerGroup = mixerGroup;
        }
    }
}
