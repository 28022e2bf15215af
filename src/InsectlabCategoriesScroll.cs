using UnityEngine;

/// <summary>
/// Category bar kept in step with the card scroll, assuming four cards per category.
/// </summary>
public class InsectlabCategoriesScroll : ScrollSnap
{
    private int previousCard;

    public InsectlabSceneScroll CardScroll;

    protected override void Start()
    {
        base.Start();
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

    public void ScrollToCategory(int catIndex)
    {
        interpolating = true;
        // Negated because the content moves opposite to the item position to bring it to the
        // centre.
        customTargetOffset = -positions[catIndex];

        // Records the first card of the category, so the next TransitTarget does not scroll the
        // cards back.
        previousCard = catIndex*4;
    }

    protected override void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
        // Only do something when the current target is changed and when the scroll is interpolated
        if(!interpolating && previousCard != itemIndex*4)
        {
            CardScroll.ScrollToCard(itemIndex*4);
            previousCard = itemIndex*4;
        }
    }

    public void PlayCategorySelectSound()
    {
        SoundManager.instance.PlaySound("TopBarTick");
    }
}
