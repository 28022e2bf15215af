/*
 * Once Vuforia has started, gathers every trackable behaviour and keys each by the first five
 * characters of its trackable name. It then sets them up in sorted key order: each becomes a child
 * of this object, is renamed to its key, gets handler, mesh and insect components, and is placed
 * two units further along x than the last. The start callback is unregistered when this object is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Vuforia;

public class DynamicDataSetLoader : MonoBehaviour
{
    public string dataSetName;

    SortedDictionary<string, GameObject> targetsDict;


    // Use this for initialization
    void Start()
    {

        VuforiaARController.Instance.RegisterVuforiaStartedCallback(LoadDataSet);
        targetsDict = new SortedDictionary<string, GameObject>();

    }

    void OnDestroy()
    {
        VuforiaARController.Instance.UnregisterVuforiaStartedCallback(LoadDataSet);
    }

    private void LoadDataSet()
    {
        IEnumerable<TrackableBehaviour> trackableBehaviours = TrackerManager.Instance.GetStateManager().GetTrackableBehaviours();
        foreach (TrackableBehaviour trackableBehaviour in trackableBehaviours)
        {
            // Names shorter than five characters make Substring throw. When two names share the
            // same first five characters, the later one is logged and left out.
            string key = trackableBehaviour.TrackableName.Substring(0, 5);
            try
            {
                targetsDict.Add(key, trackableBehaviour.gameObject);
            }
            catch (ArgumentException)
            {
                Debug.LogError("An element with Key = " + key + " already exists.");
            }
        }

        int index = 0;
        foreach (KeyValuePair<string, GameObject> row in targetsDict)
        {
            row.Value.transform.SetParent(transform);
            row.Value.name = row.Key;
            row.Value.AddComponent<CustomTrackableEventHandler>();
            row.Value.AddComponent<TurnOffBehaviour>();
            row.Value.AddComponent<MeshFilter>();
            row.Value.AddComponent<MeshRenderer>();
            row.Value.AddComponent<InsectController>();
            // Index follows sorted key order, so the third target sits at x = 4.
            row.Value.transform.position = new Vector3(2 * index, 0, 0);
            index++;
        }
    }
}
