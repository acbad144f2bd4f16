using UnityEngine;

/// <summary>
/// Diamond piece, made by a chain of eight or more; when hit it clears the chain's colour.
/// </summary>
public class diamondController : crashHexHandler {
	protected override void Remove() {
		PlayEffect(hex.controller.diamondRemovePrefab);
		base.Remove();
	}
}
