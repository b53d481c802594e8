// A small working replacement for the iTween tween library, written from its callers: each call
// adds a tween to the object that runs on scaled time in the frame loop and ends exactly on its
// target. A time of 0 sets the target at once.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
        easeInOutSine
    }

    private float time;
    private float elapsed;
    private float eased;
    private EaseType easeType;
    // Takes the eased fraction done now and the one of the frame before.
    private Action<float, float> step;

    /// <summary>
    /// Key and value pairs; numbers may be int or float.
    /// </summary>
    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        for (int i = 0; i < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        Transform transform = target.transform;
        Vector3 from = transform.position;
        Launch(target, time, EaseType.linear, (done, before) => transform.position = Toward(from, position, done));
    }

    /// <summary>
    /// Jumps to the position and goes back to where it was.
    /// </summary>
    public static void MoveFrom(GameObject target, Vector3 position, float time)
    {
        Vector3 back = target.transform.position;
        target.transform.position = position;
        MoveTo(target, back, time);
    }

    public static void MoveAdd(GameObject target, Hashtable args)
    {
        Vector3 amount = Axes(args, Vector3.zero);
        Launch(target, args, (done, before) => target.transform.position += amount * (done - before));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        Transform transform = target.transform;
        Vector3 from = transform.localScale;
        Launch(target, time, EaseType.linear, (done, before) => transform.localScale = Toward(from, scale, done));
    }

    /// <summary>
    /// Swells by the amount and settles back.
    /// </summary>
    public static void PunchScale(GameObject target, Vector3 amount, float time)
    {
        Transform transform = target.transform;
        Vector3 from = transform.localScale;
        Launch(target, time, EaseType.linear, (done, before) => transform.localScale = done >= 1f ? from : from + amount * MathF.Sin(done * MathF.PI));
    }

    public static void RotateTo(GameObject target, Vector3 angles, float time)
    {
        Turn(target, angles, time, EaseType.linear);
    }

    /// <summary>
    /// Turns only the named axes.
    /// </summary>
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Turn(target, Axes(args, target.transform.eulerAngles), Number(args, "time"), Ease(args));
    }

    /// <summary>
    /// In degrees.
    /// </summary>
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Vector3 amount = Axes(args, Vector3.zero);
        Launch(target, args, (done, before) => target.transform.eulerAngles += amount * (done - before));
    }

    /// <summary>
    /// Random offsets within the amount; back at the start when done.
    /// </summary>
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Vector3 amount = Axes(args, Vector3.zero);
        Vector3 offset = Vector3.zero;
        Launch(target, args, (done, before) =>
        {
            Vector3 next = done >= 1f ? Vector3.zero : new Vector3(Shake(amount.x), Shake(amount.y), Shake(amount.z));
            target.transform.position += next - offset;
            offset = next;
        });
    }

    /// <summary>
    /// Ends every tween on the object where it stands.
    /// </summary>
    public static void Stop(GameObject target)
    {
        while (target.GetComponent<iTween>() != null)
        {
            Destroy(target.GetComponent<iTween>());
        }
    }

    private static void Turn(GameObject target, Vector3 angles, float time, EaseType easeType)
    {
        Transform transform = target.transform;
        Vector3 from = transform.eulerAngles;
        Vector3 turn = new Vector3(Mathf.DeltaAngle(from.x, angles.x), Mathf.DeltaAngle(from.y, angles.y), Mathf.DeltaAngle(from.z, angles.z));
        Launch(target, time, easeType, (done, before) => transform.eulerAngles = done >= 1f ? angles : from + turn * done);
    }

    // Exactly on the target when done.
    private static Vector3 Toward(Vector3 from, Vector3 to, float done)
    {
        return done >= 1f ? to : from + (to - from) * done;
    }

    private static void Launch(GameObject target, Hashtable args, Action<float, float> step)
    {
        Launch(target, Number(args, "time"), Ease(args), step);
    }

    private static void Launch(GameObject target, float time, EaseType easeType, Action<float, float> step)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.time = time;
        tween.easeType = easeType;
        tween.step = step;
        if (time <= 0f)
        {
            tween.Update();
        }
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        float done = easeType == EaseType.easeInOutSine ? (1f - MathF.Cos(t * MathF.PI)) / 2f : t;
        step(done, eased);
        eased = done;
        if (t >= 1f)
        {
            Destroy(this);
        }
    }

    private static Vector3 Axes(Hashtable args, Vector3 unnamed)
    {
        return new Vector3(args.Contains("x") ? Number(args, "x") : unnamed.x, args.Contains("y") ? Number(args, "y") : unnamed.y,
            args.Contains("z") ? Number(args, "z") : unnamed.z);
    }

    private static float Number(Hashtable args, string key)
    {
        return Convert.ToSingle(args[key]);
    }

    private static EaseType Ease(Hashtable args)
    {
        return args.Contains("easeType") ? (EaseType)args["easeType"] : EaseType.linear;
    }

    private static float Shake(float amount)
    {
        return UnityEngine.Random.Range(-amount, amount);
    }
}
