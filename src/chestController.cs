/*
 * Shows one star-gated chest on the map and lets the player open it. SetTotalStars picks one of
 * three looks: not enough stars (progress label, closed sprite, no button, cloud or animation),
 * enough stars but still closed per ChestsManager (animated closed chest with button and cloud),
 * or already opened. onOpenChest switches to the opened look, asks the parent map list for an
 * explosion at the chest, records the opening in ChestsManager and passes the returned chest index
 * to the parent scene controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class chestController : MonoBehaviour 
{
	public Text lbl_stars;

	public Image img_stars_container;

	public Image img_chest;

	public Sprite closed;
	public Sprite opened;

	public Button btn_open;

	public RawImage cloud;
	public int requiredstars;

	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}

	public void SetTotalStars(int tot)
	{
		if (tot < requiredstars) {
			lbl_stars.text = tot.ToString ()+"/"+requiredstars.ToString ();
			img_chest.sprite = closed;
			img_chest.GetComponent<Animator> ().enabled = false;
			btn_open.gameObject.SetActive (false);
			cloud.gameObject.SetActive (false);

		} else {
			// The label is capped at the requirement, so 15 stars against a chest needing 12 reads
			// 12/12.
			lbl_stars.text = requiredstars.ToString ()+"/"+requiredstars.ToString ();

			if (ChestsManager.Instance.isOpened (requiredstars)) {
				img_chest.sprite = opened;
				btn_open.gameObject.SetActive (false);
				img_chest.GetComponent<Animator> ().enabled = false;
				cloud.gameObject.SetActive (false);
			} else {
				btn_open.gameObject.SetActive (true);
				img_chest.sprite = closed;
				img_chest.GetComponent<Animator> ().enabled = true;
				cloud.gameObject.SetActive (true);
			}
		}
	}

	public void onOpenChest()
	{
		btn_open.gameObject.SetActive (false);
		img_chest.GetComponent<Animator> ().enabled = false;
		img_chest.sprite = opened;

		img_chest.transform.localPosition = Vector3.zero;

		cloud.gameObject.SetActive (false);

		GetComponentInParent<mapListController> ().openChestExplosion (gameObject.GetComponent<RectTransform>().anchoredPosition);
		int chestindex = ChestsManager.Instance.OpenChest (requiredstars);

		mapSceneController controller = GetComponentInParent<mapSceneController> ();
		controller.OpenChest (chestindex);

	}
}
