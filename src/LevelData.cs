using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One level: the bottles of each colour, the free bottles, the targets and the time.
/// </summary>
[CreateAssetMenu(menuName = "Level", fileName = "Level_")]
public class LevelData : ScriptableObject
{
    public Data data;

    [System.Serializable]
    public class Data
    {
        public string name;
        public bool toutorial;
        public int[] collors;           // how many bottles of each colour id
        public int countFree;           // empty bottles
        public bool haveTarget;
        public int[] targets;           // colour ids with a target
        public bool hideSecenderyItem;
        public float time;              // seconds; 0 is untimed
        public List<int>[] bottles;     // the layout dealt, bottom first
    }

    [System.Serializable]
    public class Target
    {
        public Sprite spr;
        public int count;
    }
}
