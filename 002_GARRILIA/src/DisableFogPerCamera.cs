/*
 * Turns scene fog off while this camera renders and restores the previous fog setting afterward.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class DisableFogPerCamera : MonoBehaviour
{
	private bool revertFogState;
	
	void OnPreRender()
	{
		revertFogState = RenderSettings.fog;
		RenderSettings.fog = false;
	}
	
	void OnPostRender()
	{
		RenderSettings.fog = revertFogState;
	}
}
