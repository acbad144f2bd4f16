/*
 * Plays one-shot sound effects through the AudioSource on its own object, which survives scene
 * loads and is reached through a static instance. Volume comes from the saved effectsVol
 * preference.
 */
using UnityEngine;

public class SoundEffectsManager : MonoBehaviour {

    /// <summary>
    /// Stays null until an instance wakes, and each Awake overwrites it with the newest object.
    /// </summary>
    private static SoundEffectsManager m_instance;

    public static SoundEffectsManager Instance {
        get {
            return m_instance;
        }
    }

    public AudioSource Music {
        get {
            return GetComponent<AudioSource>();
        }
    }

    // Use this for initialization
    void Awake() {
        m_instance = this;
        DontDestroyOnLoad(this.gameObject);
        Volume = PlayerPrefs.GetFloat("effectsVol", 0.5f);
    }

    // Use this for initialization
    void Start () {
        Music.loop = false;
    }

    public float Volume
    {
        get {
            return Music.volume;
        }
        set {
            Music.volume = value;
        }
    }

    public void PlayEffect(AudioClip clip) {
        // Rereads the preference on every play, so a saved volume change applies to the next
        // effect; the default is 0.5.
        Volume = PlayerPrefs.GetFloat("effectsVol", 0.5f);
        Music.PlayOneShot(clip);
    }
}
