// Stand-in for the iTween animation library: MoveTo and ScaleTo really move and scale an object
// over their time, after their delay, with their ease. Written from the game's calls, not
// iTween's code; see README.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInSine, easeOutSine }

    bool scale;
    Vector3 start, end;
    float time = 1f, delay, elapsed;
    /// <summary>
    /// The default ease here is easeOutSine; iTween defaults to easeOutExpo.
    /// </summary>
    EaseType ease = EaseType.easeOutSine;
    bool running;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, false, "position"); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, true, "scale"); }

    static void Launch(GameObject target, Hashtable args, bool scale, string key)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.scale = scale;
        tween.end = (Vector3)args[key];
        if (args.ContainsKey("time")) tween.time = (float)args["time"];
        if (args.ContainsKey("delay")) tween.delay = (float)args["delay"];
        if (args.ContainsKey("easeType")) tween.ease = (EaseType)args["easeType"];
    }

    void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        if (!running)
        {
            running = true;
            start = scale ? transform.localScale : transform.position;
        }
        float t = time > 0 ? Mathf.Clamp01((elapsed - delay) / time) : 1;
        float eased = ease == EaseType.easeInSine ? 1 - Mathf.Cos(t * Mathf.PI / 2)
                    : ease == EaseType.easeOutSine ? Mathf.Sin(t * Mathf.PI / 2) : t;
        Vector3 value = Vector3.Lerp(start, end, eased);
        if (scale) transform.localScale = value;
        else transform.position = value;
        if (t >= 1) Destroy(this);
    }
}
