/*
 * Horizontal carousel that lays child items out at fixed spacing and eases the content container
 * so the nearest item settles in the viewport. Update measures each item's distance from the
 * current offset, calls the TransitNeighbours and TransitTarget hooks for derived classes, and
 * picks targetOffset; Snap moves the container toward it. Setting customTargetOffset with
 * interpolating steers to a chosen offset instead.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollSnap : GUIManager
{
    protected float[] positions;
    protected GameObject[] items;

    [SerializeField]
    protected float spaceBetween;
    [SerializeField]
    private float itemWidth;
    protected float customTargetOffset;
    protected bool interpolating;
    private float targetOffset;
    private float currentOffset;
    protected float viewportWidth;

    [SerializeField]
    protected RectTransform contentContainer;
    protected bool holding;
    protected int activeIndex;

    [Tooltip("Which element to snap on start.\nStart: '0',\nMiddle: '1',\nEnd: '2'!")]
    [SerializeField]
    public int snapPosition;

    protected virtual void Start()
    {
        viewportWidth = transform.parent.GetComponent<RectTransform>().rect.width;

        if (contentContainer.childCount > 0)
        {
            SetUpContentContainer();
        }
    }

    protected virtual void Update()
    {
        currentOffset = contentContainer.localPosition.x;
        if (contentContainer.childCount > 0)
        {
            for (int i = 0; i < positions.Length; i++)
            {
                // The absolute offset is used because item i is shown by moving the container
                // left, to -positions[i].
                float tempDist = positions[i] - Mathf.Abs(currentOffset);

                float dist = Mathf.Abs(tempDist);
                int scrollDirection = tempDist<0 ? -1 : 1;

                // Items within two slots get the neighbour hook. An item within half a slot
                // becomes activeIndex and the snap target.
                if (dist < (itemWidth + spaceBetween) * 2){
                    TransitNeighbours(i, dist, scrollDirection);
                }

                if (!interpolating)
                {
                    if (dist < (itemWidth + spaceBetween) / 2f)
                    {
                        targetOffset = -positions[i];
                        activeIndex = i;

                        TransitTarget(i, dist, scrollDirection);
                    }
                }
                else
                {
                    targetOffset = customTargetOffset;
                    // Custom steering ends once within half a slot of the custom offset, and
                    // nearest-item snapping takes over again.
                    if (Mathf.Abs(currentOffset - customTargetOffset) < (itemWidth + spaceBetween) / 2f) interpolating = false;
                }
            }
        }
	}

    protected virtual void TransitNeighbours(int itemIndex, float dist, int scrollDirection)
    {
    }

    protected virtual void TransitTarget(int itemIndex, float dist, int scrollDirection)
    {
    }

    protected bool Holding()
    {
        return Input.touchCount > 0;
    }

    protected virtual void Snap()
    {
        // Covers a fraction deltaTime*5 of the remaining gap each frame, about 0.083 at 60 fps, so
        // the motion slows as it nears the target.
        currentOffset = Mathf.Lerp(currentOffset, targetOffset, Time.deltaTime * 5f);
        contentContainer.localPosition = new Vector2(currentOffset, 0);
    }

    protected float Map(float from, float fromMin, float fromMax, float toMin, float toMax)
    {
        // InverseLerp and Lerp both clamp: Map(5,0,10,100,200) gives 150, and Map(20,0,10,100,200)
        // gives 200.
        var normal = Mathf.InverseLerp(fromMin, fromMax, from);
        float result = Mathf.Lerp(toMin, toMax, normal);

        return result;
    }

    public void SetUpContentContainer ()
    {
		positions = new float[contentContainer.childCount];
		// Width adds half a viewport of padding at each end. For example, 3 items with itemWidth
		// 200, spaceBetween 50 and a viewport of 1000 give 2*250+1000 = 1500.
		contentContainer.sizeDelta = new Vector2((contentContainer.childCount - 1) * (itemWidth + spaceBetween) + viewportWidth, itemWidth);
		items = new GameObject[contentContainer.childCount];

        for (int i = 0; i < contentContainer.childCount; i++)
        {
            items[i] = contentContainer.GetChild(i).gameObject;
            RectTransform itemPostion = items[i].GetComponent<RectTransform>();
            itemPostion.anchoredPosition = new Vector2(viewportWidth / 2 + (i * (itemWidth + spaceBetween)), 0);
            positions[i] = itemPostion.localPosition.x - viewportWidth / 2;
        }
		SnapToPosition(snapPosition);
	}

    public void SnapToPosition(int snapPosition)
    {
        // snapPosition is used directly as an item index, so it must be below the child count.
        contentContainer.localPosition = new Vector2(-positions[snapPosition], 0);
    }
}
