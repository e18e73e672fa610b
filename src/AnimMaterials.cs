/*
 * Scrolls the main texture of each renderer by the UV speed at the same index, up to the shorter
 * array, and skips null renderers.
 */
using UnityEngine;

public class AnimMaterials : MonoBehaviour
{
    public Renderer[] m_objects;
    public Vector2[] m_scrollUV;

	// Update is called once per frame
	void Update ()
    {
        for (int i = 0; i < Mathf.Min(m_objects.Length, m_scrollUV.Length); i++)
        {
            if (m_objects[i] == null)
            {
                continue;
            }
            m_objects[i].material.SetTextureOffset("_MainTex", new Vector2(Time.time * m_scrollUV[i].x % 1f, Time.time * m_scrollUV[i].y % 1f));
        }
	}
}
