/*
 * Serializable data model for the app's saved state, read and built by DatabaseController through
 * JsonUtility: expeditions with tips and found insects, bee counts, timed events, insect cards and
 * masks.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class Database
{
    public List<Expedition> expeditions;
    public List<BeeCount> beeCounts;
    public List<CustomEvent> events;
    public List<Insect> cards;
    public List<Mask> masks;
}

[Serializable]
public class CustomEvent
{
    public string name;
    public bool active;
    public bool finished;
    public bool completed;
    /// <summary>
    /// Stored as OLE Automation dates (fractional days), as produced by ToOADate and read back with
    /// DateTime.FromOADate.
    /// </summary>
    public double timestampStart;
    public double timestampEnd;
}

[Serializable]
public class BeeCount
{
    public string id;
    public string name;
    public int totalCount;
    public bool finished;
    public string durationTimeStamp;
    public string timestamp;
    public bool duringEvent;

    public List<Insect> insects;
}

[Serializable]
public class Expedition
{
    public int id;
    public string name;
    public bool inProgress;
    public List<Tip> tips;
    public List<Insect> yourInsects;
}

[Serializable]
public class Insect
{
    public string id;
    public string name;
    public string category;
    /// <summary>
    /// CardRowGenerator uses only the part after a /Resources/ segment, up to the extension.
    /// </summary>
    public string imgPath;

    public bool unlocked;
    public int count;
    public string timestamp;
}

[Serializable]
public class Tip
{
    public string name;
    public string imgPath;
    public string text;
}

[Serializable] 
public class Mask
{
    public GameManager.Masks name;
    public bool unlocked;
}
