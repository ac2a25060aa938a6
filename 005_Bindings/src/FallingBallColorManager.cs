/*
 * Picks a background gradient pair from colors by the current level ID, pushes it into the
 * gradient material, and derives fog colors from it for the camera. It refreshes when LevelManager
 * reports a finished level load and raises OnColorChange when the chosen ID changes.
 */
using UnityEngine;

public class FallingBallColorManager : MonoBehaviour {

	public static FallingBallColorManager Instance{
		get{
			if(instance == null){
				// Looks the instance up lazily on first access and logs an error if the scene has
				// none.
				instance = FindObjectOfType(typeof(FallingBallColorManager)) as FallingBallColorManager;
				if (instance == null){
					Debug.LogError("[GalmeLor] FallingBallColorManager not found!");
				}
			}
			return instance;
		}
	}
	
	[System.Serializable]
	public class ColorSettings{
	    public Color gradientUp;
	    public Color gradientDown;
	}
	
	private int currentColorSettingsID = -1;
	public Material bgGradientMaterial;
	
	public System.Action OnColorChange;

	/// <summary>
	/// Wraps the level ID around the list: level 7 with 5 entries uses index 2.
	/// </summary>
	public ColorSettings CurrentColorSettings{ get { return colors[currentColorSettingsID%colors.Length]; } }

	private int lastColorSettingsID = -1;

	private static FallingBallColorManager instance;

	public ColorSettings [] colors;

	// Use this for initialization
	void Start () {
		currentColorSettingsID = LevelManager.currentLevelID;

		UpdateColors();

		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
	}

	void OnDestroy(){
		if(LevelManager.Instance != null){
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
		}
	}

	private void HandleLevelLoadIsDone(){
		currentColorSettingsID = LevelManager.currentLevelID;
		UpdateColors();
	}

	private void UpdateColors(){
		// The starting value of -1 makes the first call raise the event for any non-negative level
		// ID.
		if(lastColorSettingsID != currentColorSettingsID){
			if(OnColorChange != null){
				OnColorChange();
			}
		}
		lastColorSettingsID = currentColorSettingsID;

		bgGradientMaterial.SetColor("_ColorTop", CurrentColorSettings.gradientUp);
		bgGradientMaterial.SetColor("_ColorBot", CurrentColorSettings.gradientDown);
	}

	public Color FogColorMainMenu(){
		// Mixes the two gradient ends: the main menu sits at 58 percent toward the top color,
		// gameplay at 87 percent.
		return Color.Lerp(CurrentColorSettings.gradientDown, CurrentColorSettings.gradientUp, 0.58f);
	}

	public Color FogColorGameplay(){
		return Color.Lerp(CurrentColorSettings.gradientDown, CurrentColorSettings.gradientUp, 0.87f);
	}
}
