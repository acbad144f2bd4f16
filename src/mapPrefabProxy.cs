using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Forwards selections from map prefabs loaded from resources, which cannot reference the list
/// controller in the scene.
/// </summary>
public class mapPrefabProxy : MonoBehaviour {

	public mapListController listController;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void onSelect(int index)
	{
		listController.onLevelSelect (index);
	}
}
