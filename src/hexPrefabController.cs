using UnityEngine;

/// <summary>
/// The nodes of one board cell, handed to its crashHex by crashMap.
/// </summary>
public class hexPrefabController : MonoBehaviour {
	public GameObject hexNode;
	public GameObject hexSelNode;
	public GameObject colorContainerNode;
	public GameObject scoreNode;
	public GameObject joinNode;
}
