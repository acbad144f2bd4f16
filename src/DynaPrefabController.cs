using UnityEngine;

/// <summary>
/// Dynamite piece, made by a chain of six or seven and aimed along the chain.
/// </summary>
public class DynaPrefabController : crashHexHandler {

	public override void setColor(crashHex.crashHexColor color) {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("buddies/dynamite" + (int)color);
	}

	/// <summary>
	/// direction is a normalized hex direction, 0 to 5, a sixth of a turn each.
	/// </summary>
	public void setDirection(int direction) {
		transform.localEulerAngles = new Vector3(0, 0, -60f * direction);
	}
}
