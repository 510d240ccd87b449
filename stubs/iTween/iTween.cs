// Small working replacement of the iTween library (not to be had here): MoveTo along a path at a
// speed or over a time, RotateTo euler angles (world or local) by the shorter turn, looptype none,
// loop or pingPong, orienttopath, and oncomplete sent to oncompletetarget at the end. Each tween is
// a component on the moved object that steps every frame; as in iTween, a new move (or rotation)
// replaces the one the object is running. Paths are straight between their nodes and start, as
// iTween's do, from where the object stands; easing is linear only.
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        linear,
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong,
    }

    Vector3[] path;
    bool rotating, isLocal, orientToPath;
    Vector3 fromAngles, turn;
    float length, duration, progress;
    int direction = 1;
    LoopType loopType;
    string onComplete;
    GameObject onCompleteTarget;

    /// <summary>Keys are read without regard to case.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
            table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Vector3[] nodes = (Vector3[])args["path"];
        iTween tween = Launch(target, args, false);
        tween.path = new[] { target.transform.position }.Concat(nodes).ToArray();
        for (int i = 1; i < tween.path.Length; i++)
            tween.length += Vector3.Distance(tween.path[i - 1], tween.path[i]);
        tween.orientToPath = args["orienttopath"] is true;
        tween.duration = args.ContainsKey("speed") ? tween.length / Convert.ToSingle(args["speed"]) : Convert.ToSingle(args["time"]);
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        iTween tween = Launch(target, args, true);
        tween.isLocal = args["isLocal"] is true;
        tween.fromAngles = tween.isLocal ? target.transform.localEulerAngles : target.transform.eulerAngles;
        Vector3 to = (Vector3)args["rotation"];
        tween.turn = new Vector3(Mathf.DeltaAngle(tween.fromAngles.x, to.x), Mathf.DeltaAngle(tween.fromAngles.y, to.y), Mathf.DeltaAngle(tween.fromAngles.z, to.z));
        tween.duration = args.ContainsKey("speed") ? tween.turn.magnitude / Convert.ToSingle(args["speed"]) : Convert.ToSingle(args["time"]);
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
            Destroy(tween);
    }

    static iTween Launch(GameObject target, Hashtable args, bool rotating)
    {
        foreach (var running in target.GetComponents<iTween>().Where(t => t.rotating == rotating))
            Destroy(running);
        iTween tween = target.AddComponent<iTween>();
        tween.rotating = rotating;
        tween.loopType = args["looptype"] is LoopType loop ? loop : LoopType.none;
        tween.onComplete = args["oncomplete"] as string;
        tween.onCompleteTarget = args["oncompletetarget"] as GameObject ?? target;
        return tween;
    }

    void Update()
    {
        progress += direction * (duration > 0 ? Time.deltaTime / duration : 1);
        bool atEnd = progress >= 1 || progress <= 0;
        progress = Mathf.Clamp01(progress);
        Apply();
        if (!atEnd)
            return;
        if (loopType == LoopType.loop)
            progress = 0;
        else if (loopType == LoopType.pingPong)
            direction = -direction;
        else
        {
            Destroy(this);
            if (onComplete != null)
                onCompleteTarget.SendMessage(onComplete);
        }
    }

    void Apply()
    {
        if (rotating)
        {
            Vector3 angles = fromAngles + turn * progress;
            if (isLocal)
                transform.localEulerAngles = angles;
            else
                transform.eulerAngles = angles;
            return;
        }
        float left = progress * length;
        Vector3 point = path[path.Length - 1];
        for (int i = 1; i < path.Length; i++)
        {
            float segment = Vector3.Distance(path[i - 1], path[i]);
            if (left <= segment && segment > 0)
            {
                point = Vector3.Lerp(path[i - 1], path[i], left / segment);
                break;
            }
            left -= segment;
        }
        if (orientToPath && point != transform.position)
            transform.forward = (point - transform.position) * direction;
        transform.position = point;
    }
}
