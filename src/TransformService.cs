using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Runs the Actions tweens for callers that have no behaviour of their own to run them on. The
/// runner lives in the current scene and is made again after a scene load.
/// </summary>
public static class TransformService
{
    static MonoBehaviour runner;

    public static void Zoom(Transform target, Vector3 scale, float duration, Action<bool> done = null)
    {
        Run(Actions._ZoomTo(target.gameObject, scale, duration, Done(done)));
    }

    public static void Fade(ParticleSystem target, float alpha, float duration, Action<bool> done = null)
    {
        Run(Actions._FadeTo(target, alpha, duration, Done(done)));
    }

    public static void Rotate(Transform target, Quaternion rotation, float duration, Action<bool> done)
    {
        Run(Actions._RotateTo(target.gameObject, rotation, duration, Done(done)));
    }

    static void Run(IEnumerator routine)
    {
        if (runner == null)
        {
            runner = new GameObject("TransformService").AddComponent<Actions>();
        }
        runner.StartCoroutine(routine);
    }

    static Action Done(Action<bool> done)
    {
        return () =>
        {
            if (done != null)
            {
                done(true);
            }
        };
    }
}
