/*
 * Plays Sound containers by event name. Each PlaySound overload searches a fixed list of Resources
 * folders for the asset, instantiates a prefab holding an AudioSource and gives that source to the
 * container. It then applies the container's settings, starts playback with an optional fade-in,
 * schedules one-shots for destruction and appends the container to sounds. IsSoundPlaying,
 * StopSound and ARChangePitch search that list by eventName and act on the container's latest
 * source. Running fades are kept per source in fades, so a new fade stops the old one. readyToPlay
 * on the asset blocks replays during a cooldown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SoundManager : MonoBehaviour
{
    public static SoundManager instance = null;
    
    /// <summary>
    /// Must carry an AudioSource, since the GetComponent result on each copy is used without a
    /// check.
    /// </summary>
    public GameObject defaultAttenuation;
    /// <summary>
    /// Needs a MeshRenderer; DebugCircles places two copies on each displayed 3D sound.
    /// </summary>
    public GameObject debugArea;

    private GameObject listener;
    
    [SerializeField]private List<Sound> sounds = new List<Sound>();
    /// <summary>
    /// Searched in order, and the first folder holding an asset of the requested name wins.
    /// </summary>
    private List<string> paths = new List<string>();
    private Dictionary<AudioSource, Coroutine> fades = new Dictionary<AudioSource, Coroutine>();

    void Start()
    {
        // Filled in Start, so a PlaySound call that runs before Start, for example from another
        // object's Awake, searches no folders and finds nothing.
        paths.Add("Audio/Containers/Sound/UI/");
        paths.Add("Audio/Containers/Sound/AMB/");
        paths.Add("Audio/Containers/Sound/SFX/");
        paths.Add("Audio/Containers/Sound/SFX/Insects/");
        paths.Add("Audio/Containers/Sound/UI/");
        paths.Add("Audio/Containers/Sound/VO/");
        paths.Add("Audio/Containers/Sound/VO/Flavours/");
    }
    
    private void Awake()
    {
        // A second manager only logs the error; instance keeps pointing at the first, and the
        // second stays in the scene.
        if (instance != null)
        {
            Debug.LogError("More than one AudioManager found in scene!");
        }
        else
        {
            instance = this;
        }
    }
    
    public void AddToSoundList(Sound sound)
    {
        sounds.Add(sound);
    }
    
    public void DeleteSoundList(Sound sound)
    {
        sounds.Remove(sound);
    }

    //General Sound Call
    public void PlaySound(string _name)
    {
        Sound sound = null;
        foreach (string path in paths)
        {
            sound = Resources.Load<Sound>(path + _name);
            if(sound != null)
            {
                break;
            }
        }
        
        if (sound != null)
        {
            // readyToPlay is false while CooldownCountdown runs, and during that time the call
            // only logs the warning below.
            if (sound.readyToPlay)
            {
                if (sound.isSpatial == true)
                {
                    Debug.LogWarning("AUDIO MANAGER: the sound " + sound.name + " is marked as 3D but doesn't have a Transform or Position. This sound will be played as 2D!");
                }

                // The 2D object is parented to the manager, unlike in the 3D overloads, which
                // leave it at the scene root unless makeChild applies.
                GameObject soundGameObject = Instantiate(defaultAttenuation, instance.transform);
                soundGameObject.name = "2D_Sound_" + sound.name + "_" + sound.eventName;

                // The container holds one source, so a looping copy still there is stopped before
                // the new one takes its place.
                if (sound.isLoopable && sound.source != null) StopSound(sound.eventName);
                sound.SetSource(soundGameObject.GetComponent<AudioSource>());
                sound.AssignSourceValues(0);
                // FadeIn takes the volume just assigned as its target, so this call has to follow
                // AssignSourceValues. One-shots are destroyed after the clip's length divided by
                // pitch, plus 10 percent: a 2 s clip at pitch 0.8 plays for 2.5 s and is removed
                // after 2.75 s.
                PlayWithFadeIn(sound.source, sound.FadeInTimeInSeconds);
            
                //only destroy audiosource when sound has been finished
                if (!sound.isLoopable)
                    StartCoroutine(DestroySource(soundGameObject, sound.source.clip != null ? (sound.source.clip.length / sound.source.pitch) * 1.1f : 0));

                if (sound.useRandomStartPoint && sound.source.clip != null)
                {
                    // Play has already run on both paths, since StartCoroutine executes FadeIn up
                    // to its first yield, so this moves the started source to a random point in
                    // the clip.
                    sound.source.time = Random.Range(0, sound.source.clip.length);
                }

                if (sound.cooldown > 0)
                {
                    StartCoroutine(CooldownCountdown(sound));
                }
                
                // The container is added on every play, so the list can hold a one-shot many times.
                // Stop, pitch and playing checks see only its latest source.
                AddToSoundList(sound);
            }
            else
            {
                // Reached when the container is still cooling down, not when it is missing.
                Debug.LogWarning("Sound could not be located");
            }
        }
        else
        {
            Debug.LogWarning("PlaySound() - sound == null");
        }
    }
    
    //Spatial Sound Call with Position
    public void PlaySound(string _name, Vector3 soundPosition)
    {
        Sound sound = null;
        foreach (string path in paths)
        {
            sound = Resources.Load<Sound>(path + _name);
            if (sound != null)
            {
                break;
            }
        }

        // Unlike the 2D overload, this also requires the asset's eventName to equal the name used
        // to load it; otherwise the warning below is logged.
        if (sound != null && sound.eventName == _name)
        {
            if (sound.readyToPlay)
            {
                if (sound.isSpatial == false)
                {
                    Debug.LogWarning("AUDIO MANAGER: the sound " + sound.name + " is marked as 2D but is given a Position. This sound will be played as 3D!");
                }

                GameObject soundGameObject = null;
                if (sound.useCustomPrefabAttenuation == true)
                {
                    // A custom prefab must also carry an AudioSource for the GetComponent call
                    // below.
                    soundGameObject = Instantiate(sound.customAttenuation);
                }
                else
                {
                    soundGameObject = Instantiate(defaultAttenuation);
                }

                soundGameObject.name = "3D_Sound_" + sound.name + "_" + sound.eventName;

                if (sound.isLoopable && sound.source != null) StopSound(sound.eventName);
                sound.SetSource(soundGameObject.GetComponent<AudioSource>());
                soundGameObject.transform.position = soundPosition;
                sound.AssignSourceValues(1);
                // Here the one-shot destroy delay adds 20 percent to the clip's playing time
                // instead of 10.
                PlayWithFadeIn(sound.source, sound.FadeInTimeInSeconds);

                //only destroy audiosource when sound has been finished
                if (!sound.isLoopable)
                    StartCoroutine(DestroySource(soundGameObject, sound.source.clip != null ? (sound.source.clip.length / sound.source.pitch) * 1.2f : 0));

                if (sound.useRandomStartPoint == true && sound.source.clip != null)
                {
                    sound.source.time = Random.Range(0, sound.source.clip.length);
                }

                if (sound.showSoundRange)
                {
                    DebugCircles(sound);
                }

                if (sound.cooldown > 0)
                {
                    StartCoroutine(CooldownCountdown(sound));
                }
                
                AddToSoundList(sound);
            }
        }
        else
        {
            Debug.LogWarning("Sound could not be located");
        }
    }
    
    //Spatial Sound Call with Transform
    public void PlaySound(string _name, Transform parent)
    {
        Sound sound = null;
        foreach (string path in paths)
        {
            sound = Resources.Load<Sound>(path + _name);
            if (sound != null)
            {
                break;
            }
        }

        // This overload has no else branch, so a missing or differently named container returns
        // without any warning.
        if (sound != null && sound.eventName == _name)
        {
            if (sound.readyToPlay)
            {
                if (sound.isSpatial == false)
                {
                    Debug.LogWarning("AUDIO MANAGER: The sound " + sound.name + " is marked as 2D but is given a Transform. This sound will be played as 3D!");
                }

                GameObject soundGameObject = null;
                if (sound.useCustomPrefabAttenuation == true)
                {
                    soundGameObject = Instantiate(sound.customAttenuation);
                }
                else
                {
                    soundGameObject = Instantiate(defaultAttenuation);
                }

                soundGameObject.name = "3D_Sound_" + sound.name + "_" + sound.eventName;

                if (sound.isLoopable && sound.source != null) StopSound(sound.eventName);
                sound.SetSource(soundGameObject.GetComponent<AudioSource>());

                // With worldPositionStays false, the prefab's local position is kept relative to
                // parent, and the sound moves with it. Otherwise the sound copies the parent's
                // position once and stays there.
                if (sound.makeChild)
                {
                    soundGameObject.transform.SetParent(parent, false);
                }
                else if (!sound.makeChild)
                {
                    soundGameObject.transform.position = parent.position;
                }

                sound.AssignSourceValues(1);
                PlayWithFadeIn(sound.source, sound.FadeInTimeInSeconds);

                //only destroy audiosource when sound has been finished
                if (!sound.isLoopable)
                    StartCoroutine(DestroySource(soundGameObject, sound.source.clip != null ? (sound.source.clip.length / sound.source.pitch ) * 1.2f : 0));

                if (sound.useRandomStartPoint == true && sound.source.clip != null)
                {
                    sound.source.time = Random.Range(0, sound.source.clip.length);
                }

                if (sound.showSoundRange)
                {
                    DebugCircles(sound);
                }

                if (sound.cooldown > 0)
                {
                    StartCoroutine(CooldownCountdown(sound));
                }
                
                AddToSoundList(sound);
            }
        }
    }

    private void DebugCircles(Sound sound)
    {
        // Each area mesh is scaled to twice an attenuation distance, so a mesh one unit across
        // reaches that distance on every side. The outer mesh is half as opaque as the inner one,
        // and both scale with the source volume.
        GameObject minAreaDebug = Instantiate(debugArea, sound.source.transform);
        minAreaDebug.GetComponent<MeshRenderer>().material.color = new Color(sound.color.r, sound.color.g, sound.color.b, 0.2f * sound.source.volume);
        minAreaDebug.transform.localScale = new Vector3(sound.minAttenuation * 2, sound.minAttenuation * 2, sound.minAttenuation * 2);

        GameObject maxAreaDebug = Instantiate(debugArea, sound.source.transform);
        maxAreaDebug.GetComponent<MeshRenderer>().material.color = new Color(sound.color.r, sound.color.g, sound.color.b, 0.1f * sound.source.volume);
        maxAreaDebug.transform.localScale = new Vector3(sound.maxAttenuation * 2, sound.maxAttenuation * 2, sound.maxAttenuation * 2);
    }

    /// <summary>
    /// This can be used to prevent a sound from being spammed, by allowing it to play only once over a duration
    /// </summary>
    /// <param name="sound"></param>
    /// <returns></returns>
    private IEnumerator CooldownCountdown(Sound sound)
    {
        sound.readyToPlay = false;

        // WaitForSeconds uses scaled time, so a timeScale of 0 holds the cooldown until time runs
        // again.
        yield return new WaitForSeconds(sound.cooldown);
        sound.readyToPlay = true;
    }
    
    private IEnumerator DestroySource(GameObject _gameObject, float waitTime)
    {
        // The object may already be gone, for example destroyed with its parent or by StopSound's
        // own timer, and a destroyed object compares equal to null here.
        yield return new WaitForSeconds(waitTime);

        if (_gameObject != null)
        {
            Destroy(_gameObject);
        }
    }
    
    /// <summary>
    /// Tests only that the latest source object still exists, not that it is playing, so a
    /// faded-out source that is not yet destroyed still counts.
    /// </summary>
    public bool IsSoundPlaying(string _name)  //searches the sound in the list of Audios per scene, if it exists if real is playing
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            //makes sure the audioObject in that list is not null
            if (sounds[i].eventName == _name && sounds[i].source != null)
            {
                return true;
            }
        }

        return false;
    }
    
    public void StopSound(string _name)
    {
        // Acts on the first matching entry only; all entries of one container share its source
        // field, so this stops the latest source. Non-looping containers stay in the list after
        // stopping.
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].eventName == _name)
            {
                StopWithFadeOut(sounds[i].source, sounds[i].FadeOutTimeInSeconds);

                if (sounds[i].source != null && sounds[i].isLoopable)
                {
                    // The object is destroyed after twice the fade time, so with a 0.1 s fade-out
                    // it is removed after 0.2 s, by which point the fade has about run its course.
                    StartCoroutine(DestroySource(sounds[i].source.gameObject, sounds[i].FadeOutTimeInSeconds * 2));
                    // List.Remove drops only the first occurrence of this container.
                    DeleteSoundList(sounds[i]);
                }
                
                return;
            }
        }
    }
    
    private void PlayWithFadeIn(AudioSource _source, float _fadeTime)
    {
        // Stopping the earlier fade first keeps two coroutines from moving the same volume.
        if (fades.ContainsKey(_source)) StopCoroutine(fades[_source]);

        if (_fadeTime > 0)
            fades[_source] = StartCoroutine(FadeIn(_source, _fadeTime));
        else
            _source.Play();
    }
    
    private IEnumerator FadeIn(AudioSource audioSource, float FadeTime)
    {
        // The target is the volume already on the source. Each frame adds target × deltaTime /
        // FadeTime, so 0.5 over 2 s at 60 frames per second grows by about 0.0042 a frame and
        // takes about 120 frames. A target of 0 skips the loop.
        float startVolume = audioSource.volume;
        audioSource.volume = 0;
        
        audioSource.Play();

        // Uses scaled deltaTime, so the fade stalls while timeScale is 0.
        while(audioSource != null && audioSource.volume < startVolume)
        {
            audioSource.volume += startVolume * Time.deltaTime / FadeTime;

            yield return null;
        }
        // A fade that ends by itself is the one the dictionary holds for this source.
        fades.Remove(audioSource);
    }
    
    private void StopWithFadeOut(AudioSource _source, float _fadeTime)
    {
        if (_source != null)
        {
            if (fades.ContainsKey(_source)) StopCoroutine(fades[_source]);

            if (_fadeTime > 0)
            {
                fades[_source] = StartCoroutine(FadeOut(_source, _fadeTime));
            }
            else
            {
                _source.Stop();
            }
        }
    }
    
    private IEnumerator FadeOut(AudioSource audioSource, float FadeTime)
    {
        if (audioSource != null)
        {
            // Steps down by a fixed share of the starting volume, so the fade takes about FadeTime
            // at any volume; a starting volume of 0 goes straight to Stop.
            float startVolume = audioSource.volume;

            while (audioSource != null && audioSource.volume > 0)
            {
                audioSource.volume -= startVolume * Time.deltaTime / FadeTime;

                yield return null;
            }
            fades.Remove(audioSource);

            if (audioSource != null)
            {
                audioSource.Stop();
            }
        }
    }
    
    //AR related function to change the pitch of a specific sound
    public void ARChangePitch(string _name, float slowdownFactor)
    {
        for (int i = 0; i < sounds.Count; i++)
        {
            if (sounds[i].eventName == _name && sounds[i].source != null)
            {
                // The pitch becomes the base pitch times the factor, without the random offset:
                // pitch 1 with factor 0.5 gives 0.5. The one-shot destroy delay was computed from
                // the earlier pitch and is not updated here.
                sounds[i].source.pitch = (sounds[i].pitch * slowdownFactor);
                // Any factor above 0 restores the container's base volume without the random
                // reduction; a factor of 0 or below mutes it.
                sounds[i].source.volume = (sounds[i].volume * (slowdownFactor > 0 ? 1 : 0));
            }
        }
    }
}
