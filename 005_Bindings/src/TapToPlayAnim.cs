/*
 * Pulses a Text's alpha between minAlpha and 1, reversing direction each time the factor reaches
 * its target.
 */
using UnityEngine;
using UnityEngine.UI;

public class TapToPlayAnim : MonoBehaviour
{
    Text text;

    public float minAlpha = 0.33f;

    Color c0;
    Color c1;

    float factor = 0;
    float targetFactor = 0;

    public float speed = 1;

    void Start()
    {
        text = GetComponent<Text>();
        c1 = Color.white;
        c0 = c1;
        c0.a = minAlpha;

        text.color = c1;
    }

    void Update()
    {
        if(factor == targetFactor)
        {
            if (targetFactor == 1)
                targetFactor = 0;
            else
                targetFactor = 1;
        }

        // Uses unscaled time, so the pulse keeps running while the game is paused; at speed 1 each
        // half-cycle takes one second.
        factor = Mathf.MoveTowards(factor, targetFactor, Time.unscaledDeltaTime * speed);

        text.color = Color.Lerp(c0, c1, factor);
    }
}
