/*
 * Holds one map segment: setting Index loads the prefab maps/map_<index> from Resources,
 * instantiates it under this object and hands listController to its proxy, so listController has
 * to be set first.
 */
using UnityEngine;
using UnityEngine.UI;

public class mapItemController : MonoBehaviour 
{
	public Image theImage;

	private int index;

	public mapListController listController;

	public int Index {
		get {
			return index;
		}
		set {
			index = value;
			Object pr = Resources.Load ("maps/map_"+index.ToString());
			GameObject mapInstance = (GameObject)Instantiate(pr, this.gameObject.transform,false);
			mapInstance.GetComponent<mapPrefabProxy> ().listController = listController;
		}
	}


	// Use this for initialization
	void Start () 
	{

	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
