/*
 * Scene controller for the about screen that shows or hides the cheats panel and opens a given URL
 * through the platform.
 */
using UnityEngine;

public class AboutSceneGUIManager : GUIManager
{
    public GameObject cheatsScreen;

    #region Button Handlers

    public void ShowCheats()
    {
        cheatsScreen.SetActive(true);
    }

    public void HideCheats()
    {
        cheatsScreen.SetActive(false);
    }

    public void ClickedLink(string url)
    {
        Application.OpenURL(url);
    }

    #endregion

}
