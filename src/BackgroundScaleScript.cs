using UnityEngine;
using UnityEngine.UI;

public class BackgroundScaleScript : MonoBehaviour
{

    void Awake()
    {
        // Does nothing without an AspectRatioFitter. A diagonal over 7 inches gives 0.5, anything
        // else 1.
        AspectRatioFitter fitter = gameObject.GetComponent<AspectRatioFitter>();
        if (fitter != null)
        {
            // Larger than 7inch is considered to be a tablet
            if (Utils.DeviceDiagonalSizeInInches() > 7) {
                fitter.aspectRatio = 0.5f;
            } else {
                fitter.aspectRatio = 1;
            }
        }
    }
}
