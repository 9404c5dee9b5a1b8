// Stand-in for iTween: each tween is a component on the engine stand-in's clock. After "delay" it
// sends onstart, moves the named values linearly to their target over "time" (ease types are not
// modelled; punch and shake end where they began), then sends oncomplete. "looptype" loop never
// completes. Callbacks go to their target object (default: the tweened one) and need no receiver.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeOutBack, easeOutQuart }

    Hashtable args;
    string kind;
    float begin, delay, time;
    bool running;
    Vector3 from, to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2) hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args) => Launch(target, "move", args);
    public static void RotateTo(GameObject target, Hashtable args) => Launch(target, "rotate", args);
    public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args);
    public static void PunchScale(GameObject target, Hashtable args) => Launch(target, "punch", args);
    public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, "shake", args);

    static void Launch(GameObject target, string kind, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = args;
        tween.begin = Time.time;
        tween.delay = Get(args, "delay", 0f);
        tween.time = Get(args, "time", 1f);
    }

    static float Get(Hashtable args, string key, float fallback) => args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;

    void Update()
    {
        float elapsed = Time.time - begin - delay;
        if (elapsed < 0) return;
        if (!running)
        {
            running = true;
            Notify("onstart");
            from = Tweened();
            to = kind == "punch" || kind == "shake" ? from
                : args["scale"] is Vector3 scale ? scale
                : new Vector3(Get(args, "x", from.x), Get(args, "y", from.y), Get(args, "z", from.z));
        }
        float progress = time > 0 ? Math.Min(1f, elapsed / time) : 1f;
        Tweened() = from + (to - from) * progress;
        if (progress < 1f || (args["looptype"] as string) == "loop") return;
        Destroy(this);
        Notify("oncomplete");
    }

    /// <summary>The transform value that this kind of tween moves.</summary>
    ref Vector3 Tweened()
    {
        if (kind == "rotate") return ref transform.eulerAngles;
        if (kind == "move" || kind == "shake") return ref transform.position;
        return ref transform.localScale;
    }

    void Notify(string callback)
    {
        if (args[callback] is string method) ((args[callback + "target"] as GameObject) ?? gameObject).SendMessage(method);
    }
}
