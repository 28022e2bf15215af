using UnityEngine;

public static class BeeCountScene
{
    public static void Build()
    {
    }
}
