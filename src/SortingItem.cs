/*
 * Places this object's active children on a grid with countRow columns per row: child i goes to
 * column i % countRow and row i / countRow, scaled by Space and offset by Pivot. For countRow 5,
 * child 7 lands at (2 × Space.x, Space.y) + Pivot. It reruns on enable, on inspector edits and
 * when GamePlay.Sort calls it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SortingItem : MonoBehaviour
{
    public int countRow = 5;
    public Vector2 Pivot;
    public Vector2 Space;
    List<Transform> transforms;


    public void OnEnable()
    {
        Sort();
    }

    [ContextMenu("-> Sort")]
    public void Sort()
    {
        int count = this.transform.childCount;

        transforms = new List<Transform>();
        for (int i = 0; i < count; i++)
        {
            // Inactive children are skipped, so hidden children leave no gaps.
            if (this.transform.GetChild(i).gameObject.activeSelf)
                transforms.Add(this.transform.GetChild(i));
        }

        count = transforms.Count;
        for (int i = 0; i < count; i++)
        {
            transforms[i].localPosition = new Vector2(i % countRow * Space.x, i / countRow * Space.y) + Pivot;
        }
    }

    public void OnValidate()
    {
        Sort();
    }
}
