using UnityEngine;

/// <summary>
/// The cross-promo shown through the Valvitix camera, where one world unit is one screen pixel; it
/// covers the whole screen.
/// </summary>
public class PMCrossPromoObject : MonoBehaviour
{
	public static PMCrossPromoObject Instance;
	
	void Awake()
	{
		Instance = this;
		UpdateSize();
	}
	
	public void UpdateSize()
	{
		transform.localScale = new Vector3(Screen.width, Screen.height, 1f);
	}
}
