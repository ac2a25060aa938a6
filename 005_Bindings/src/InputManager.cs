using UnityEngine;


public class InputManager : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Only the first hit collider is checked. Bricks must have colliders, and a main camera
		// must exist.
		if(Input.GetMouseButtonDown(0))
		{ 
			RaycastHit hit;
			if(Physics.Raycast( Camera.main.ScreenPointToRay(Input.mousePosition), out hit))
			{ 
				Brick b = hit.transform.GetComponent<Brick>();
				if(b != null)
					b.MarkAsBomb();
			}
		}
	}
}
