using UnityEngine;

/// <summary>
/// Root of every popup; knows the stack it was pushed on.
/// </summary>
public class NavigationItem : MonoBehaviour {
	[System.NonSerialized] public NavigationController navigationController;
	[System.NonSerialized] public bool leaving;
}
