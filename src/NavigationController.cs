using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stack of popups on a canvas. Push shows an instantiated popup on top; WillPop tells that the top one
/// is leaving, so the stack counts as empty once only leaving popups remain; Pop removes the top one.
/// </summary>
public class NavigationController : MonoBehaviour {
	private List<NavigationItem> items = new List<NavigationItem>();

	public void Push(GameObject item) {
		Push(item, false);
	}

	public void Push(GameObject item, bool animated) {
		item.transform.SetParent(transform, false);
		NavigationItem ni = item.GetComponent<NavigationItem>();
		ni.navigationController = this;
		items.Add(ni);
	}

	public void WillPop() {
		if (items.Count > 0) {
			items[items.Count - 1].leaving = true;
		}
	}

	public void Pop() {
		if (items.Count > 0) {
			NavigationItem top = items[items.Count - 1];
			items.RemoveAt(items.Count - 1);
			Destroy(top.gameObject);
		}
	}

	public GameObject TopGameObject {
		get { return items.Count > 0 ? items[items.Count - 1].gameObject : null; }
	}

	public bool isEmpty() {
		foreach (NavigationItem i in items) {
			if (!i.leaving) {
				return false;
			}
		}
		return true;
	}
}
