using UnityEngine;

/// <summary>
/// Base of the game's scripts: gives them the scene's GameManager and a search by name.
/// </summary>
public class MyMonoBehaviour : MonoBehaviour
{
    public static GameManager m_manager;

    protected virtual void Start()
    {
        // The GameManager lives on the main camera; the first script to start looks it up.
        if (m_manager == null)
        {
            m_manager = Camera.main.GetComponent<GameManager>();
        }
    }

    /// <summary>
    /// Depth-first search of root's hierarchy, root included, inactive children too.
    /// </summary>
    public Transform FindTransform(string name, Transform root)
    {
        if (root.name == name)
        {
            return root;
        }
        for (int i = 0; i < root.childCount; i++)
        {
            Transform found = FindTransform(name, root.GetChild(i));
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }
}
