/*
 * Spins its transform about its local axes by rotateSpeed degrees per real second, unaffected by
 * Time.timeScale.
 */
using UnityEngine;

public class RotateLocal : MonoBehaviour
{

    Transform trans;
    public Vector3 rotateSpeed;

    void Start()
    {
        trans = transform;
    }

    void Update()
    {
        trans.Rotate(rotateSpeed * Time.unscaledDeltaTime, Space.Self);
    }
}
