/*
 * Writes "v" plus the app version and build GUID into the attached Text at start, then hides
 * itself after three seconds.
 */
using UnityEngine;
using UnityEngine.UI;

public class DisplayAppVersion : MonoBehaviour {

	// Use this for initialization
	void Start () {
		GetComponent<Text>().text = "v" + Application.version + " b" + Application.buildGUID;
		Invoke("DisableAppVersion", 3f);
	}

	private void DisableAppVersion()
	{
		gameObject.SetActive(false);
	}
}
