/*
 * One day tile of the daily bonus popup, filled entirely by Make from
 * dailyBonusPopController.setIndex.
 */
using UnityEngine;
using UnityEngine.UI;

public class dailyBonusItemController : MonoBehaviour {
	public Text lbl_day;
	public Text lbl_day_title;
	public Text lbl_count;
	public Image img_main;
	public Image img_down;
	public Image img_icon;
	public Sprite main_on;
	public Sprite main_off;
	public Sprite down_on;
	public Sprite down_off;
	public Sprite ticket_on;
	public Sprite ticket_off;
	public Sprite coin_on;
	public Sprite coin_off;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	/// <summary>
	/// active picks the "on" or "off" variant of all three sprites. isCoins picks a coin or ticket
	/// icon, and count is shown as plain text.
	/// </summary>
	public void Make(int day,bool active,int count,bool isCoins)
	{
		lbl_day_title.text = LocalizationManager.GetString ("day");
		lbl_day.text = day.ToString ();
		lbl_count.text = count.ToString ();
		img_main.sprite = active ? main_on : main_off;
		img_down.sprite = active ? down_on : down_off;
		if (isCoins) {
			img_icon.sprite = active ? coin_on : coin_off;
		} else {
			img_icon.sprite = active ? ticket_on : ticket_off;
		}
	}
}
