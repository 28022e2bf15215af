/*
 * Snap list for expeditions that makes items smaller and lower the farther they are from the snap
 * point. Start puts the snapped item at full size at y 0 and the others at 0.8 scale and y -10.
 * TransitNeighbours blends between those two states by distance, and Update snaps whenever the
 * list is not being held.
 */
using UnityEngine;

public class ExpeditionsScroll : ScrollSnap {
    protected override void Start() {
        base.Start();
        for (int i = 0; i < contentContainer.childCount; i++) {
            RectTransform rectTransform = contentContainer.GetChild(i).GetComponent<RectTransform>();
            if (i == snapPosition) {
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, 0, rectTransform.localPosition.z);
            } else {
                rectTransform.localPosition = new Vector3(rectTransform.localPosition.x, -10, rectTransform.localPosition.z);
                rectTransform.localScale = new Vector3(.8f, .8f, .8f);
            }
        }
        // After base setup the content width is reduced by 800.
        contentContainer.sizeDelta = new Vector2(contentContainer.sizeDelta[0] - 800, contentContainer.sizeDelta[1]);
    }
    protected override void Update() {
        base.Update();

        if (!Holding()) {
            Snap();
        }
    }

    protected override void TransitTarget(int itemIndex, float dist, int dir) {
        
    }
    protected override void TransitNeighbours(int itemIndex, float dist, int dir) {
        // Calculate new scale and set it
        float scale = Map(dist, 50f, 500f, 1.0f, .8f);
        // Calculate new vertical position and set it
        float verticalPosition = Map(dist, 50f, 500f, 0f, -10f);

        // Get the rectTransform component
        RectTransform rt = items[itemIndex].GetComponent<RectTransform>();
        // Set new values
        rt.localScale = new Vector3(scale, scale, scale);
        rt.localPosition = new Vector3(rt.localPosition.x, verticalPosition, rt.localPosition.z);
    }

    protected override void Snap() {
        base.Snap();
    }
}
