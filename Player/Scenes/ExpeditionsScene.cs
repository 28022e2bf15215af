using UnityEngine;

public static class ExpeditionsScene
{
    public static void Build()
    {
    }
}
