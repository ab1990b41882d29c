// Stand-in for iTween (the tweening library): MoveTo, Hash, Stop and EaseType. Not iTween's code.
// A tween is an iTween component on the target that UnityHost's frames update; it moves the object
// to "position" over "time" seconds (1 by default), in local space with "islocal". Keys are read
// case-blind, as iTween does. Only the linear ease is provided.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear }

    Vector3 from, to;
    float time, elapsed;
    bool isLocal, running;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    /// <summary>Starts moving target; a tween already on it stops.</summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Hashtable a = new Hashtable();
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        Stop(target);
        iTween tween = target.AddComponent<iTween>();
        tween.to = (Vector3)a["position"];
        tween.time = a.ContainsKey("time") ? Convert.ToSingle(a["time"]) : 1f;
        tween.isLocal = a.ContainsKey("islocal") && (bool)a["islocal"];
    }

    public static void Stop(GameObject target)
    {
        foreach (Component c in target.components.ToArray())
            if (c is iTween) ((iTween)c).Finish();
    }

    void Update()
    {
        if (!running)
        {
            from = isLocal ? transform.localPosition : transform.position;
            running = true;
        }
        elapsed += Time.deltaTime;
        float t = time <= 0f ? 1f : Math.Min(1f, elapsed / time);
        Vector3 p = from + (to - from) * t;
        if (isLocal) transform.localPosition = p; else transform.position = p;
        if (t >= 1f) Finish();
    }

    void Finish()
    {
        enabled = false;
        Destroy(this);
    }
}
