/*
 * Card carousel for the insect lab. It tilts cards and sets their depth by their distance from the
 * snap point, and keeps a separate category bar in step. Cards are grouped four per category, so
 * the two scrolls convert indexes by dividing or multiplying by 4. The interpolating flag, set by
 * each ScrollTo call, stops the driven scroll from echoing the change back.
 */
using UnityEngine;
using UnityEngine.UI;

public class InsectlabSceneScroll : ScrollSnap
{
    [SerializeField]
    private float zForeground = -200;
    [SerializeField]
    private float zBackground;

    [SerializeField]
    private InsectlabCategoriesScroll categoryScroll;
    [SerializeField]
    private ScrollRect scrollRect;

    [SerializeField]
    private float snappingThresholdSpeed = 400;

    private int previousCategory;
    private bool snap = true;

    protected override void Start()
    {
        base.Start();
    }

    protected override void Update()
    {
        // Snapping waits until the fling slows below the threshold, 400 by default, so a fast
        // swipe can travel across several cards.
        snap = Mathf.Abs(scrollRect.velocity.x) < snappingThresholdSpeed;
        base.Update();

        // Apply the theatrics for the items
        if (!Holding() && snap)
        {
            Snap();
        }
    }

    protected override void TransitNeighbours(int itemIndex, float dist, int scrollDirection)
    {
        // Set the rotation
        float rot = 0;
        if (itemIndex == activeIndex)
        {
            if (scrollDirection > 0)
            {
                rot = Map(dist, 50, 500, 0, -20);
            }
            else
            {
                rot = Map(dist, 50, 500, 0, 20);
            }
        }
        else
        {
            // Both direction tests reduce to the item's side of activeIndex: cards after it get
            // the -20 end and cards before it the +20 end.
            if ((scrollDirection > 0 && itemIndex > activeIndex) || (scrollDirection < 0 && itemIndex > activeIndex))
            {
                rot = Map(dist, 50, 500, 0, -20);
            }
            else if ((scrollDirection > 0 && itemIndex < activeIndex) || (scrollDirection < 0 && itemIndex < activeIndex))
            {
                rot = Map(dist, 50, 500, 0, 20);
            }
        }
        items[itemIndex].transform.localEulerAngles = new Vector3(0, rot, 0);

        // Set the z
        float z = Map(dist, 50, 500, zForeground, zBackground);
        items[itemIndex].transform.localPosition = new Vector3(items[itemIndex].transform.localPosition.x, items[itemIndex].transform.localPosition.y, z);
    }

    protected override void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
        // Only do something when the current target is changed and when the scroll is interpolated
        if (!interpolating && previousCategory != itemIndex / 4)
        {
            // Four cards per category, so card 9 belongs to category 2.
            categoryScroll.ScrollToCategory(itemIndex / 4);
            previousCategory = itemIndex / 4;
        }
    }

    public void ScrollToCard(int cardIndex)
    {
        // A request from the category bar is ignored while the cards are still moving fast.
        if (snap)
        {
            interpolating = true;
            customTargetOffset = -positions[cardIndex];
        }
    }
}
