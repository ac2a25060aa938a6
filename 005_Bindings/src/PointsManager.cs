/*
 * Counts points during a run and pulses the counter text. AddPoint increments the count, shows it
 * and enables the component, so Update scales the text from its start size toward double along
 * animCurve and then disables itself. A level load with chunk 0 resets the count, and every level
 * load restores the scale and stops any pulse.
 */
using UnityEngine;
using UnityEngine.UI;

public class PointsManager : MonoBehaviour
{
    static PointsManager instance;
    public static PointsManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<PointsManager>();
            }
            return instance;
        }
    }

    public AnimationCurve animCurve;

    public Text pointTxt;
    Transform pointTxtTrans;
    Vector3 scale0;
    Vector3 scale1;

    float speed=1.5f;

    public int points;
    float factor;

    void Start()
    {
        pointTxtTrans = pointTxt.transform;
        scale0 = pointTxtTrans.localScale;
        scale1 = scale0 * 2;

        LevelManager.Instance.OnLevelLoadStarts += HandleLevelStartLoading;

        pointTxt.text = "";
        enabled = false;
    }

    private void HandleLevelStartLoading()
    {
        if(LevelManager.currentLevelChunkID == 0)
        {
            points = 0;
            pointTxt.text = "";
        }
        
        pointTxtTrans.localScale = scale0;
        enabled = false;
    }

    public void AddPoint()
    {
        points++;
        pointTxt.text = points.ToString();
        factor = 0;
        enabled = true;
    }

    /// <summary>
    /// Factor rises 1.5 per real second, so a pulse lasts about 0.67 s. The frame that disables the
    /// component still applies one last curve sample past 1.
    /// </summary>
    void Update()
    {
        if (factor > 1)
        {
            enabled = false;
        }

        pointTxtTrans.localScale = Vector3.Lerp(scale0, scale1, animCurve.Evaluate(factor));

        factor += Time.unscaledDeltaTime * speed;
    }
}
