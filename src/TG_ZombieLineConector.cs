/*
 * Draws straight connector lines between two local points, using a pool of line prefab instances
 * under a container. Init must run first, because it creates the pool list. DrawLineConnector
 * takes an inactive pooled line or makes a new one, places it at origin, stretches its width to
 * the distance, rotates it toward the destination and starts its gradient. DisableAllActiveLine
 * deactivates every line so all of them can be reused.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class TG_ZombieLineConector : MonoBehaviour
{
    List<GameObject> spawnedZombieLine;
    [SerializeField]
    GameObject zombieLinePrefab;
    [SerializeField]
    Transform lineContainer;
    [SerializeField]
    float lineSize = 10f;

    public void Init()
    {
        spawnedZombieLine = new List<GameObject>();
    }

    public void DrawLineConnector(Vector3 origin, Vector3 destination)
    {
        GameObject line = SpawnZombieLine();
        RectTransform rt = line.GetComponent<RectTransform>();
        TG_ZombieLine script = line.GetComponent<TG_ZombieLine>();
        float distance = Vector3.Distance(origin, destination);
        Vector2 dir = destination - origin;
        // Vector2.Angle gives an unsigned 0 to 180 degrees, so the sign is flipped when the
        // destination lies lower. From (0,0) to (10,-10), 45 becomes -45.
        float flip = (destination.y >= origin.y) ? 1 : -1;
        float angle = Vector2.Angle(Vector2.right, dir) * flip;

        rt.localPosition = origin;
        rt.sizeDelta = new Vector2(distance, lineSize);
        Quaternion qt = rt.localRotation;
        Vector3 euler = qt.eulerAngles;
        // Only the z rotation changes; x and y keep their current values.
        qt.eulerAngles = new Vector3(euler.x, qt.eulerAngles.y, angle);
        rt.localRotation = qt;
        // Activating the line also marks it as taken, because the pool picks lines by activeSelf.
        line.SetActive(true);
        script.Init();
    }

    public void DisableAllActiveLine()
    {
        for(int i = 0; i < spawnedZombieLine.Count; i++)
        {
            spawnedZombieLine[i].SetActive(false);
        }
    }

    GameObject SpawnZombieLine()
    {
        for(int i = 0; i < spawnedZombieLine.Count; i++)
        {
            // The first inactive line is reused, and a new one is instantiated only when all lines
            // are active.
            if (!spawnedZombieLine[i].activeSelf)
                return spawnedZombieLine[i];
        }

        GameObject newZombieLine = Instantiate(zombieLinePrefab, lineContainer);
        newZombieLine.transform.SetAsLastSibling();
        spawnedZombieLine.Add(newZombieLine);
        return newZombieLine;
    }
}
