using UnityEngine;

/// <summary>
/// The interactive icons: this object's children, shown through the Valvitix camera, where one
/// world unit is one screen pixel and the screen's centre is the origin. Each icon keeps its
/// place in pixels from the screen's bottom-left corner.
/// </summary>
public class PMInteractiveIconsManager : MonoBehaviour
{
	private static PMInteractiveIconsManager instance;
	
	public Vector2[] iconScreenPositions;
	
	void Awake()
	{
		instance = this;
	}
	
	public static void RepositionIcons()
	{
		if(instance == null)
			return;
		
		for(int i = 0; i < instance.transform.childCount; i++)
		{
			Transform icon = instance.transform.GetChild(i);
			icon.localPosition = new Vector3(
				instance.iconScreenPositions[i].x - Screen.width / 2f,
				instance.iconScreenPositions[i].y - Screen.height / 2f,
				icon.localPosition.z);
		}
	}
}
