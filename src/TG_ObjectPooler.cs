/*
 * Builds and reuses inactive copies of prefabs under this singleton. The callers own the pool
 * lists, so one pooler serves many prefabs.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_ObjectPooler : TG_GenericSingleton<TG_ObjectPooler>
{
    public override void Awake()
    {
        base.Awake();
    }

    public void PoolObject(GameObject goPrefab, int poolAmount, List<GameObject> poolList)
    {
        GameObject currGo;
        for (int i = 0; i < poolAmount; i++)
        {
            currGo = Instantiate(goPrefab);
            // Copies the prefab's name so instances lose Unity's "(Clone)" suffix.
            currGo.name = goPrefab.name;
            currGo.SetActive(false);
            currGo.transform.SetParent(transform, false);
            poolList.Add(currGo);
        }
    }

    public void ReturnObjectToPool(GameObject go, List<GameObject> poolList)
    {
        go.SetActive(false);
        go.transform.SetParent(transform, false);
        // Does not check for duplicates; returning the same object twice puts it in the list
        // twice.
        poolList.Add(go);
    }

    /// <summary>
    /// Takes from the front of the list and activates the object. It returns null when the list is
    /// empty, and it never grows the pool.
    /// </summary>
    public GameObject GetPooledObject(List<GameObject> poolList)
    {
        if (poolList.Count > 0)
        {
            GameObject currGo = poolList[0];
            currGo.SetActive(true);
            poolList.RemoveAt(0);
            return currGo;
        }

        return null;
    }
}
