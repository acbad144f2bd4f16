/*
 * Sets any AudioSource on the object to the saved effects volume. It then destroys the GameObject
 * once its own particle system and every child system are no longer alive.
 */
using UnityEngine;

public class ParticleSystemAutoDestroy : MonoBehaviour
{
    ParticleSystem ps;
    ParticleSystem[] childeps;
    bool[] allIsOver;

    public void Start()
    {
        AudioSource audiosrc = GetComponent<AudioSource>();
        if (audiosrc != null)
        {
            audiosrc.volume = PlayerPrefs.GetFloat("effectsVol", 0.5f);
        }

        ps = GetComponent<ParticleSystem>();
        childeps = GetComponentsInChildren<ParticleSystem>();
        // Slot 0 tracks the root system and slots 1 to n track childeps. GetComponentsInChildren
        // also returns the object's own ParticleSystem, so the root is checked in both places.
        allIsOver = new bool[childeps.Length + 1];
        for (int i = 0; i < allIsOver.Length; ++i)
        {
            allIsOver[i] = false;
        }
    }

    public void Update()
    {
        // Flags are only ever set and never cleared, so a system that has once been seen dead
        // stays counted as finished.
        if (ps && !ps.IsAlive()) { allIsOver[0] = true; }
        for (int i = 0; i < childeps.Length; ++i)
        {
            if (!childeps[i].IsAlive()) { allIsOver[i+1] = true; }
        }

        bool allOver = true;
        foreach (bool b in allIsOver)
        {
            if (!b) { allOver = false; break; }
        }

        if (allOver)
        {
            Destroy(gameObject);
        }
    }
}
