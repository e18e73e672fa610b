/*
 * Keeps this object's sprite exactly as wide as the nearest panel, found on the parent or else the
 * grandparent, and resizes it, its collider and its drawing whenever the widths differ.
 */
using UnityEngine;

public class AdjustTabWidth : MonoBehaviour 
{
    private UIPanel m_parentPanel;
    private UISprite m_sprite;

	// Use this for initialization
	void Start () 
    {
        GameObject parent = gameObject.transform.parent.gameObject;
        if (parent)
        {
            m_parentPanel = parent.GetComponent<UIPanel>();
        }
        if (!m_parentPanel)
        {
            m_parentPanel = parent.transform.parent.gameObject.GetComponent<UIPanel>();
        }
        m_sprite = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () 
    {
        // The panel width is cut to a whole number before comparing, so a fractional width does
        // not force a resize every frame.
        if (m_sprite.width != (int)(m_parentPanel.width))
        {
            m_sprite.SetDimensions((int)(m_parentPanel.width), m_sprite.height);
            m_sprite.ResizeCollider();
            m_sprite.SetDirty();
        }
	}
}
