/*
 * Keeps one reverb send of an AudioMixer active at a time by writing 0 to its exposed parameter
 * and -80 to the others. At Start the singleton parents itself to the main camera, or to the
 * AudioListener if there is none. It then sets every listed zone to -80 and selects the starting
 * zone through ChangeReverbZone, which records the current zone in selectedZone.
 */
using System;
using UnityEngine;
using UnityEngine.Audio;

public class ReverbManager : MonoBehaviour
{
    public static ReverbManager instance = null;

    public AudioMixer masterMixer;

    [Serializable]
    public class ReverbZone
    {
        public string name;
        public string exposedParameterName;
        public BoxCollider[] entryPortals;
        
        [HideInInspector] public float sendValue = -80f;
    }

    [SerializeField] public ReverbZone[] reverbZones;
    public ReverbZone startingReverbZone;
    
    private ReverbZone selectedZone;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Debug.LogError("More than one ReverbManager found in scene!");
            // A second instance removes its whole GameObject, so any components sharing that
            // object go with it.
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if(GameObject.FindGameObjectWithTag("MainCamera") != null)
        {
            transform.SetParent(GameObject.FindGameObjectWithTag("MainCamera").transform, false);
        }
        else
        {
            Debug.LogWarning("REVERBMANAGER: No GameObject Found with Tag MainCamera to attach the Reverb Manager script to, attaching to AudioListener");
            transform.SetParent(FindObjectOfType<AudioListener>().transform, false);
        }
        
        for (int i = 0; i < reverbZones.Length; i++)
        {
            masterMixer.SetFloat(reverbZones[i].exposedParameterName, -80);
        }

        ChangeReverbZone(startingReverbZone);
    }
    
    private void ChangeReverbZone(ReverbZone _reverbZone)
    {
        // The new zone is raised before the old one is lowered, so passing the zone already
        // selected leaves its parameter at -80.
        masterMixer.SetFloat(_reverbZone.exposedParameterName, 0f);
        
        if (selectedZone != null)
        {
            masterMixer.SetFloat(selectedZone.exposedParameterName, -80);
        }
        
        selectedZone = _reverbZone;
    }
    
    private void OnTriggerEnter(Collider other)
    {
    }
}
