using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps the Image's alpha as designed, so fades scale it instead of replacing it.
/// </summary>
public class alphaController : MonoBehaviour {
	public float originalAlpha;

	void Awake() {
		originalAlpha = GetComponent<Image>().color.a;
	}
}
