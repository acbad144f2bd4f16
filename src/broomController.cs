using UnityEngine;
using DG.Tweening;

/// <summary>
/// Tnt (broom) piece, the counterpart of colorizerController: a coloured piece that carries a tnt for a
/// few moves. Removed in time, the tnt flies to the tnt button and is collected.
/// </summary>
public class broomController : crashHexHandler {
	public TextMesh lbl_count;

	public override void setColor(crashHex.crashHexColor color) {
		buddyController buddy = Buddy();
		if (buddy != null) {
			buddy.setColor(color);
		}
	}

	public override void Destroy() {
		if (!hex.Frozen && hex.controller.Status != GameController.LevelStatus.levelStatusSuccess) {
			// Index 0 of the power-up metrics counts tnts.
			hex.controller.levelMetrics.PowerupsCollected[0]++;
			PlayEffect(hex.controller.aquireBroomPrefab);
			GameObject tnt = Instantiate(hex.controller.simpleTntPrefab);
			tnt.transform.SetParent(hex.colorContainerNode.transform, false);
			Vector3[] corners = new Vector3[4];
			hex.controller.btn_brooms.GetComponent<RectTransform>().GetWorldCorners(corners);
			Vector3 w = Camera.main.ScreenToWorldPoint(new Vector3((corners[0].x + corners[2].x) / 2, corners[2].y, corners[0].z));
			Sequence seq = DOTween.Sequence();
			seq.Append(tnt.transform.DOMove(w, 1f, false).SetEase(Ease.OutQuad));
			seq.OnComplete(() => onDestroyAnimOk(tnt));
		}
		buddyController buddy = Buddy();
		if (buddy != null) {
			buddy.Destroy();
		}
	}

	private void onDestroyAnimOk(GameObject tnt) {
		Object.Destroy(tnt);
		SoundEffectsManager.Instance.PlayEffect(hex.controller.effectsClips[1]);
		hex.controller.btn_brooms.GetComponent<powerupsButton>().setCount(hex.controller.levelMetrics.CurrentPowerUps(0));
	}

	public override void Select() {
		if (Buddy() != null) {
			GetComponent<Animator>().SetTrigger("toBroomSelect");
		}
	}

	public override void Deselect() {
		if (Buddy() != null) {
			GetComponent<Animator>().SetTrigger("toBroomUnselect");
		}
	}

	public override void Hide() {
		buddyController buddy = Buddy();
		if (buddy != null) {
			buddy.Hide();
		}
	}

	public override void Show() {
		buddyController buddy = Buddy();
		if (buddy != null) {
			buddy.Show();
		}
	}

	public void setInitialBroom(int b) {
		GetComponent<Animator>().SetTrigger("toBroom");
	}

	public void setCurrentBroom(int b) {
		lbl_count.text = b.ToString();
	}

	/// <summary>
	/// Animation event at the end of the broom-loss clip: the piece goes back to a plain one.
	/// </summary>
	public void onBroomLost() {
		hex.Broomed = 0;
	}

	public void onShouldLooseBroom() {
		GetComponent<Animator>().SetTrigger("toBroomDisapear");
	}

	/// <summary>
	/// The companion plain piece on the same object, told of the current cell first.
	/// </summary>
	private buddyController Buddy() {
		buddyController buddy = GetComponent<buddyController>();
		if (buddy != null) {
			buddy.hex = hex;
		}
		return buddy;
	}
}
