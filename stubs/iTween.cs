// Stand-in for iTween, a tween library that no registry serves: a small working replacement. A tween is
// a component on the object it moves, run by the engine's frames on scaled time. Every ease is linear
// here ("easeType" is read and left). Keys are read case-insensitively: "x", "y", "z", "scale", "time"
// (1 s when not given), "delay", "looptype" ("loop"), "name", "oncomplete", "oncompletetarget",
// "oncompleteparams". When a tween begins (after its delay), it takes over from a tween of the same
// kind running on that object (IntroEngine.Update starts a MoveTo each frame: one tween runs).
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    string method;
    Hashtable args;
    float elapsed;
    bool running;
    bool paused;
    Vector3 from;
    Vector3 to;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, "MoveBy", args); }
    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, "MoveTo", args); }
    public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, "MoveFrom", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, "ScaleTo", args); }
    public static void RotateBy(GameObject target, Hashtable args) { Launch(target, "RotateBy", args); }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.components.OfType<iTween>().ToList())
        {
            Destroy(tween);
        }
    }

    public static void StopByName(string name)
    {
        foreach (var tween in GameObject.all.SelectMany(g => g.components.OfType<iTween>()).Where(t => (string)t.args["name"] == name).ToList())
        {
            Destroy(tween);
        }
    }

    public static void Pause(GameObject target)
    {
        foreach (var tween in target.components.OfType<iTween>())
        {
            tween.paused = true;
        }
    }

    static void Launch(GameObject target, string method, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.method = method;
        tween.args = args;
    }

    float Number(string key, float otherwise)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : otherwise;
    }

    Vector3 Value
    {
        get { return method == "ScaleTo" ? transform.localScale : method == "RotateBy" ? transform.eulerAngles : transform.position; }
        set
        {
            if (method == "ScaleTo") transform.localScale = value;
            else if (method == "RotateBy") transform.eulerAngles = value;
            else transform.position = value;
        }
    }

    // As iTween does, a running tween of the same kind gives way, unless it was given the same values:
    // then this one does.
    bool Begin()
    {
        foreach (var other in gameObject.components.OfType<iTween>().Where(t => t != this && t.running && t.method == method).ToList())
        {
            if (other.args.Count == args.Count && args.Keys.Cast<object>().All(k => Equals(args[k], other.args[k])))
            {
                Destroy(this);
                return false;
            }
            Destroy(other);
        }
        running = true;
        from = Value;
        var given = new Vector3(Number("x", from.x), Number("y", from.y), Number("z", from.z));
        if (method == "MoveBy")
        {
            to = from + new Vector3(Number("x", 0), Number("y", 0), Number("z", 0));
        }
        else if (method == "RotateBy")
        {
            to = from + new Vector3(Number("x", 0), Number("y", 0), Number("z", 0)) * 360;
        }
        else if (method == "ScaleTo")
        {
            to = (Vector3)args["scale"];
        }
        else if (method == "MoveTo")
        {
            to = given;
        }
        else
        {
            to = from;
            from = given;
        }
        return true;
    }

    void Update()
    {
        if (paused)
        {
            return;
        }
        elapsed += Time.deltaTime;
        float delay = Number("delay", 0), time = Number("time", 1);
        if (elapsed < delay)
        {
            return;
        }
        if (!running && !Begin())
        {
            return;
        }
        float done = Math.Min(1, (elapsed - delay) / time);
        Value = from + (to - from) * done;
        if (done < 1)
        {
            return;
        }
        if ((string)args["looptype"] == "loop")
        {
            elapsed = delay;
            Value = from;
            return;
        }
        Destroy(this);
        if (args.Contains("oncomplete"))
        {
            ((GameObject)args["oncompletetarget"] ?? gameObject).SendMessage((string)args["oncomplete"], args["oncompleteparams"]);
        }
    }
}
