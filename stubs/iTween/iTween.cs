// Stand-in for the iTween library: working linear value tweens and position shakes, run by an
// iTween component added to the target.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    private float time;
    private float elapsed;

    private float from;
    private float to;
    private Action<float> onUpdate;

    private bool shake;
    private Vector3 amount;
    private Vector3 origin;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void ValueTo(GameObject target, Hashtable args)
    {
        iTween tween = target.AddComponent<iTween>();
        tween.from = Convert.ToSingle(args["from"]);
        tween.to = Convert.ToSingle(args["to"]);
        tween.time = Convert.ToSingle(args["time"]);
        tween.onUpdate = args["onUpdate"] as Action<float>;
    }

    public static void ShakePosition(GameObject target, Vector3 amount, float time)
    {
        Vector3 origin = target.transform.localPosition;
        // A shake already running has moved the target, so its rest position is taken over.
        foreach (iTween running in target.GetComponents<iTween>())
        {
            if (running.shake && running.enabled)
            {
                origin = running.origin;
            }
        }

        iTween tween = target.AddComponent<iTween>();
        tween.shake = true;
        tween.amount = amount;
        tween.time = time;
        tween.origin = origin;
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in target.GetComponents<iTween>())
        {
            tween.Finish(false);
        }
    }

    private void Update()
    {
        elapsed += Time.deltaTime;
        if (elapsed >= time)
        {
            Finish(true);
            return;
        }

        if (shake)
        {
            transform.localPosition = origin + new Vector3(
                UnityEngine.Random.Range(-amount.x, amount.x),
                UnityEngine.Random.Range(-amount.y, amount.y),
                UnityEngine.Random.Range(-amount.z, amount.z));
        }
        else if (onUpdate != null)
        {
            onUpdate(Mathf.Lerp(from, to, elapsed / time));
        }
    }

    /// <summary>
    /// A shake always puts the target back; a value tween reports its final value only when it ran
    /// to the end.
    /// </summary>
    private void Finish(bool completed)
    {
        if (!enabled)
        {
            return;
        }

        enabled = false;
        if (shake)
        {
            transform.localPosition = origin;
        }
        else if (completed && onUpdate != null)
        {
            onUpdate(to);
        }
        Destroy(this);
    }
}
