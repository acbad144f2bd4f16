using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One buyable boost of the pre-game popup (item 1 moves, 2 tnt, 3 colorizer). Once placed in a slot it
/// is turned off until the slot gives it back.
/// </summary>
public class localOffersButton : MonoBehaviour {
	public int item;

	private bool on = true;

	public void onClick() {
		if (on && GetComponentInParent<pregamePopupController>().SelectItem(item)) {
			on = false;
			GetComponent<Image>().color = new Color(1, 1, 1, 0.5f);
		}
	}

	public void TurnOn() {
		on = true;
		GetComponent<Image>().color = new Color(1, 1, 1, 1);
	}
}
