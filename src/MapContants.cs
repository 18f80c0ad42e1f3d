/*
 * Empty component whose Start and Update do nothing.
 */
using UnityEngine;

public class MapContants : MonoBehaviour {

	void Start () {
	
	}
	
	void Update () {
	
	}
}
