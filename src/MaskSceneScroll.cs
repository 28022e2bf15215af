/*
 * Subclasses ScrollSnap for the mask picker. While the user is not holding it, it snaps each
 * frame. When it lands on an item, it records that index in selectedMask and either shows the
 * item's locked popup or asks MaskScript to switch to the mask with the same index. Item order
 * must therefore match MaskScript's model and texture order.
 */
using UnityEngine;

public class MaskSceneScroll : ScrollSnap
{
    public GameObject target;
    public MaskButton maskBtn;
    public int selectedMask;

    [SerializeField]
    MaskScript maskScript;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        base.Update();

        if(!Holding())
        {
            Snap();
        }
    }


    protected override void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
        selectedMask = itemIndex;
        target = items[itemIndex].gameObject;

        maskBtn = items[itemIndex].GetComponent<MaskButton>();
        // A locked item hides every popup first, so only this item's popup stays visible.
        if(maskBtn.locked){
            hideAllPopups();
            maskBtn.ShowPopup();
        }else{
            maskScript.ChangeMask(itemIndex);
        }
    }

    public void hideAllPopups(){
        foreach(GameObject go in items){
            go.GetComponent<MaskButton>().HidePopup();
        }
    }

    /// <summary>
    /// Passing a neighbour hides its popup if that neighbour is locked.
    /// </summary>
    protected override void TransitNeighbours(int itemIndex, float dist, int scrollDirection)
    {
        if(items[itemIndex].GetComponent<MaskButton>().locked){
            items[itemIndex].GetComponent<MaskButton>().HidePopup();
        }
    }

    /// <summary>
    /// Scrolls to the item with the given name by targeting its negated position. If several items
    /// share the name, the last one wins.
    /// </summary>
    public void ChangeTarget(string name)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name == name)
            {
                customTargetOffset = -positions[i];
                this.interpolating = true;
            }
        }
    }
}
