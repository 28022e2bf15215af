using UnityEngine;

public static class ScanScene
{
    public static void Build()
    {
    }
}
