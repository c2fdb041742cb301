// Stand-in for the NGUI toolkit: widgets with a size and depth, labels and sprites by name (there is
// no art), buttons and toggles that take taps, event delegate lists, tweens stepped by the frame
// loop. UICamera holds the current touch, which the start sets while it sends taps and drags.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract Vector3[] worldCorners { get; }
}

public class UIWidget : UIRect
{
    public int width = 100, height = 100, depth;

    // Bottom left, top left, top right, bottom right, about the widget's centre.
    public override Vector3[] worldCorners
    {
        get
        {
            Vector3 c = transform.position, s = transform.lossyScale;
            float x = width * s.x / 2, y = height * s.y / 2;
            return new[] { new Vector3(c.x - x, c.y - y, c.z), new Vector3(c.x - x, c.y + y, c.z), new Vector3(c.x + x, c.y + y, c.z), new Vector3(c.x + x, c.y - y, c.z) };
        }
    }
}

public class UISprite : UIWidget
{
    public string spriteName;
}

public class UILabel : UIWidget
{
    public string text = "";
}

public class UIButton : MonoBehaviour
{
    public bool isEnabled = true;
    public List<EventDelegate> onClick = new List<EventDelegate>();

    void OnClick()
    {
        if (isEnabled) EventDelegate.Execute(onClick);
    }
}

public class UIToggle : MonoBehaviour
{
    public bool value;

    void OnClick() { value = !value; }
}

// There is no sound device to play on.
public class UIPlaySound : MonoBehaviour
{
    public void Play() { }
}

// No localisation table is loaded, so a key stands for its own text.
public class UILocalize : MonoBehaviour
{
    public string key;

    public void OnLocalize() { GetComponent<UILabel>().text = key; }
}

public class SpringPosition : MonoBehaviour { }

public class UIScrollView : MonoBehaviour
{
    public void UpdateScrollbars(bool recalculateBounds) { }
}

// Panels here do not clip, so nothing lies outside them.
public class UIPanel : MonoBehaviour
{
    public Transform cachedTransform { get { return transform; } }

    public static UIPanel Find(Transform trans)
    {
        for (; trans != null; trans = trans.parent)
            if (trans.GetComponent<UIPanel>()) return trans.GetComponent<UIPanel>();
        return null;
    }

    public bool ConstrainTargetToBounds(Transform target, ref Bounds targetBounds, bool immediate) { return false; }
}

public static class NGUIMath
{
    public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
    {
        Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
        Vector3[] corners = content.GetComponentsInChildren<UIWidget>(false).SelectMany(w => w.worldCorners).Select(toLocal.MultiplyPoint3x4).ToArray();
        Bounds bounds = new Bounds(corners.Length > 0 ? corners[0] : Vector3.zero, Vector3.zero);
        foreach (Vector3 corner in corners) bounds.Encapsulate(corner);
        return bounds;
    }
}

public static class NGUITools
{
    public static float soundVolume = 1f;

    public static bool GetActive(GameObject go) { return go && go.activeInHierarchy; }
}

public class EventDelegate
{
    public delegate void Callback();

    public bool oneShot;
    readonly Callback callback;

    public EventDelegate(Callback call) { callback = call; }

    public static void Add(List<EventDelegate> list, Callback callback, bool oneShot)
    {
        list.Add(new EventDelegate(callback) { oneShot = oneShot });
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.oneShot) list.Remove(d);
            d.callback();
        }
    }
}

// Plays while enabled, from tweenFactor 0 to 1 over duration seconds, then calls onFinished.
public class UITweener : MonoBehaviour
{
    public int tweenGroup;
    public float duration = 1f;
    public float tweenFactor;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    public void PlayForward() { enabled = true; }

    void Update()
    {
        tweenFactor = duration > 0 ? System.Math.Min(1f, tweenFactor + Time.deltaTime / duration) : 1f;
        OnUpdate(tweenFactor);
        if (tweenFactor < 1f) return;
        enabled = false;
        EventDelegate.Execute(onFinished);
    }

    protected virtual void OnUpdate(float factor) { }
}

// The colours are art; the tween keeps its timing.
public class TweenColor : UITweener { }

public class TweenPosition : UITweener
{
    public Vector3 from, to;

    protected override void OnUpdate(float factor) { transform.localPosition = Vector3.Lerp(from, to, factor); }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
    {
        TweenPosition tween = go.GetComponent<TweenPosition>() ?? go.AddComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = pos;
        tween.duration = duration;
        tween.tweenFactor = 0;
        tween.enabled = true;
        return tween;
    }
}

public static class UICamera
{
    public enum ClickNotification { None, Always, BasedOnDelta }

    public class MouseOrTouch
    {
        public Vector2 pos;
        public ClickNotification clickNotification;
    }

    public static int currentTouchID = -1;
    public static Camera currentCamera;
    public static Vector3 lastWorldPosition;
    public static MouseOrTouch currentTouch = new MouseOrTouch();
}
