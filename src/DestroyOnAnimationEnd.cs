using UnityEngine;

/// <summary>
/// Removes its own GameObject when onFinished is called, e.g. from an animation event.
/// </summary>
public class DestroyOnAnimationEnd : MonoBehaviour {

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Meant to be called at the end of the animation; destroys the whole object.
    /// </summary>
    public void onFinished()
    {
        Destroy(gameObject);
    }
}
