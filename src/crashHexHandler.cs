using UnityEngine;

/// <summary>
/// Base of the piece shown in a board cell. A removal that only hits the cell's ice breaks the ice and
/// keeps the piece; any other removal takes the piece off the cell.
/// </summary>
public abstract class crashHexHandler : MonoBehaviour {
	public crashHex hex;

	public virtual void setColor(crashHex.crashHexColor color) {
	}

	public virtual void Destroy() {
		if (hex.removeReason == crashHex.removeHexReason.removeReasonFrozen) {
			hex.Frozen = false;
			hex.playsRemoveAnimation = false;
		} else {
			Remove();
		}
	}

	/// <summary>
	/// Lowers the floor the move asked for and empties the cell at once; plain pieces override this
	/// with their explosion.
	/// </summary>
	protected virtual void Remove() {
		hex.ShowStars();
		hex.Clear();
		hex.playsRemoveAnimation = false;
	}

	/// <summary>
	/// Plays a one-shot effect of the game controller on the cell.
	/// </summary>
	protected void PlayEffect(GameObject prefab) {
		GameObject fx = Instantiate(prefab);
		fx.transform.SetParent(hex.colorContainerNode.transform, false);
	}

	public virtual void Select() {
	}

	public virtual void Deselect() {
	}

	public virtual void Hide() {
	}

	public virtual void Show() {
	}
}
