/*
 * Jitters the camera around the local position captured in OnEnable while the static shakeDuration
 * is positive, so any script can start a shake by setting the two static fields. Both decay by
 * deltaTime times decreaseFactor each frame, and once shakeAmount reaches zero both are cleared
 * and the camera snaps back.
 */
using UnityEngine;


public class CameraShake : MonoBehaviour
{
    
    public Transform camTransform;

   
    public static float shakeDuration = 0f;


    public static float shakeAmount = 0.7f;
    public float decreaseFactor = 1.0f;

    private Vector3 originalPos;

    void Awake()
    {
        if (camTransform == null)
        {
            camTransform = GetComponent(typeof(Transform)) as Transform;
        }
    }

    void OnEnable()
    {
        originalPos = camTransform.localPosition;
    }

    void Update()
    {
        if (shakeDuration > 0)
        {
            camTransform.localPosition = originalPos + Random.insideUnitSphere * shakeAmount;

            shakeDuration -= Time.deltaTime * decreaseFactor;
        }
        if(shakeAmount > 0)
        {
            shakeAmount -= Time.deltaTime * decreaseFactor;
        }
        else
        {
            shakeAmount = 0.0f;
            shakeDuration = 0.0f;
            camTransform.localPosition = originalPos;
        }
    }
}
