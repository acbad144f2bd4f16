using UnityEngine;

/// <summary>
/// Junk piece: it takes no colour and breaks when a neighbour is removed.
/// </summary>
public class junkController : crashHexHandler {
	protected override void Remove() {
		PlayEffect(hex.controller.junkRemovePrefab);
		base.Remove();
	}
}
