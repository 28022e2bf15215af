/*
 * Holds title and count Text references for an expedition log; Start and Update do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ExpeditionLog : GUIManager
{
    public Text title, leftCount, rightCount;

    void Start()
    {

    }

    void Update()
    {

    }
}
