/*
 * Pulses the transform's scale back and forth between minScale times its starting scale and the
 * full starting scale, taking 1/speed real seconds each way. Enable restarts the pulse from the
 * small end and Disable stops it at full size. Both run the lazy Init first, so they work before
 * Awake has run.
 */
using UnityEngine;

public class ScaleAnim : MonoBehaviour
{
    Transform trans;
    public float minScale = 0.9f;
    Vector3 s0, s1;
    public float speed = 1f;
    float factor = 0f;
    float targetFactor = 0f;

    bool initialized = false;

    void Awake()
    {
        if (!initialized)
            Init();
    }

    void Init()
    {
        trans = transform;
        s1 = trans.localScale;
        s0 = minScale * s1;

        initialized = true;
    }

    void Update()
    {
        // When the factor reaches its target, the target flips between 0 and 1. A fresh start at
        // 0/0 therefore heads toward 1 first.
        if (factor == targetFactor)
        {
            if (targetFactor == 1f)
                targetFactor = 0f;
            else
                targetFactor = 1f;
        }

        factor = Mathf.MoveTowards(factor, targetFactor, Time.unscaledDeltaTime * speed);
        trans.localScale = Vector3.Lerp(s0, s1, factor);
    }

    public void Enable()
    {
        if (!initialized)
            Init();

        targetFactor = 0f;
        factor = 0f;
        enabled = true;
    }

    public void Disable()
    {
        if (!initialized)
            Init();

        enabled = false;
        trans.localScale = s1;
    }
}
