using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The about screen, with its links and the hidden cheats screen.
/// </summary>
public static class AboutScene
{
    public static void Build()
    {
        Transform canvas = Make.Object("AboutCanvas").transform;
        canvas.gameObject.AddComponent<CanvasScaler>();
        AboutSceneGUIManager gui = canvas.gameObject.AddComponent<AboutSceneGUIManager>();
        Make.Button("BackButton", canvas, gui.GoToMainScene).onClick.AddListener(gui.PlaySoundBackPressed);
        Make.Button("Link", canvas, () => gui.ClickedLink("https://groenmarkt.example/insecten"));
        Make.Button("ShowCheatsButton", canvas, gui.ShowCheats);

        gui.cheatsScreen = Make.Inactive("CheatsScreen", canvas);
        Transform cheats = gui.cheatsScreen.transform;
        CheatsGUIManager cheat = gui.cheatsScreen.AddComponent<CheatsGUIManager>();
        Make.Button("UnlockAllCards", cheats, cheat.cheat_UnlockAllCards);
        Make.Button("LockAllCards", cheats, cheat.cheat_LockAllCards);
        Make.Button("UnlockAllMasks", cheats, cheat.cheat_UnlockAllMasks);
        Make.Button("LockAllMasks", cheats, cheat.cheat_LockAllMasks);
        Make.Button("ResetDatabase", cheats, cheat.cheat_ResetDatabase);
        Make.Button("ResetProfile", cheats, cheat.cheat_ResetProfile);
        Make.Button("ResetOnboarding", cheats, cheat.cheat_ResetOnboarding);
        Make.Button("BeeCountBefore", cheats, cheat.cheat_ChangeBeeCountStateToBefore);
        Make.Button("BeeCountDuring", cheats, cheat.cheat_ChangeBeeCountStateToDuring);
        Make.Button("BeeCountAfter", cheats, cheat.cheat_ChangeBeeCountStateToAfter);
        Make.Button("HideCheatsButton", cheats, gui.HideCheats);
    }
}
