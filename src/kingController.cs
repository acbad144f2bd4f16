using UnityEngine;

/// <summary>
/// Marker on a cell that needs a longer chain; shows how many pieces it needs.
/// </summary>
public class kingController : MonoBehaviour {
	public TextMesh lbl_size;

	public void setKingSize(int required) {
		lbl_size.text = required.ToString();
	}
}
