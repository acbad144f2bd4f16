using UnityEngine;

/// <summary>
/// Relays the end of the no-moves animation to the game controller, then removes itself.
/// </summary>
public class noMovesAnimationController : MonoBehaviour {
	public void onNoMovesAnimationFinished() {
		GameController c = GetComponentInParent<GameController>();
		c.onNoMovesAnimationFinished();
		Destroy(gameObject);
	}
}
