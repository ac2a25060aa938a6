/*
 * Shows the rate-me popup at most once per install. TryShow opens it only while the "csr" pref is
 * still 1 and the current level id is at least 3. ShowBoard clears that pref and saves the current
 * board, so either button goes back to it.
 */
using UnityEngine;

public class RateMeController : MonoBehaviour
{
    static RateMeController instance;

    public static RateMeController Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<RateMeController>();
            }
            return instance;
        }
    }

    BoardManager.Board boardToBack;

    public bool TryShow()
    {
        if(PlayerPrefs.GetInt("csr", 1) == 1 && LevelManager.currentLevelID >= 3)
        {
            ShowBoard();
            return true;
        }
        return false;
    }

    void ShowBoard()
    {
        PlayerPrefs.SetInt("csr", 0);
        boardToBack = BoardManager.Instance.CurrentBoard;
        BoardManager.Instance.ShowBoard(BoardManager.Board.rateMePopup);
    }

    public void Button_YES()
    {
        PluginsBinding.Instance.OpenRateMe();

        Hide();
    }

    public void Button_NO()
    {
        Hide();
    }


    void Hide()
    {
        BoardManager.Instance.ShowBoard(boardToBack);
    }
}
