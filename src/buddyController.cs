using UnityEngine;

/// <summary>
/// The plain coloured piece. Its removal plays the explosion state, whose onStarsPoint event lowers the
/// floor and whose end (Exploder) empties the cell.
/// </summary>
public class buddyController : crashHexHandler {

	public override void setColor(crashHex.crashHexColor color) {
		GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("buddies/buddy" + (int)color);
	}

	protected override void Remove() {
		// Transition 5 is the explosion; 1 to 4 are the idle variants.
		GetComponent<Animator>().SetInteger("transition", 5);
	}

	public void onStarsPoint() {
		hex.ShowStars();
	}

	public override void Select() {
		GetComponent<Animator>().SetBool("selected", true);
	}

	public override void Deselect() {
		GetComponent<Animator>().SetBool("selected", false);
	}

	public override void Hide() {
		GetComponent<SpriteRenderer>().enabled = false;
	}

	public override void Show() {
		GetComponent<SpriteRenderer>().enabled = true;
	}
}
