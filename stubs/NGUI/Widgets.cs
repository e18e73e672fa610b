// Stand-in for the NGUI UI kit (not to be had here): widgets keep their state, buttons and toggles
// run their delegate lists when clicked. Nothing is drawn.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
    public delegate void Callback();
    Callback m_callback;
    public EventDelegate(Callback callback) { m_callback = callback; }
    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        EventDelegate d = new EventDelegate(callback);
        list.Add(d);
        return d;
    }
    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray()) d.m_callback();
    }
}

public class RealTime : MonoBehaviour
{
    public static float deltaTime { get { return Time.unscaledDeltaTime; } }
}

public class UIRoot : MonoBehaviour { }

public class UIRect : MonoBehaviour
{
    public class AnchorPoint
    {
        public Transform target;
        public int absolute;
    }
    public AnchorPoint leftAnchor = new AnchorPoint();
    public AnchorPoint rightAnchor = new AnchorPoint();
    public AnchorPoint topAnchor = new AnchorPoint();
    public AnchorPoint bottomAnchor = new AnchorPoint();
    public bool isAnchored { get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; } }
    public virtual float alpha { get; set; }

    internal override void OnCloned(Component original)
    {
        base.OnCloned(original);
        leftAnchor = new AnchorPoint { target = leftAnchor.target, absolute = leftAnchor.absolute };
        rightAnchor = new AnchorPoint { target = rightAnchor.target, absolute = rightAnchor.absolute };
        topAnchor = new AnchorPoint { target = topAnchor.target, absolute = topAnchor.absolute };
        bottomAnchor = new AnchorPoint { target = bottomAnchor.target, absolute = bottomAnchor.absolute };
    }
}

public class UIWidget : UIRect
{
    float m_alpha = 1f;
    public int width = 100;
    public int height = 100;
    public override float alpha { get { return m_alpha; } set { m_alpha = value; } }
    public void SetDimensions(int w, int h)
    {
        width = w;
        height = h;
    }
    /// <summary>
    /// Does nothing here; NGUI's SetDirty flags the widget so that its geometry is rebuilt.
    /// </summary>
    public void SetDirty() { }
    public void ResizeCollider()
    {
        BoxCollider box = GetComponent<BoxCollider>();
        // Only the collider's size follows width and height; NGUI's collider update also moves its
        // centre to match the widget's pivot.
        if (box != null) box.size = new Vector3(width, height, box.size.z);
    }
}

public class UILabel : UIWidget
{
    public string text = string.Empty;
    public int fontSize = 20;
}

public class UISprite : UIWidget
{
    public string spriteName;
    public float fillAmount = 1f;
}

public class UITexture : UIWidget
{
    public Texture mainTexture;
    public Rect uvRect = new Rect(0, 0, 1, 1);
}

public class UIPanel : UIRect
{
    float m_alpha = 1f;
    public float width = 1024f;
    public bool anchorOffset;
    public override float alpha { get { return m_alpha; } set { m_alpha = value; } }
    public void SetDirty() { }
}

/// <summary>A click is the OnClick message sent to the button's object, as NGUI's camera sends it.</summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public bool isEnabled = true;

    void OnClick()
    {
        if (!isEnabled) return;
        UIButton previous = current;
        current = this;
        EventDelegate.Execute(onClick);
        current = previous;
    }
}

public class UIToggle : MonoBehaviour
{
    public static UIToggle current;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    bool m_value;

    public bool value
    {
        get { return m_value; }
        set
        {
            if (m_value == value) return;
            m_value = value;
            UIToggle previous = current;
            current = this;
            EventDelegate.Execute(onChange);
            current = previous;
        }
    }

    void OnClick()
    {
        if (enabled) value = !value;
    }
}

/// <summary>Lays its children in a row, cellWidth apart, when asked to.</summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public bool repositionNow;

    /// <summary>
    /// Lays children out only when repositionNow is set, and only along x; NGUI's grid also
    /// repositions on Start and can wrap rows using cellHeight and maxPerLine.
    /// </summary>
    void Update()
    {
        if (!repositionNow) return;
        repositionNow = false;
        int i = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            t.localPosition = new Vector3(i * cellWidth, 0f, t.localPosition.z);
            i++;
        }
    }
}

public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }
    /// <summary>
    /// Only records the target; NGUI's CenterOn springs the scroll view's panel so that the target
    /// sits in the middle.
    /// </summary>
    public void CenterOn(Transform target) { centeredObject = target.gameObject; }
}

public static class NGUITools
{
    public static void SetActive(GameObject go, bool state) { go.SetActive(state); }
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = (GameObject)Object.Instantiate(prefab);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = Vector3.zero;
        go.transform.localRotation = Quaternion.identity;
        go.transform.localScale = Vector3.one;
        go.layer = parent.layer;
        return go;
    }
}
