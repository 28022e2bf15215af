using UnityEngine.UI;

/// <summary>
/// A scroll view inside another one; it knows the outer scroll view it sits in.
/// </summary>
public class ScrollRectNested : ScrollRect
{
    public ScrollRect parentScrollRect;
}
