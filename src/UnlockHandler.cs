using UnityEngine;
using UnityEngine.UI;

public class UnlockHandler : MonoBehaviour
{
    public Animator animator;
    public Image leftImage;
    public Image rightImage;
    public Text insectName;

    /// <summary>
    /// Both halves show the same card sprite, loaded from Resources/Cards by the file name in
    /// imgPath. Enabling the animator starts the unlock animation.
    /// </summary>
    public void SetInsectAndStart(Insect insect)
    {
        leftImage.sprite = Resources.Load<Sprite>("Cards/" + System.IO.Path.GetFileNameWithoutExtension(insect.imgPath));
        rightImage.sprite = Resources.Load<Sprite>("Cards/" + System.IO.Path.GetFileNameWithoutExtension(insect.imgPath));
        insectName.text = insect.name;
        animator.enabled = true;
    }

}
