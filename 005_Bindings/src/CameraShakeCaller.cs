using UnityEngine;

public class CameraShakeCaller : MonoBehaviour {

    public float ProjectileShakeDuration = 0.08f;
    public float ProjectileShakeAmount = 0.1f;

    // Use this for initialization
    void Start () {
        // Starts a shake on spawn through the static fields shared by every CameraShake.
        CameraShake .shakeDuration = ProjectileShakeDuration;
        CameraShake.shakeAmount = ProjectileShakeAmount;
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
