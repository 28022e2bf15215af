using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays Music containers by asset name. Each track gets its own child object holding its sources,
/// and the object is destroyed when the track stops.
/// </summary>
public class MusicManager : MonoBehaviour
{
    public static MusicManager instance = null;
    
    public Music[] musics;

    private Dictionary<Music, IEnumerator> playDelayed = new Dictionary<Music, IEnumerator>();
    private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();
    private List<Music> musicsList = new List<Music>();
    
    private void Awake()
    {
        if (instance != null)
        {
            Debug.LogError("More than one MusicManager found in scene!");
        }
        else
        {
            instance = this;
        }
    }
    
    /// <summary>
    /// Loads the container from Resources/Audio/Containers/Music by asset name, then plays the
    /// intro if there is one, followed by the main clip.
    /// </summary>
    public void PlayMusic(string _name)
    {
        Music music = null;
        music = Resources.Load<Music>("Audio/Containers/Music/" + _name);

        if (music != null)
        {
            // These checks look at the sources of an earlier play of this container, before new
            // sources replace them.
            if (music.mainSource != null && music.mainSource.isPlaying == true)
            {
                Debug.LogWarning("MUSIC MANAGER: Music " + music.eventName + " already playing!");
                if (fades.ContainsKey(music.mainSource)) StopCoroutine(fades[music.mainSource]);
                music.allowedToFade = false;
                fades[music.mainSource] = StartCoroutine(FadeIn(music.mainSource, music.fadeInTime, 0, music.volume));
                return;
            }

            if (music.intro != null && music.introSource != null && music.introSource.isPlaying == true)
            {
                Debug.LogWarning("MUSIC MANAGER: Intro of Music " + music.eventName + " already playing!");
                return;
            }

            // The stop paths find this object again through transform.Find with the same "Music_"
            // + name + "_" + eventName string, so both must be built identically.
            GameObject musicSource = new GameObject("Music_" + music.name + "_" + music.eventName);
            musicSource.transform.SetParent(transform);
            music.SetSources(musicSource);
        
            if (music.intro != null)
            {
                PlayWithFadeIn(music.introSource, music, music.volume);
                // The main clip starts after the intro's length in real time, so timeScale does
                // not delay it. playDelayed keeps each track's schedule for StopMusic to cancel.
                playDelayed[music] = PlayDelayedAfterClip(music.intro, music.mainSource, music);
                StartCoroutine(playDelayed[music]);
            }
            else
            {
                PlayWithFadeIn(music.mainSource, music, music.volume);
            }
            
            // StopMusic can only find tracks through this list, and it matches them by event name
            // rather than by asset name.
            musicsList.Add(music);
        }
        else
        {
            Debug.LogWarning("Music not found");
        }
    }
    
    private void PlayWithFadeIn(AudioSource _source, Music music, float volFromMusic)
    {
        if (fades.ContainsKey(_source)) StopCoroutine(fades[_source]);

        // A zero fade time plays at once, which keeps FadeIn from dividing by zero.
        if (music.fadeInTime > 0)
            fades[_source] = StartCoroutine(FadeIn(_source, music.fadeInTime, 0, volFromMusic));
        else
            _source.Play();
    }
    
    /// <summary>
    /// Raises volume linearly from startVolume to goalVolume. For example, a goal of 0.5 over 2 s
    /// adds 0.25 per second. The loop ends early if the source is destroyed.
    /// </summary>
    private IEnumerator FadeIn(AudioSource audioSource, float FadeTime, float startVolume, float goalVolume)
    {
        audioSource.volume = startVolume;
        
        if (!audioSource.isPlaying)
        {
            audioSource.Play();
        }

        while(audioSource != null && audioSource.volume < goalVolume)
        {
            audioSource.volume += goalVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        // A fade that ends by itself is the one the dictionary holds for this source.
        fades.Remove(audioSource);
    }
    
    private void StopWithFadeOut(AudioSource _source, Music music)
    {
        if (_source != null && _source.isPlaying && _source.clip != null)
        {
            if (fades.ContainsKey(_source)) StopCoroutine(fades[_source]);

            if (music.fadeOutTime > 0)
            {
                fades[_source] = StartCoroutine(FadeOut(_source, music));
            }
            else
            {
                _source.Stop();
                musicsList.Remove(music);
                // With no fade, the track is removed at once, and its object is destroyed once the
                // outro on it, if any, has played.
                Destroy(transform.Find("Music_" + music.name + "_" + music.eventName).gameObject, music.outro != null ? music.outro.length : 0);
            }
        }
    }
    
    /// <summary>
    /// Lowers volume to zero over fadeOutTime, then stops the source, drops the track from the list
    /// and destroys its object once the outro on it, if any, has played. If allowedToFade becomes
    /// false mid-fade, the loop exits on the next frame and skips all of that cleanup.
    /// </summary>
    private IEnumerator FadeOut(AudioSource audioSource, Music music)
    {
        if (audioSource != null)
        {
            float startVolume = audioSource.volume;
            music.allowedToFade = true;

            while (audioSource != null && audioSource.volume > 0)
            {
                if (music.allowedToFade == true)
                {
                    audioSource.volume -= startVolume * Time.deltaTime / music.fadeOutTime;
                
                    yield return null;
                }
                else
                {
                    music.allowedToFade = true;
                    yield break;
                }
            }

            music.allowedToFade = true;
            fades.Remove(audioSource);

            if (audioSource != null)
            {
                audioSource.Stop();
            }
            
            musicsList.Remove(music);
            
            if (transform.Find("Music_" + music.name + "_" + music.eventName) != null)
            {
                Destroy(transform.Find("Music_" + music.name + "_" + music.eventName).gameObject, music.outro != null ? music.outro.length : 0);
            }
        }
    }
    
    private IEnumerator PlayDelayedAfterClip(AudioClip _clip, AudioSource audioSource, Music music)
    {
        yield return new WaitForSecondsRealtime(_clip.length);

        audioSource.volume = music.volume;

        PlayWithFadeIn(audioSource, music, music.volume);
    }

    /// <summary>
    /// Acts only on the first listed track whose event name matches. The intro and main are faded
    /// out, then the outro, if any, fades in.
    /// </summary>
    public void StopMusic(string _name)
    {
        for (int i = 0; i < musicsList.Count; i++)
        {
            if (musicsList[i].eventName == _name)
            {
                // Kept, since a stop without fade removes the track from the list.
                Music music = musicsList[i];

                // Cancels this track's pending main-clip start so it cannot begin after the stop.
                if (playDelayed.ContainsKey(music))
                {
                    StopCoroutine(playDelayed[music]);
                }

                music.allowedToFade = true;
                
                if (music.intro != null)
                {
                    StopWithFadeOut(music.introSource, music);
                }

                StopWithFadeOut(music.mainSource, music);

                if (music.outro != null)
                {
                    PlayWithFadeIn(music.outroSource, music, music.volume);
                }
                
                return;
            }
        }
    }
}
