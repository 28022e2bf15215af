/*
 * Marks a spawned insect card as unlocked by matching its id against the card database once, at
 * Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CardStatus : GUIManager
{
    public string name;
    public string id;
    public bool unlocked;
    public GameObject lockImage;

    private Insect insect; // A reference to the db

    public void Start()
    {
        insect = gameManager.db.cards.Find(item => item.id == id);

        // Locked entries change nothing, so the inspector values stay.
        if (insect.unlocked) // Update locked status
        {
            unlocked = insect.unlocked;
            lockImage.SetActive(!insect.unlocked);
        }
    }
}
