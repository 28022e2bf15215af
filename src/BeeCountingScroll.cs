/*
 * Snapping carousel of insect types that enlarges the item nearest the snap point and reports it
 * as the current selection. Start sizes the items once, TransitNeighbours rescales them while
 * scrolling, and TransitTarget passes the snapped item's InsectTypeScript to the bee count GUI
 * manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeeCountingScroll : ScrollSnap
{

    public BeeCountSceneGUIManager beeCountCanvas;

    protected override void Start()
    {
        base.Start();
        for(int i = 0; i < contentContainer.childCount; i++){
            RectTransform t = contentContainer.GetChild(i).GetComponent<RectTransform>();
            if(i == snapPosition){
                // Set default one to appear bigger
                t.localPosition = new Vector3(t.localPosition.x, 0, t.localPosition.z);
            }else{
                // Set others to appear smaller
                t.localPosition = new Vector3(t.localPosition.x, -10, t.localPosition.z);
                t.localScale = new Vector3(0.8f, 0.8f, 0.8f);
            }
        }

        // Narrows the content width by 800 units, 400 per side, so a 3000-wide container becomes
        // 2200.
        contentContainer.sizeDelta = new Vector2(contentContainer.sizeDelta[0] - 2 * 400f, contentContainer.sizeDelta[1]);
    }

    protected override void Update()
    {
        base.Update();
        if (!Holding())
        {
            // Runs on every frame the user is not holding the list, pulling it back to the nearest
            // item.
            Snap();
        }
    }

    protected override void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
        beeCountCanvas.UpdateCurrentlySelectedInsect(contentContainer.GetChild(itemIndex).GetComponent<InsectTypeScript>());
    }

    protected override void TransitNeighbours(int itemIndex, float dist, int scrollDirection)
    {
        // The distance bounds 50 to 500 and the values 1 to 0.8 and 0 to -10 match the selected
        // and unselected states set in Start.
        var scale = Map(dist, 50f, 500f, 1, 0.8f);
        var yPosition = Map(dist, 50f, 500f, 0, -10);
        var t = items[itemIndex].GetComponent<RectTransform>();
        t.localScale = new Vector3(scale, scale, scale);
        t.localPosition = new Vector3(t.localPosition.x, yPosition, t.localPosition.z);
    }

    protected override void Snap()
    {
        base.Snap();
    }
}
