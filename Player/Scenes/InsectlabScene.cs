using UnityEngine;

public static class InsectlabScene
{
    public static void Build()
    {
    }
}
