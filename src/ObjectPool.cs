using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The scene's pool of copies: disposed copies are kept inactive and handed out again for the
/// same prefab instead of making new ones.
/// </summary>
public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance { get; private set; }

    private Dictionary<GameObject, List<GameObject>> m_free = new Dictionary<GameObject, List<GameObject>>();
    private Dictionary<GameObject, GameObject> m_prefabOf = new Dictionary<GameObject, GameObject>();

    void Awake()
    {
        instance = this;
    }

    void OnDestroy()
    {
        if (instance == this)
        {
            instance = null;
        }
    }

    private List<GameObject> FreeList(GameObject prefab)
    {
        List<GameObject> list;
        if (!m_free.TryGetValue(prefab, out list))
        {
            list = new List<GameObject>();
            m_free.Add(prefab, list);
        }
        return list;
    }

    /// <summary>
    /// Makes sure at least count free copies of the prefab are waiting.
    /// </summary>
    public void PreAllocObjects(GameObject prefab, int count)
    {
        List<GameObject> list = FreeList(prefab);
        while (list.Count < count)
        {
            GameObject go = (GameObject)Instantiate(prefab);
            go.SetActive(false);
            m_prefabOf[go] = prefab;
            list.Add(go);
        }
    }

    public GameObject CreateObject(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        List<GameObject> list = FreeList(prefab);
        // Copies destroyed since they were freed read as null and are skipped.
        list.RemoveAll(g => g == null);
        GameObject go;
        if (list.Count > 0)
        {
            go = list[list.Count - 1];
            list.RemoveAt(list.Count - 1);
            go.transform.position = position;
            go.transform.rotation = rotation;
            go.SetActive(true);
        }
        else
        {
            go = (GameObject)Instantiate(prefab, position, rotation);
            m_prefabOf[go] = prefab;
        }
        return go;
    }

    /// <summary>
    /// Deactivates a copy, detaches it and puts it back on its prefab's free list. An object the
    /// pool does not know is destroyed as well.
    /// </summary>
    public void DisposeObject(GameObject go)
    {
        go.SetActive(false);
        go.transform.parent = null;
        GameObject prefab;
        if (!m_prefabOf.TryGetValue(go, out prefab))
        {
            Destroy(go);
            return;
        }
        List<GameObject> list = FreeList(prefab);
        if (!list.Contains(go))
        {
            list.Add(go);
        }
    }

    /// <summary>
    /// Destroys the free copies and forgets the ones in use, which are destroyed when disposed.
    /// </summary>
    public void ClearObjectPool()
    {
        foreach (List<GameObject> list in m_free.Values)
        {
            foreach (GameObject go in list)
            {
                Destroy(go);
            }
        }
        m_free.Clear();
        m_prefabOf.Clear();
    }
}
