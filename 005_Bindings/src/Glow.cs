/*
 * Component whose Start and Update are empty, adding no behaviour.
 */
using UnityEngine;

public class Glow : MonoBehaviour {

	void Start () {
			
	}
	
	void Update () {
			
	}
}
