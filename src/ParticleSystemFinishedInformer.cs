/*
 * Tells registered listeners when this object's particle systems stop after having played. The
 * root system must first be seen playing; the callbacks then fire on the first frame where the
 * root and every child system report not playing. The listener list is created in Start, so
 * AddListener has to be called after Start has run.
 */
using System.Collections.Generic;
using UnityEngine;

public class ParticleSystemFinishedInformer : MonoBehaviour
{
    public interface ParticleSystemFinishedListener
    {
        void onParticleSystemFinished(ParticleSystem ps);
    }

    ParticleSystem ps;
    ParticleSystem[] childeps;
    bool[] allIsOver;
    List<ParticleSystemFinishedListener> delegates;
    bool hasStarted;

    public void Start()
    {
        hasStarted = false;
        ps = GetComponent<ParticleSystem>();
        childeps = GetComponentsInChildren<ParticleSystem>();
        allIsOver = new bool[childeps.Length + 1];
        for (int i = 0; i < allIsOver.Length; ++i)
        {
            allIsOver[i] = false;
        }

        delegates = new List<ParticleSystemFinishedListener>();
    }

    public void Update()
    {
        // The flags are rebuilt every frame, so a system that starts playing again loses its
        // finished state.
        for (int i = 0; i < allIsOver.Length; ++i)
        {
            allIsOver[i] = false;
        }

        if (ps)
        {
            // hasStarted is set on the first frame the root system plays. Without a root
            // ParticleSystem it never becomes true, and no notification fires.
            if (ps.isPlaying)
            {
                hasStarted = true;
            } else if (hasStarted)
            {
                allIsOver[0] = true;
            }
        }
        for (int i = 0; i < childeps.Length; ++i)
        {
            // A destroyed child keeps its flag false, which keeps allOver false.
            if ((childeps[i]) && !childeps[i].isPlaying) { allIsOver[i + 1] = true; }
        }

        bool allOver = true;
        foreach (bool b in allIsOver)
        {
            if (!b) { allOver = false; break; }
        }

        if (allOver && hasStarted)
        {
            // The flag is reset before the callbacks run, so they fire once per play. A listener
            // must not add or remove listeners from inside the callback, because the list is being
            // enumerated.
            hasStarted = false;
            foreach (ParticleSystemFinishedListener listener in delegates)
            {
                listener.onParticleSystemFinished(ps);
            }
        }
    }

    public void AddListener(ParticleSystemFinishedListener listener)
    {
        delegates.Add(listener);
    }

    public void RemoveListener(ParticleSystemFinishedListener listener)
    {
        delegates.Remove(listener);
    }
}
