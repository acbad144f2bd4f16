using UnityEngine;

/// <summary>
/// Rock piece: each removal next to it takes one level of height, and at 0 it is gone.
/// </summary>
public class rockController : crashHexHandler {

	public void setHeight(int height) {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("buddies/rock" + height);
	}

	protected override void Remove() {
		PlayEffect(hex.controller.rockRemovePrefab);
		hex.playsRemoveAnimation = false;
		hex.Rock = hex.Rock - 1;
	}
}
