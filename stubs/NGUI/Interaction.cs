// Stand-in for NGUI: what reacts to the player: callback lists, buttons, toggles, and the lists
// that lay out and centre their items.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// One callback of a button's or toggle's list.
/// </summary>
[System.Serializable]
public class EventDelegate
{
    public delegate void Callback();

    public Callback callback;

    public EventDelegate(Callback callback) => this.callback = callback;

    private EventDelegate()
    {
    }

    public static EventDelegate Add(List<EventDelegate> list, Callback callback)
    {
        var found = list.Find(d => d.callback == callback);
        if (found != null) return found;
        var added = new EventDelegate(callback);
        list.Add(added);
        return added;
    }

    public static bool Remove(List<EventDelegate> list, Callback callback) => list.RemoveAll(d => d.callback == callback) > 0;

    public static void Execute(List<EventDelegate> list)
    {
        foreach (var d in list.ToArray()) d.callback?.Invoke();
    }
}

/// <summary>
/// On a click (the OnClick message) runs its list, with UIButton.current set meanwhile.
/// </summary>
public class UIButton : MonoBehaviour
{
    public static UIButton current;

    public List<EventDelegate> onClick = new List<EventDelegate>();
    public Color defaultColor = Color.white;
    public Color hover = Color.white;
    public Color pressed = Color.white;

    public bool isEnabled => enabled && (!(GetComponent<Collider>() is Collider c) || c.enabled);

    private void OnClick()
    {
        if (current != null || !isEnabled) return;
        current = this;
        try
        {
            EventDelegate.Execute(onClick);
        }
        finally
        {
            current = null;
        }
    }
}

/// <summary>
/// An on/off switch. A change runs onChange with UIToggle.current set, unless another toggle's
/// change is being told. A toggle of a group turns the others off and, clicked, only turns on.
/// </summary>
public class UIToggle : MonoBehaviour
{
    public static UIToggle current;

    public int group;
    public List<EventDelegate> onChange = new List<EventDelegate>();
    [SerializeField] private bool _value;

    public bool value
    {
        get => _value;
        set => Set(value);
    }

    public void Set(bool state, bool notify = true)
    {
        if (_value == state) return;
        _value = state;
        if (state && group != 0)
        {
            foreach (var other in Host.components.OfType<UIToggle>().Where(t => t != this && t.group == group && t._value).ToArray())
            {
                other.Set(false, notify);
            }
        }
        if (!notify || current != null) return;
        current = this;
        try
        {
            EventDelegate.Execute(onChange);
        }
        finally
        {
            current = null;
        }
    }

    private void OnClick()
    {
        if (enabled && (group == 0 || !_value)) value = !_value;
    }
}

/// <summary>
/// Lays its children out in rows of cells.
/// </summary>
public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;
    public int maxPerLine;

    public void Reposition()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            int column = maxPerLine > 0 ? i % maxPerLine : i, row = maxPerLine > 0 ? i / maxPerLine : 0;
            transform.GetChild(i).localPosition = new Vector3(column * cellWidth, -row * cellHeight, 0f);
        }
    }
}

/// <summary>
/// A scrolled list of items laid side by side, itemSize apart.
/// </summary>
public class UIWrapContent : MonoBehaviour
{
    public int itemSize = 100;
    public int maxIndex;

    public void SortAlphabetically()
    {
        transform.children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        WrapContent();
    }

    public void WrapContent()
    {
        for (int i = 0; i < transform.childCount; i++) transform.GetChild(i).localPosition = new Vector3(i * itemSize, 0f, 0f);
    }
}

/// <summary>
/// The moving part of a list; it tells when it starts and stops moving on its own.
/// </summary>
public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;
}

/// <summary>
/// Centres a list on one of its items: the scroll view above moves so that the item stands at
/// the scroll view's parent, the middle of the list.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
    public GameObject centeredObject { get; private set; }

    public void CenterOn(Transform target)
    {
        var view = transform;
        while (view.GetComponent<UIScrollView>() == null) view = view.parent;
        var middle = view.parent == null ? Vector3.zero : view.parent.position;
        var offset = middle - target.position;
        view.position += new Vector3(offset.x, offset.y, 0f);
        centeredObject = target.gameObject;
    }
}
