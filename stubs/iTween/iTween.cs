// Stand-in for iTween, written for this project's callers: MoveTo moves an object along a "path" of points (a
// Catmull-Rom curve through them, as iTween draws paths) over "time" seconds with the "easetype", frame by frame.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, linear }

    private Vector3[] path;
    private float duration;
    private float elapsed;
    private EaseType easeType;

    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var tween = target.AddComponent<iTween>();
        tween.path = (Vector3[])args["path"];
        tween.duration = args.ContainsKey("time") ? System.Convert.ToSingle(args["time"]) : 1f;
        tween.easeType = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.easeOutQuad;
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        float t = duration > 0f ? Mathf.Clamp01(elapsed / duration) : 1f;
        transform.position = PointOnPath(Ease(t));
        if (t >= 1f) Destroy(this);
    }

    private float Ease(float t)
    {
        switch (easeType)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            default: return t;
        }
    }

    /// <summary>The point at t (0..1) of a Catmull-Rom curve through the path, its ends repeated.</summary>
    private Vector3 PointOnPath(float t)
    {
        int sections = path.Length - 1;
        if (sections < 1) return path[0];
        int section = Mathf.Min(Mathf.FloorToInt(t * sections), sections - 1);
        float u = t * sections - section;
        Vector3 a = path[Mathf.Max(section - 1, 0)], b = path[section], c = path[section + 1], d = path[Mathf.Min(section + 2, sections)];
        return 0.5f * ((2f * b) + (-a + c) * u + (2f * a - 5f * b + 4f * c - d) * u * u + (-a + 3f * b - 3f * c + d) * u * u * u);
    }
}
