/*
 * Main menu carousel that snaps to one item at a time, shrinking and lowering the others, and
 * rewrites the sign texts for whichever item becomes the target. Start puts the items in the same
 * resting pose that TransitNeighbours later moves them toward, so nothing jumps when scrolling
 * begins.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainSceneScroll : ScrollSnap
{
    [Header("Signs")]
    public Text smallSignText;
    public Text bigSignText;
    public GameObject signs;
    public GameObject beeCountWidget;

    protected override void Start()
    {
        base.Start();

        for (int i = 0; i < contentContainer.childCount; i++)
        {
            RectTransform child = contentContainer.GetChild(i).GetComponent<RectTransform>();

            // First child stays front and center, other children are placed down and smaller by default
            if (i == snapPosition)
            {
                child.localPosition = new Vector3(child.localPosition.x, 0, child.localPosition.z);
            }
            else
            {
                child.localPosition = new Vector3(child.localPosition.x, -10, child.localPosition.z);
                child.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
        }

        // Shrink container horizontally to prevent button-clicking before anim-finish
        contentContainer.sizeDelta = new Vector2(contentContainer.sizeDelta[0] - 800.0f, contentContainer.sizeDelta[1]);
    }

    protected override void Update()
    {
        base.Update();

        // Apply the theatrics for the items
        if (!Holding())
        {
            Snap();
        }
    }

    protected override void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
        string itemName = items[itemIndex].name.ToLower();

        // The item is recognised by a substring of its GameObject name. Names matching none of the
        // three leave the signs unchanged.
        if(itemName.Contains("verzameling"))
        {
            beeCountWidget.SetActive(false);
            bigSignText.text = "Insectenverzameling";
            // The same saved/total count the insect lab shows, e.g. "Gespaard: 12/40".
            smallSignText.text = "Gespaard: " + gameManager.insectCountTotal + "/" + gameManager.db.cards.Count;
        } else if(itemName.Contains("safari"))
        {
            beeCountWidget.SetActive(false);
            bigSignText.text = "Insectensafari";
            smallSignText.text = gameManager.expeditionsInProgress + "/" + gameManager.db.expeditions.Count;
        } else if(itemName.Contains("bijentelling"))
        {
            bigSignText.text = "Bijen tellen";
            smallSignText.text = "";
            // Only the bee-count item shows the widget; the other two hide it.
            beeCountWidget.SetActive(true);
        }
    }

    protected override void TransitNeighbours(int itemIndex, float dist, int scrollDirection)
    {
        // Set the scale of the children
        float scale = Map(dist, 50, 500, 1, 0.8f);

        // Set the y-position of the children
        float y = Map(dist, 50, 500, 0, -10);

        // Map is given dist with bounds 50 and 500 and the ends 1 to 0.8 for scale and 0 to -10
        // for y, the same resting values Start applies.
        var itemRect = items[itemIndex].GetComponent<RectTransform>();
        itemRect.localScale = new Vector3(scale, scale, scale);
        itemRect.localPosition = new Vector3(itemRect.localPosition.x, y, itemRect.localPosition.z);
    }

    protected override void Snap()
    {
        base.Snap();
    }
}
