/*
 * Button for one photo mask. An unlocked mask switches the scroll's target by this object's name,
 * while a locked one toggles a popup instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class MaskButton : MonoBehaviour
{
    public bool locked;

    [SerializeField]
    private GameObject lockImage;
    [SerializeField]
    private GameObject popup;
    [SerializeField]
    private MaskSceneScroll maskScroll;

    public void Unlock()
    {
        locked = false;
        lockImage.SetActive(false);
    }

    public void BtnPressed()
    {
        if (locked)
        {
            // Pressing a locked button again closes its popup; the locked sound plays only on
            // opening.
            if (popup.activeSelf)
            {
                HidePopup();
            } else
            {
                ShowPopup();
                SoundManager.instance.PlaySound("LockedButton");
            }
        } else
        {
            maskScroll.ChangeTarget(gameObject.name);
            SoundManager.instance.PlaySound("PhotoFilterButton");
        }
    }

    public void ShowPopup()
    {
        // Other popups are hidden through the scroll before this one opens.
        maskScroll.hideAllPopups();
        popup.SetActive(true);
    }

    public void HidePopup()
    {
        popup.SetActive(false);
    }
}
