// Stand-in for the CameraAnchor script (anchors an object to the camera view); only the offset Mover sets.
using UnityEngine;

public class CameraAnchor : MonoBehaviour {
	public Vector3 anchorOffset;
}
