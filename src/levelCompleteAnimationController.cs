/*
 * Loads localized sprites for the two level-complete animation images; when the animation calls
 * onFinish, it tells the parent GameController and destroys itself.
 */
using UnityEngine;

public class levelCompleteAnimationController : MonoBehaviour {

	public GameObject awsome;
	public GameObject resqued;

	// Use this for initialization
	void Start () {
		awsome.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> (LocalizationManager.GetString("awsome_sprite"));
		resqued.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite> (LocalizationManager.GetString("resqued_sprite"));
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Reports first and destroys itself after, so the GameController callback runs while this
	/// object still exists.
	/// </summary>
	public void onFinish() {
		GameController c = GetComponentInParent<GameController> ();
		c.onInitialLevelCompleteAnimationFinished ();
		Destroy (gameObject);
	}
}
