using UnityEngine;

public static class MaskScene
{
    public static void Build()
    {
    }
}
