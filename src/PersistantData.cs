/*
 * Plain data holders: a collected item's name and price, and a high-score list of timestamped,
 * named, commented score entries.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System;

[System.Serializable]
public class Collected
{
    public string name;
    public int price;
}

public class HighScoreList
{
    public List<ScoreEntry> scoreEntries;
}

public class ScoreEntry
{
    public string timeStamp;
    public string playerName;
    public int score;
    public string comment;
}
