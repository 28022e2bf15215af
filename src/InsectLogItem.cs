/*
 * Log row that holds one insect's widgets and id. Delete finds the manager on the object named
 * ExpeditionsSceneCanvas and asks it to confirm removing this id.
 */
using UnityEngine;
using UnityEngine.UI;

public class InsectLogItem : MonoBehaviour {
    public Text insectName;
    public Image insectImage;
    public Text insectCount;
    public Text insectSeen;
    public GameObject divider;
    public string id;

    public void Delete() {
        GameObject.Find("ExpeditionsSceneCanvas").GetComponent<ExpeditionsSceneGUIManager>().ShowDeletePopup(id);
        SoundManager.instance.PlaySound("DeleteInsectButton");
    }
}
