/*
 * Asset describing one sound event: a pool of clips, base volume and pitch with random ranges,
 * fades, cooldown and spatial settings. SoundManager loads it by name and hands it an AudioSource
 * through SetSource. AssignSourceValues then copies the settings onto that source and draws fresh
 * random values on each call. The source and readyToPlay fields hold play-time state on the shared
 * asset.
 */
using UnityEngine;
using UnityEngine.Audio;

[CreateAssetMenu(fileName = "New Sound Container", menuName = "Audio/Sound Container")]
public class Sound : ScriptableObject
{
    [Header("Sound Settings")]
    public string eventName;
    public AudioClip[] clips;
    public AudioMixerGroup mixerGroup;
    
    public bool isLoopable = false;
    public bool useRandomStartPoint;
    
    [Range(0, 1)] public float volume = 0.5f;
    [Range(0, 1)] public float randomVolume  = 0;

    public float pitch = 1f;
    [Range(0, 1)] public float randomPitch = 0;
    
    [Range(0, 10)] public float FadeInTimeInSeconds;
    [Range(0, 10)] public float FadeOutTimeInSeconds = 0.1f;
    
    public float cooldown;

    /// <summary>
    /// Holds only the most recent source, because each play replaces it.
    /// </summary>
    [HideInInspector] public AudioSource source;
    [HideInInspector] public bool readyToPlay = true;
    
    [Header("Spatialization")]
    public bool isSpatial = false;
    public bool makeChild;
    public bool useReverbRooms;
    [Range(0, 360)] public float spread;
    
    public bool useCustomPrefabAttenuation = false;
    public GameObject customAttenuation;
    
    public float minAttenuation = 1f;
    public float maxAttenuation = 30f;

    [Header("Debugging")]
    public bool showSoundRange = false;
    public Color color = Color.red;
    
    public void SetSource (AudioSource _source)
    {
        source = _source;
    }

    public void AssignSourceValues(float _spatialBlend)
    {
        if (clips.Length == 0)
        {
            Debug.LogWarning("Sound clip is missing");
            return;
        }
        
        source.outputAudioMixerGroup = mixerGroup;
        source.clip = clips[Random.Range(0, clips.Length)];
        // The volume can only drop: with volume 0.5 and randomVolume 0.2 the result lies between
        // 0.4 and 0.5.
        source.volume = volume * (1f - Random.Range(0, randomVolume));
        // Pitch varies evenly around the base value: pitch 1 with randomPitch 0.2 gives 0.9 to
        // 1.1.
        source.pitch = pitch * (1f + Random.Range(-randomPitch / 2, randomPitch / 2));
        source.loop = isLoopable;

        source.spatialBlend = _spatialBlend;
        source.spread = spread;

        source.minDistance = minAttenuation;
        source.maxDistance = maxAttenuation;
    }
}
