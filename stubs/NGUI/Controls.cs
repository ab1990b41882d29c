// Stand-in for NGUI's controls and event plumbing (UIInput, UIGrid, UIScrollView, UISlider,
// UIScrollBar, UIButtonMessage, UIEventListener, UICamera, NGUITools). Not NGUI's code. A click
// reaches an object as NGUI sends it, as an "OnClick" message; UICamera.Click is the host's way to
// click.
using System;
using UnityEngine;

public class UIInput : MonoBehaviour
{
    public UILabel label;
    [SerializeField] string mValue = "";

    /// <summary>The typed text; the input's label shows it.</summary>
    public string value
    {
        get { return mValue; }
        set
        {
            mValue = value;
            if (label != null) label.text = value;
        }
    }
}

public class UIGrid : MonoBehaviour
{
    public int maxPerLine;
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Lays the active children out in cells, row by row (0 per line: one line).</summary>
    public void Reposition()
    {
        int x = 0, y = 0;
        foreach (Transform t in transform)
        {
            if (!t.gameObject.activeSelf) continue;
            float z = t.localPosition.z;
            t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, z);
            if (++x >= maxPerLine && maxPerLine > 0)
            {
                x = 0;
                ++y;
            }
        }
    }
}

public class UIScrollView : MonoBehaviour
{
    Vector3 mStart;

    void Awake() { mStart = transform.localPosition; }

    /// <summary>Scrolls back to the start: dragging moves the view's transform.</summary>
    public void ResetPosition() { transform.localPosition = mStart; }
}

public class UISlider : MonoBehaviour
{
    [SerializeField] float mValue = 1f;

    /// <summary>Clamped to 0..1.</summary>
    public float value
    {
        get { return mValue; }
        set { mValue = Math.Max(0f, Math.Min(1f, value)); }
    }
}

public class UIScrollBar : UISlider
{
    [SerializeField] float mSize = 1f;

    /// <summary>The game's own addition to NGUI's scroll bar: set once the game has sized the bar
    /// itself (DBTH sets barSize, then this).</summary>
    public bool Velvovan_IsChange;

    /// <summary>The bar's share of the track, clamped to 0..1.</summary>
    public float barSize
    {
        get { return mSize; }
        set { mSize = Math.Max(0f, Math.Min(1f, value)); }
    }
}

/// <summary>On click, calls functionName on target (else on this object) with this object.</summary>
public class UIButtonMessage : MonoBehaviour
{
    public GameObject target;
    public string functionName;

    void OnClick()
    {
        if (string.IsNullOrEmpty(functionName)) return;
        GameObject to = target != null ? target : gameObject;
        to.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
    }
}

public class UIEventListener : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    [NonSerialized] public VoidDelegate onClick;

    void OnClick()
    {
        if (onClick != null) onClick(gameObject);
    }

    /// <summary>The object's listener, added if it has none.</summary>
    public static UIEventListener Get(GameObject go)
    {
        UIEventListener listener = go.GetComponent<UIEventListener>();
        if (listener == null) listener = go.AddComponent<UIEventListener>();
        return listener;
    }
}

public class UICamera : MonoBehaviour
{
    /// <summary>The layers whose objects get events (a bit per layer; -1: all).</summary>
    public int eventReceiverMask = -1;

    /// <summary>The camera of the first enabled UICamera.</summary>
    public static Camera mainCamera
    {
        get
        {
            var list = UnityHost.Live<UICamera>();
            return list.Count == 0 ? null : list[0].GetComponent<Camera>();
        }
    }

    /// <summary>Host: clicks an object as NGUI would. The click reaches it (an "OnClick" message)
    /// only when it is active, has an enabled BoxCollider, and its layer is in the first
    /// UICamera's event mask (any layer when the scene has no UICamera). Returns whether it did.</summary>
    public static bool Click(GameObject go)
    {
        BoxCollider box = go.GetComponent<BoxCollider>();
        if (!go.activeInHierarchy || box == null || !box.enabled) return false;
        var list = UnityHost.Live<UICamera>();
        if (list.Count > 0 && (list[0].eventReceiverMask & 1 << go.layer) == 0) return false;
        go.SendMessage("OnClick", null, SendMessageOptions.DontRequireReceiver);
        return true;
    }
}

public static class NGUITools
{
    /// <summary>An int from min to max, both included.</summary>
    public static int RandomRange(int min, int max)
    {
        return min == max ? min : UnityEngine.Random.Range(min, max + 1);
    }

    public static void SetActive(GameObject go, bool state)
    {
        if (go != null) go.SetActive(state);
    }
}
