using UnityEngine;
using UnityEngine.UI;

public class connectionsWidgetController : MonoBehaviour {
	public Image bar;
	public Image jewel;
	public Image dynamite;
	public Image jewelGlow;
	public Image dynamiteGlow;
	public Image hand;

	// Use this for initialization
	void Start () {
		// Out-of-range values are clamped, so 1 shows as 2, the empty state.
		setProgress (1);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	// progress - int between 2 and 8
	// example 
	// 2 -> progresbar is empty dynamite and jewell are dark
	// 6 -> progressbar is two thirds full , dynamite is full white
	// 8-> progreebar is full jewell is in white
	public void setProgress(int progress)
	{
		// Inactive icons are about 59% opaque.
		Color inactiveColor = new Color (1f, 1f, 1f, 147f/250f);
		Color activeColor = new Color (1f, 1f, 1f, 1f);
		if (progress > 8)
			progress = 8;
		if (progress < 2)
			progress = 2;
		bar.transform.localScale = new Vector3 ((progress - 2f)/6f, 1f, 1f);
		jewelGlow.gameObject.SetActive (progress == 8);
		jewel.GetComponent<Image>().color = (progress == 8) ? activeColor : inactiveColor;
		// The dynamite lights up only from 6 to 7; at 8 the jewel takes over.
		dynamiteGlow.gameObject.SetActive (progress >= 6  && progress < 8);
		dynamite.GetComponent<Image>().color = (progress >= 6 && progress < 8 ) ? activeColor : inactiveColor;
		RectTransform trans = bar.GetComponent<RectTransform> ();
		// Puts the hand at the filled end of the bar, e.g. 5 puts it halfway along.
		hand.GetComponent<RectTransform> ().localPosition = new Vector2 (trans.rect.width * (progress - 2)/6f - trans.rect.xMin - trans.rect.width/2f, trans.rect.yMin);
	}
}
