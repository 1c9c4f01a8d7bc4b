// Stand-in for the iTween tweening plug-in: each tween is a component on the tweened object that,
// over the player loop's frames, moves or scales its transform, or tweens a value handed to
// "onupdate", and calls the methods named by "onstart"/"onupdate"/"oncomplete" on the scripts of
// their "...target" objects (by default the tweened object), as SendMessage does. Keys are read
// without regard to case, as callers write both "easeType" and "easetype".
using System;
using System.Collections;
using System.Reflection;
using UnityEngine;

public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only five of iTween's ease types exist here.
    /// </summary>
    public enum EaseType { linear, easeOutSine, easeInOutSine, easeOutExpo, easeOutBack }

    public enum LoopType { none, loop, pingPong }

    private enum Kind { Value, Move, Scale }

    private Kind _kind;
    private Hashtable _args;
    private string _name;
    private object _from;
    private object _to;
    private float _time;
    private float _delay;
    private float _elapsed;
    private EaseType _easeType;
    private LoopType _loopType;
    private bool _started;
    private bool _stopped;

    /// <summary>
    /// An odd trailing argument is dropped here, where iTween logs an error and returns null.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Value);
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Move);
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Launch(target, Hash("position", position, "time", time), Kind.Move);
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, args, Kind.Scale);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Finish();
        }
    }

    public static void StopByName(GameObject target, string name)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            if (tween._name == name)
            {
                tween.Finish();
            }
        }
    }

    private static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        iTween tween = target.AddComponent<iTween>();
        tween._kind = kind;
        tween._args = args;
        tween._name = (string)Arg(args, "name");
        tween._delay = ToFloat(Arg(args, "delay"), 0.0f);
        object ease = Arg(args, "easetype");
        tween._easeType = ease == null ? EaseType.easeOutExpo
            : ease is string ? (EaseType)Enum.Parse(typeof(EaseType), (string)ease) : (EaseType)ease;
        object loop = Arg(args, "looptype");
        // Only a LoopType value is taken here; iTween also accepts the loop type's name as a
        // string.
        tween._loopType = loop == null ? LoopType.none : (LoopType)loop;
    }

    private static object Arg(Hashtable args, string key)
    {
        foreach (DictionaryEntry entry in args)
        {
            if (string.Equals((string)entry.Key, key, StringComparison.OrdinalIgnoreCase))
            {
                return entry.Value;
            }
        }
        return null;
    }

    private static float ToFloat(object value, float otherwise)
    {
        return value == null ? otherwise : Convert.ToSingle(value);
    }

    private void Finish()
    {
        _stopped = true;
        Destroy(this);
    }

    private void Update()
    {
        if (_stopped)
        {
            return;
        }
        if (_delay > 0.0f)
        {
            _delay -= Time.deltaTime;
            return;
        }
        if (!_started)
        {
            Begin();
        }
        _elapsed += Time.deltaTime;
        float percent = _time > 0.0f ? Mathf.Min(_elapsed / _time, 1.0f) : 1.0f;
        Apply(Ease(percent));
        if (percent < 1.0f)
        {
            return;
        }
        // Neither "oncompleteparams" nor "onstartparams" is read, so these callbacks get no
        // argument here, while iTween passes those values when they are given.
        Callback("oncomplete", null);
        if (_stopped)
        {
            return;
        }
        switch (_loopType)
        {
            case LoopType.loop:
                _elapsed = 0.0f;
                break;
            case LoopType.pingPong:
                object from = _from;
                _from = _to;
                _to = from;
                _elapsed = 0.0f;
                break;
            default:
                Finish();
                break;
        }
    }

    /// <summary>Takes the start and end once the delay is over: a move or scale starts where the transform is then.</summary>
    private void Begin()
    {
        _started = true;
        switch (_kind)
        {
            case Kind.Move:
                _from = transform.position;
                _to = Axes(Arg(_args, "position") ?? _from, transform.position);
                break;
            case Kind.Scale:
                _from = transform.localScale;
                // The "scale" key that iTween reads is not read here: only "x", "y" and "z" change
                // the end scale.
                _to = Axes(_from, transform.localScale);
                break;
            default:
                _from = Arg(_args, "from");
                _to = Arg(_args, "to");
                break;
        }
        object speed = Arg(_args, "speed");
        _time = speed != null ? Distance(_from, _to) / ToFloat(speed, 1.0f) : ToFloat(Arg(_args, "time"), 1.0f);
        Callback("onstart", null);
    }

    /// <summary>The end point: "x", "y", "z" given in the table replace those of the given point.</summary>
    private Vector3 Axes(object point, Vector3 current)
    {
        Vector3 to = (Vector3)point;
        return new Vector3(ToFloat(Arg(_args, "x"), to.x), ToFloat(Arg(_args, "y"), to.y), ToFloat(Arg(_args, "z"), to.z));
    }

    private static float Distance(object from, object to)
    {
        if (from is Vector2)
        {
            return ((Vector2)to - (Vector2)from).magnitude;
        }
        if (from is Vector3)
        {
            return ((Vector3)to - (Vector3)from).magnitude;
        }
        return Mathf.Abs(Convert.ToSingle(to) - Convert.ToSingle(from));
    }

    private void Apply(float t)
    {
        object value;
        if (_from is Vector2)
        {
            value = (Vector2)_from + ((Vector2)_to - (Vector2)_from) * t;
        }
        else if (_from is Vector3)
        {
            value = (Vector3)_from + ((Vector3)_to - (Vector3)_from) * t;
        }
        else
        {
            float from = Convert.ToSingle(_from);
            value = from + (Convert.ToSingle(_to) - from) * t;
        }
        switch (_kind)
        {
            case Kind.Move:
                transform.position = (Vector3)value;
                break;
            case Kind.Scale:
                transform.localScale = (Vector3)value;
                break;
            default:
                Callback("onupdate", value);
                break;
        }
    }

    /// <summary>Calls the named method, with the value if one is given, on each script of the key's target, as SendMessage would.</summary>
    private void Callback(string key, object value)
    {
        string method = (string)Arg(_args, key);
        if (method == null)
        {
            return;
        }
        GameObject target = (GameObject)Arg(_args, key + "target") ?? gameObject;
        object[] parameters = value == null ? new object[0] : new object[] { value };
        foreach (MonoBehaviour script in target.GetComponents<MonoBehaviour>())
        {
            MethodInfo info = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic,
                null, Array.ConvertAll(parameters, p => p.GetType()), null);
            if (info != null)
            {
                info.Invoke(script, parameters);
            }
        }
    }

    private float Ease(float t)
    {
        switch (_easeType)
        {
            case EaseType.easeOutSine:
                return (float)Math.Sin(t * Math.PI / 2.0);
            case EaseType.easeInOutSine:
                return -0.5f * ((float)Math.Cos(Math.PI * t) - 1.0f);
            case EaseType.easeOutExpo:
                return t >= 1.0f ? 1.0f : 1.0f - (float)Math.Pow(2.0, -10.0 * t);
            case EaseType.easeOutBack:
                const float s = 1.70158f;
                t -= 1.0f;
                return t * t * ((s + 1.0f) * t + s) + 1.0f;
            default:
                return t;
        }
    }
}
