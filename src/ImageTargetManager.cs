using UnityEngine;
using UnityEngine.SceneManagement;

using Vuforia;

public class ImageTargetManager : MonoBehaviour
{
    /// <summary>
    /// Declared but never filled in this class.
    /// </summary>
    private ImageTargetBehaviour[] imageTargets; // All available targets

    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }
}
