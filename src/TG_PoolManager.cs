/*
 * A pool for one prefab that works like a stack. Objects are taken from and returned to the end of
 * the list, and the pool grows by growSize when it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class TG_PoolManager
{
    List<GameObject> list;
    GameObject prefab;
    Transform container;
    /// <summary>
    /// Kept equal to the list's count by every method.
    /// </summary>
    int _currentSize;
    int growSize;

    public TG_PoolManager(int size, int growSize, GameObject prefab, Transform container)
    {
        list = new List<GameObject>();
        this.container = container;
        _currentSize = 0;
        this.growSize = growSize;
        this.prefab = prefab;
        IncreaseSize(size);
    }

    public int currentSize
    {
        get { return _currentSize; }
    }

    private void IncreaseSize(int size)
    {
        for (int i = 0; i < size; i++)
        {
            GameObject obj = GameObject.Instantiate(prefab);
            obj.SetActive(false);
            obj.transform.SetParent(container, false);
            list.Add(obj);
        }

        _currentSize += size;
    }

    /// <summary>
    /// Returned objects are still inactive, so the caller must activate them. growSize must be
    /// above 0, or an empty pool recurses without end.
    /// </summary>
    public GameObject GetObject()
    {
        if (_currentSize > 0)
        {
            _currentSize--;
            GameObject o = list[_currentSize];
            list.RemoveAt(_currentSize);
            return o;
        }

        IncreaseSize(growSize);
        return GetObject();
    }

    public void ReturnObject(GameObject obj)
    {
        // Deactivates the object but does not reparent it to the container.
        list.Add(obj);
        _currentSize++;
        obj.SetActive(false);
    }
}
