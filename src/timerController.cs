using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Timer piece: counts down one per move; at zero it goes off once, freezing the cells it is given.
/// </summary>
public class timerController : crashHexHandler {
	public TextMesh lbl_counter;

	public override void setColor(crashHex.crashHexColor color) {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("buddies/timer" + (int)color);
	}

	public void SetCounter(int count) {
		lbl_counter.text = count.ToString();
	}

	public void Explode(List<crashHex> toFreeze) {
		foreach (crashHex h in toFreeze) {
			h.Frozen = true;
			h.AnimateNet(hex);
		}
		// Spent, it becomes a plain piece of its colour.
		hex.Timer = -1;
	}

	protected override void Remove() {
		PlayEffect(hex.controller.timerRemovePrefab);
		base.Remove();
	}
}
