/*
 * Runs the result-screen tally once ShowAnim is called. ShowAnimCor waits out the daily bonus
 * board, then counts parked cars, near misses and coins into PointsManager's points in steps of at
 * most 25, with rising-pitch ticks. It then stores a new best score, offers double coins if
 * allowed, and reveals the close button. AnimCoinsTransScale runs beside it and pulses the coin
 * and score transforms while the shared addingPoints flag is true, then ends with one scale-up.
 * Setting skipAnimation from outside makes any remaining steps finish in the same frame.
 */
using UnityEngine;
using System.Collections;
using Random = UnityEngine.Random;
using UnityEngine.UI;

public class ResultScreenAnim : MonoBehaviour
{
    public Transform[] coinsTrans;
    public Transform[] scoreTrans;
    public Text coinsTxt;
    public Text scoreTxt;
    /// <summary>
    /// Original local scales, captured when AnimCoinsTransScale starts, so every animated scale is
    /// a multiple of these.
    /// </summary>
    Vector3[] coinsTransScale0;
    Vector3[] scoreTransScale0;
    public AnimationCurve scaleUpAnim;
    public AnimationCurve scaleUpLoopAnim;
    public ResultPageParticleController resultScreenParticles; //particles
    public GuiRectAnim bestScoreAnim;
    public GuiRectAnim hideResultScreenButton;
    /// <summary>
    /// Reset to false at the start of each run; when true, the count loops stop waiting and the
    /// best-score and double-coins popups are suppressed.
    /// </summary>
    public bool skipAnimation = false;
    public bool showDoubleCoins = false;
    /// <summary>
    /// Shared with AnimCoinsTransScale: its pulse loop keeps going only while this is true.
    /// </summary>
    bool addingPoints = true;

    void Start()
    {
        bestScoreAnim.HideImmediately();
        hideResultScreenButton.HideImmediately();
    }

    public void ShowAnim()
    {
        StartCoroutine(ShowAnimCor());
    }

    IEnumerator ShowAnimCor()
    {
        skipAnimation = false;
        bestScoreAnim.HideImmediately();
        hideResultScreenButton.HideImmediately();

        // The tally does not start while the daily bonus board is current, so the counting sound
        // and numbers are not hidden behind it.
        while (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.dailyBonus))
            yield return null;

        FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.levelWin);
        resultScreenParticles.Enable();
        CurrencyManager currencyManager = CurrencyManager.Instance;
        int misses = currencyManager.currentMisses;
        int cars = CarsCannon.Instance.GetParkedCars();
        int coins = currencyManager.currentCoins;
        // Pitch rises 0.0075 per tick across all three loops, e.g. after 10 ticks it is 0.975.
        float pitch = 0.9f;
        int interval = 25;
        addingPoints = true;

        StartCoroutine(AnimCoinsTransScale());

        // Each pass adds up to interval points; for example 60 cars give ticks of 25, 25 and 10.
        while (cars > 0)
        {
            if (cars < interval)
            {
                PointsManager.Instance.points += cars;
                cars = 0;
            }
            else
            {
                PointsManager.Instance.points += interval;
                cars -= interval;
            }

            scoreTxt.text = PointsManager.Instance.points.ToString();
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
            pitch += 0.0075f;

            // Real-time wait, so the tally is not affected by Time.timeScale.
            if (!skipAnimation)
                yield return new WaitForSecondsRealtime(0.05f);
        }

        // With interval 25 this is 125, so the pulse loop is told to wrap up once 125 or fewer
        // misses remain.
        int disableAnimTrigger = 5 * interval;
        while (misses > 0)
        {
            if (misses < interval)
            {
                PointsManager.Instance.points += misses;
                misses = 0;
            }
            else
            {
                PointsManager.Instance.points += interval;
                misses -= interval;
            }

            if (addingPoints && misses <= disableAnimTrigger)
                addingPoints = false;

            scoreTxt.text = PointsManager.Instance.points.ToString();
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
            pitch += 0.0075f;

            if (!skipAnimation)
                yield return new WaitForSecondsRealtime(0.05f);
        }

        while (coins > 0)
        {
            if (coins < interval)
            {
                PointsManager.Instance.points += coins;
                coins = 0;
            }
            else
            {
                PointsManager.Instance.points += interval;
                coins -= interval;
            }

            scoreTxt.text = PointsManager.Instance.points.ToString();
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.scoreUp, 0.5f, pitch);
            pitch += 0.0075f;

            if (!skipAnimation)
                yield return new WaitForSecondsRealtime(0.05f);
        }

        // Also covers runs where misses were zero and the miss loop never cleared the flag.
        addingPoints = false;

        // BestScore is only written when the new total is strictly higher.
        if (PlayerPrefs.GetInt("BestScore", 0) < PointsManager.Instance.points)
        {
            PlayerPrefs.SetInt("BestScore", PointsManager.Instance.points);
            if (!skipAnimation)
                if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
                    bestScoreAnim.Show();
        }

        // A skipped run hides the double-coins offer and clears the flag, so the offer only
        // appears when the full animation played on the result board.
        if (skipAnimation)
        {
            showDoubleCoins = false;
            ResultScreenController.Instance.showDoubleCoinsObject.HideImmediately();
        }
        else if (BoardManager.Instance.CurrentBoardIs(BoardManager.Board.resultScreen))
        {
            if (showDoubleCoins)
                ResultScreenController.Instance.showDoubleCoinsObject.Show();
        }

        PlayerPrefs.Save();

        // The close button always shows at the end, skipped or not.
        hideResultScreenButton.Show();
    }

    /// <summary>
    /// Scales both transform sets in three phases, all on unscaled time at one unit per second.
    /// First it loops scaleUpLoopAnim with a 1/3 s period. Then it finishes the current loop cycle.
    /// Last, it plays scaleUpAnim over one second.
    /// </summary>
    IEnumerator AnimCoinsTransScale()
    {
        coinsTransScale0 = new Vector3[coinsTrans.Length];
        scoreTransScale0 = new Vector3[scoreTrans.Length];

        for (int i = 0; i < coinsTrans.Length; i++)
            coinsTransScale0[i] = coinsTrans[i].localScale;

        for (int i = 0; i < scoreTrans.Length; i++)
            scoreTransScale0[i] = scoreTrans[i].localScale;

        float scaleFactor = 0f;
        float scaleSpeed = 1f;
        float loopAnimLengthInSec = 1f / 3f;

        //anim coins
        do
        {
            scaleFactor += (Time.unscaledDeltaTime * scaleSpeed);

            for (int i = 0; i < coinsTrans.Length; i++)
                coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpLoopAnim.Evaluate(scaleFactor % loopAnimLengthInSec);

            for (int i = 0; i < scoreTrans.Length; i++)
                scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpLoopAnim.Evaluate(scaleFactor % loopAnimLengthInSec);


            yield return null;
        }
        while (addingPoints);

        // Wraps the timer into the current cycle, e.g. 1.2 becomes about 0.2, so the next phase
        // runs only the remaining ~0.13 s to reach the cycle end.
        scaleFactor %= loopAnimLengthInSec;
        //"NormalizeLoop"
        do
        {
            scaleFactor += (Time.unscaledDeltaTime * scaleSpeed);

            for (int i = 0; i < coinsTrans.Length; i++)
                coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpLoopAnim.Evaluate(Mathf.Clamp01(scaleFactor));

            for (int i = 0; i < scoreTrans.Length; i++)
                scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpLoopAnim.Evaluate(Mathf.Clamp01(scaleFactor));

            yield return null;
        }
        while (scaleFactor < loopAnimLengthInSec);

        // The final scale-up starts from zero and runs until scaleFactor reaches 1, i.e. about one
        // real second.
        scaleFactor = 0f;
        //make them bigger
        do
        {
            scaleFactor += (Time.unscaledDeltaTime * scaleSpeed);

            for (int i = 0; i < coinsTrans.Length; i++)
                coinsTrans[i].localScale = coinsTransScale0[i] * scaleUpAnim.Evaluate(Mathf.Clamp01(scaleFactor));

            for (int i = 0; i < scoreTrans.Length; i++)
                scoreTrans[i].localScale = scoreTransScale0[i] * scaleUpAnim.Evaluate(Mathf.Clamp01(scaleFactor));


            yield return null;
        }
        while (scaleFactor < 1f);
    }

}
