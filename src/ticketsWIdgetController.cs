using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the tokens the player holds.
/// </summary>
public class ticketsWIdgetController : MonoBehaviour {
	public Text lbl_tickets;

	void Update() {
		lbl_tickets.text = TockensManager.Instance.CurrentTockens.ToString();
	}
}
