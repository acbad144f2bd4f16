/*
 * Drives one level button on the map. At Start it labels the button with its 1-based levelIndex,
 * asks ScoreManager about the matching 0-based level for stars and unlock state, and picks bright
 * or blank sprites to match. A tap forwards the 0-based index to the parent map list. The four
 * sprites are static, loaded lazily from Resources on first request and then shared by every
 * button. An optional friend photo frame appears while Thefriend is non-null.
 */
using UnityEngine;
using UnityEngine.UI;

public class mapButtonController : MonoBehaviour 
{
	private static Sprite starenabled = null;
	private static Sprite stardisabled = null;

	private static Sprite buttonBright = null;
	private static Sprite buttonOff = null;

	public static Sprite StarEnabled()
	{
		if (starenabled == null) {
			starenabled = Resources.Load<Sprite> ("maps/starBright");
		}
		return starenabled;
	}

	public static Sprite StarDisabled()
	{
		if (stardisabled == null) {
			stardisabled = Resources.Load<Sprite> ("maps/starBlank");
		}
		return stardisabled;
	}

	public static Sprite ButtonBright()
	{
		if (buttonBright == null) {
			buttonBright = Resources.Load<Sprite> ("maps/mapPointBright");
		}
		return buttonBright;
	}

	public static Sprite ButtonOff()
	{
		if (buttonOff == null) {
			buttonOff = Resources.Load<Sprite> ("maps/mapPointBlank");
		}
		return buttonOff;
	}

	public Text lbl_level;

	public Button btn_main;

	public Image img_star1;
	public Image img_star2;
	public Image img_star3;

	public Image img_frame;
	public Image img_photo;
	public Image img_frametop;



	public int levelIndex;
	/// <summary>
	/// Setting the property shows or hides the photo frame right away; Start makes the same choice
	/// so a friend assigned before Start still appears.
	/// </summary>
	public Friend Thefriend{
		get{
			return thefriend;
		}
		set{
			thefriend = value;
			if (thefriend != null) {
				ShowFriend ();
			} else {
				HideFriend ();
			}
		}
	}

	private Friend thefriend;
	// Use this for initialization
	void Start () 
	{
		if (thefriend == null) {
			HideFriend ();
		} else {
			ShowFriend ();
		}
		lbl_level.text = levelIndex.ToString ();

		// Button 1 queries ScoreManager with level 0.
		int stars = ScoreManager.Instance.StarsForLevel (levelIndex-1);
		bool active = ScoreManager.Instance.isLevelUnlocked (levelIndex - 1);

		if (active) {
			btn_main.GetComponent<Image> ().sprite = ButtonBright ();
			// Stars fill left to right: with 2 stars, star1 and star2 get the bright sprite and
			// star3 the blank one.
			img_star1.GetComponent<Image>().sprite = (stars < 1) ? StarDisabled () : StarEnabled ();
			img_star2.GetComponent<Image>().sprite = (stars < 2) ? StarDisabled () : StarEnabled ();
			img_star3.GetComponent<Image>().sprite = (stars < 3) ? StarDisabled () : StarEnabled ();

			img_star1.gameObject.SetActive (true);
			img_star2.gameObject.SetActive (true);
			img_star3.gameObject.SetActive (true);
		} else {
			// Locked levels get the blank button and hide all three stars regardless of score.
			btn_main.GetComponent<Image> ().sprite = ButtonOff ();

			img_star1.gameObject.SetActive (false);
			img_star2.gameObject.SetActive (false);
			img_star3.gameObject.SetActive (false);
		}
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void onSelect()
	{
		SoundEffectsManager.Instance.PlayEffect (Resources.Load<AudioClip> ("sounds/tap"));
		mapListController parent = GetComponentInParent<mapListController> ();
		// Converted back to 0-based before reaching the list controller.
		parent.onLevelSelect(levelIndex-1);
	}

	private void ShowFriend()
	{
		img_frame.gameObject.SetActive (true);
		img_photo.gameObject.SetActive (true);
		img_frametop.gameObject.SetActive (true);

		img_photo.sprite = thefriend.PictureImage;
	}

	private void HideFriend()
	{
		img_frame.gameObject.SetActive (false);
		img_photo.gameObject.SetActive (false);
		img_frametop.gameObject.SetActive (false);
	}
}
