/*
 * Holds coins and hearts references; its Start and Update are empty.
 */
using UnityEngine;

public class mapWidgetsAdjuster : MonoBehaviour {

    public GameObject coins;
    public GameObject hearts;

    void Start () {
		
	}
	
	void Update () {
		
	}
}
