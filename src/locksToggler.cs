/*
 * Shows or hides a lock image for one world by scaling it to one or zero. Check takes the world's
 * state from WorldsManager. isUnlockedImage inverts the mapping, so two toggles with the same
 * worldIndex and opposite flags always show opposite states.
 */
using UnityEngine;

public class locksToggler : MonoBehaviour 
{
	public int worldIndex;
	public bool isUnlockedImage;

	// Use this for initialization
	void Start () 
	{
	
	}

	public void Check()
	{
		if (WorldsManager.Instance.isWorldComplete (worldIndex)) {
			gameObject.transform.localScale = isUnlockedImage? Vector3.one : Vector3.zero;
		} else {
			gameObject.transform.localScale = isUnlockedImage? Vector3.zero : Vector3.one;
		}
	}

	public void MakeLocked(){
		gameObject.transform.localScale = isUnlockedImage? Vector3.zero : Vector3.one;
	}
		
	public void MakeUnlocked()
	{
		gameObject.transform.localScale = isUnlockedImage? Vector3.one : Vector3.zero;

	}
	// Update is called once per frame
	void Update ()
	{
	
	}
}
