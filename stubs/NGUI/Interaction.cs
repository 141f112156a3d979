// Stand-in for the NGUI user interface kit: its event camera (taps and drags), buttons and their
// event delegates, tweens and helpers. Written from the game's calls, not NGUI's code; see README.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

/// <summary>NGUI's event system: holds the touch and the hovered object, and sends taps and drags.</summary>
public class UICamera : MonoBehaviour
{
    public static int currentTouchID = -1;
    public static GameObject hoveredObject;

    /// <summary>A tap: OnPress(true), OnPress(false), then OnClick, as NGUI sends them.</summary>
    public static void Tap(GameObject target)
    {
        hoveredObject = target;
        target.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>Drags one object by the screen distance to another and drops it there.</summary>
    public static void Drag(GameObject dragged, GameObject target)
    {
        currentTouchID = 1;
        hoveredObject = dragged;
        dragged.SendMessage("OnDragStart", SendMessageOptions.DontRequireReceiver);
        Camera cam = Camera.main;
        Vector3 delta = cam.WorldToScreenPoint(target.transform.position) - cam.WorldToScreenPoint(dragged.transform.position);
        dragged.SendMessage("OnDrag", new Vector2(delta.x, delta.y), SendMessageOptions.DontRequireReceiver);
        hoveredObject = target;
        dragged.SendMessage("OnDragEnd", SendMessageOptions.DontRequireReceiver);
        currentTouchID = -1;
    }
}

/// <summary>A method of a behaviour, with its arguments, as wired in the inspector.</summary>
[Serializable]
public class EventDelegate
{
    public MonoBehaviour target;
    public string methodName;
    public UnityEngine.Object[] parameters = new UnityEngine.Object[0];

    public EventDelegate() { }
    public EventDelegate(MonoBehaviour target, string methodName, params UnityEngine.Object[] parameters)
    {
        this.target = target;
        this.methodName = methodName;
        this.parameters = parameters;
    }

    public static void Execute(List<EventDelegate> list)
    {
        foreach (EventDelegate d in list.ToArray())
        {
            if (d.target == null) continue;
            MethodInfo m = d.target.GetType().GetMethod(d.methodName, BindingFlags.Instance | BindingFlags.Public);
            try { m.Invoke(d.target, d.parameters.Length == 0 ? null : d.parameters); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
        }
    }
}

public class UIButton : MonoBehaviour
{
    public List<EventDelegate> onClick = new List<EventDelegate>();
    public string normalSprite, hoverSprite, pressedSprite, disabledSprite;

    /// <summary>A disabled button does nothing.</summary>
    void OnClick()
    {
        if (enabled) EventDelegate.Execute(onClick);
    }
}

public class UIButtonScale : MonoBehaviour { }

public class SpringPosition : MonoBehaviour { }

/// <summary>Moves a value from its start to its end over the duration, then turns itself off.</summary>
public abstract class UITweener : MonoBehaviour
{
    public float duration = 1f;
    float factor;

    protected void Restart(float seconds)
    {
        duration = seconds;
        factor = 0;
        enabled = true;
        if (seconds <= 0) Finish();
    }

    void Update()
    {
        factor += duration > 0 ? Time.deltaTime / duration : 1;
        if (factor >= 1) Finish();
        else Sample(factor);
    }

    void Finish()
    {
        Sample(1);
        enabled = false;
    }

    protected abstract void Sample(float t);

    protected static T Get<T>(GameObject go) where T : UITweener
    {
        return go.GetComponent<T>() ?? go.AddComponent<T>();
    }
}

public class TweenPosition : UITweener
{
    public Vector3 from, to;
    public bool worldSpace;

    protected override void Sample(float t)
    {
        Vector3 p = Vector3.Lerp(from, to, t);
        if (worldSpace) transform.position = p;
        else transform.localPosition = p;
    }

    public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
    {
        TweenPosition tween = Get<TweenPosition>(go);
        tween.worldSpace = worldSpace;
        tween.from = worldSpace ? go.transform.position : go.transform.localPosition;
        tween.to = pos;
        tween.Restart(duration);
        return tween;
    }
}

public class TweenScale : UITweener
{
    public Vector3 from, to;

    protected override void Sample(float t) { transform.localScale = Vector3.Lerp(from, to, t); }

    public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
    {
        TweenScale tween = Get<TweenScale>(go);
        tween.from = go.transform.localScale;
        tween.to = scale;
        tween.Restart(duration);
        return tween;
    }
}

public static class NGUITools
{
    public static T FindInParents<T>(GameObject go) where T : Component
    {
        return go == null ? null : go.GetComponentInParent<T>();
    }

    /// <summary>Both ends are included.</summary>
    public static int RandomRange(int min, int max) { return UnityEngine.Random.Range(min, max + 1); }

    /// <summary>A copy of the prefab as a child of the transform, keeping the prefab's local layout.</summary>
    public static GameObject AddChild(this Transform parent, GameObject prefab)
    {
        GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
        go.transform.parent = parent;
        go.transform.localPosition = prefab.transform.localPosition;
        go.transform.localScale = prefab.transform.localScale;
        return go;
    }
}
