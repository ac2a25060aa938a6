/*
 * Bubble with three states: normal, marked and popped. Mark swaps to the alternate mesh and
 * enables the component, so Update reverts it 0.166 s later unless Mark is called again;
 * FallingBall re-marks bubbles in range every frame. Disable makes the marked look permanent,
 * animates the mesh away and finally deactivates the object.
 */
using UnityEngine;
using System.Collections;

[SelectionBase]
public class FallingBallBubble : MonoBehaviour {

	private float unmarkTime;
	private Collider2D collider;
	private bool disabled = false;
	public GameObject mainMeshObject;
	public GameObject mainMeshToDisableObject;
	private Transform mainMeshToDisableTrans;

	void Awake()
	{
		// Fallbacks take the third and second children when the fields are not assigned.
		if (mainMeshToDisableObject == null)
			mainMeshToDisableObject = transform.GetChild(2).gameObject;

		if (mainMeshObject == null)
			mainMeshObject = transform.GetChild(1).gameObject;

		mainMeshToDisableTrans = mainMeshToDisableObject.transform;
		collider = GetComponent<Collider2D>();
		Unmark();
	}

	public bool IsMarked
	{
		get { return mainMeshToDisableObject.activeSelf;}
	}

	public void Mark()
	{
		mainMeshToDisableObject.SetActive(true);
		mainMeshObject.SetActive(false);
		unmarkTime = Time.time + 0.166f;
		// The component's enabled flag serves as the unmark timer; Unmark switches it off.
		enabled = true;
	}

	public void Unmark(bool hard = false)
	{
		// Once popped, the bubble keeps its marked look.
		if (disabled)
			return;

		mainMeshToDisableObject.SetActive(false);
		mainMeshObject.SetActive(true);
		enabled = false;
	}

	void Update()
	{
		if (Time.time > unmarkTime)
		{
			Unmark();
		}
	}

	public void Disable()
	{
		if (disabled)
			return;

		if (!IsMarked)
			Mark ();

		disabled = true;
		StartCoroutine("DisableCor");


	}

	IEnumerator DisableCor()
	{
		// The collider goes off first so the bubble takes no further contacts while animating.
		collider.enabled = false;

		float factor = 0;
		float speed = 4f;
		do
		{
			// Moves along z at 80 units per second; speed drops by 9 per second until it falls
			// below 0.66, and the loop ends once factor reaches 1.
			mainMeshToDisableTrans.Translate(0, 0, 80 * Time.deltaTime);
			yield return null;
			factor += speed * Time.deltaTime;
			if (speed>0.66f)
				speed -= 9f*Time.deltaTime;
		}
		while (factor<1);

		gameObject.SetActive(false);
	}


}
