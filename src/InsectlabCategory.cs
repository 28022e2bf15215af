/*
 * Labels a category header with its name in upper case and the collected and total insect counts
 * for that category, refreshed every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class InsectlabCategory : GUIManager
{
    public string category;
    public Text categoryTitle;

    private void Start()
    {
        if(categoryTitle == null)
        {
            // Falls back to the first child's Text when none is assigned.
            categoryTitle = transform.GetChild(0).GetComponent<Text>();
        }
    }

    void Update()
    {
        if (categoryTitle != null && category.Length > 0)
        {
            categoryTitle.text = category.ToUpper() + "   " + gameManager.insectCountByCategory[category] + "/" + gameManager.insectsByCategory[category].Count;
        }
    }
}
