using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Power-up button of the game screen: its count badge and its armed highlight.
/// </summary>
public class powerupsButton : MonoBehaviour {
	public Text lbl_count;
	public GameObject img_on;

	void Awake() {
		TurnOff();
	}

	public void setCount(int n) {
		lbl_count.text = n.ToString();
	}

	public void TurnOn() {
		img_on.SetActive(true);
	}

	public void TurnOff() {
		img_on.SetActive(false);
	}
}
