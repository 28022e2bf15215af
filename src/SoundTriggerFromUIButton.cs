/*
 * Forwards a container name, for example from a UI button event, to the SoundManager or
 * MusicManager singleton, so the matching manager must already have set its instance.
 */
using UnityEngine;

public class SoundTriggerFromUIButton : MonoBehaviour
{
    public void PlaySound(string containerName)
    {
        SoundManager.instance.PlaySound(containerName);
    }

    public void StopSound(string containerName)
    {
        SoundManager.instance.StopSound(containerName);
    }
    
    public void PlayMusic(string containerName)
    {
        MusicManager.instance.PlayMusic(containerName);
    }

    public void StopMusic(string containerName)
    {
        MusicManager.instance.StopMusic(containerName);
    }
}
