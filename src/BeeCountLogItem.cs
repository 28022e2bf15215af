/*
 * A row in the bee count log list that passes its id to the scene's GUI manager, either to delete
 * the entry or to show it in detail.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeeCountLogItem : MonoBehaviour
{
    public Text title;
    public Text imageNumber;
    public Text timestamp;
    public GameObject divider;

    public string id;

    public void Delete()
    {
        // The canvas is looked up by name on every click.
        GameObject.Find("BeeCountCanvas").GetComponent<BeeCountSceneGUIManager>().ShowDeletePopup(this.id);
        SoundManager.instance.PlaySound("DeleteInsectButton");
    }

    public void ShowSpecificBeeCountingLog()
    {
        GameObject.Find("BeeCountCanvas").GetComponent<BeeCountSceneGUIManager>().ShowSpecificBeeCountLog(this.id);
    }
}
