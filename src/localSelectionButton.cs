using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One boost slot of the pre-game popup: empty, holding a chosen boost (1 moves, 2 tnt, 3 colorizer), or
/// locked below its unlock level. Tapping a filled slot gives the boost back.
/// </summary>
public class localSelectionButton : MonoBehaviour {
	public Image img_item;
	public GameObject img_lock;
	public Sprite[] items;
	public int unlockLevel;

	private int selection;
	private bool locked;

	public int Selection {
		get { return selection; }
		set {
			selection = value;
			img_item.sprite = items[value];
		}
	}

	public bool Locked {
		set {
			locked = value;
			img_lock.SetActive(value);
		}
	}

	public bool isUsable {
		get { return !locked && selection == 0; }
	}

	public void onClick() {
		if (selection > 0) {
			int item = selection;
			Selection = 0;
			GetComponentInParent<pregamePopupController>().UnSelectItem(item);
		}
	}
}
