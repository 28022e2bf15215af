/*
 * Holds the UI references for one insect row in a count's detail log and forwards its delete
 * request to the scene manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class SpecificBeeCountLogItem : MonoBehaviour
{
    public Text title;
    public Image image;
    public Text count;
    public GameObject divider;
    public string id;

    public void Delete()
    {
        GameObject.Find("BeeCountCanvas").GetComponent<BeeCountSceneGUIManager>().ShowSpecificDeletePopup(id);
    }
}
