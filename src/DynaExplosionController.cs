using UnityEngine;

/// <summary>
/// Blast of a dynamite, drawn in the colour of the piece it hits.
/// </summary>
public class DynaExplosionController : MonoBehaviour {
	public void setColor(crashHex.crashHexColor color) {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("buddies/explosion" + (int)color);
	}
}
