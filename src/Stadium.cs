/*
 * Gives the current competitors to every FenceBehaviour under this object and reports whether a
 * position is inside the circuit for a given object. The fences are collected lazily, in Start or
 * on the first CurrentCompetitors call.
 */
using System.Collections.Generic;
using UnityEngine;

public class Stadium : MonoBehaviour
{
    private FenceBehaviour[] walls;

    private void Start()
    {
        if (walls == null)
        {
            walls = GetComponentsInChildren<FenceBehaviour>();
        }
    }

    public void CurrentCompetitors(List<GameObject> competitors)
    {
        if (walls == null)
        {
            walls = GetComponentsInChildren<FenceBehaviour>();
        }

        // The list is copied once and every fence shares that same array.
        GameObject[] currents = competitors.ToArray();
        for (int i = 0; i < walls.Length; i++)
        {
            walls[i].Targets = currents;
        }
    }

    public void CurrentCompetitors(GameObject[] competitors)
    {
        if (walls == null)
        {
            walls = GetComponentsInChildren<FenceBehaviour>();
        }

        for (int i = 0; i < walls.Length; i++)
        {
            walls[i].Targets = competitors;
        }
    }

    /// <summary>
    /// Returns false as soon as any fence that targets obj evaluates newPos below zero; fences not
    /// targeting obj are skipped.
    /// </summary>
    public bool InCircuit(GameObject obj, Vector3 newPos)
    {
        for (int i = 0; i < walls.Length; i++)
        {
            if (((ICollection<GameObject>) walls[i].Targets).Contains(obj) && walls[i].Evaluate(newPos) < 0)
            {
                return false;
            }
        }
        return true;
    }
}
