/*
 * Shows a cross-promotion video ad while specific boards are on screen, anchored bottom-right at a
 * per-board offset. A remote parameter or the no-ads setting turns it off. Otherwise each board
 * change either schedules a delayed show or hides the ad. If no video is loaded, the delayed check
 * requests one, and the ready event shows it if a listed board is still current; cpIsShown
 * prevents showing it twice on one board.
 */
using UnityEngine;
using System.Collections;

using Lantera;

public class CrosspromoController : MonoBehaviour {

    public BoardManager.Board[] boardsWithCrosspromoVideo;
    public Vector2[] positions;
    private Vector2 currentPositions;

    private bool cpIsShown;

    bool showCrosspromo;



	void Start() {

        cpIsShown = false;

        // The remote setting may already be available; otherwise it is applied once the plugin
        // manager reports ready.
        if (PluginManager.IsPluginManagerReady) {
            HandlePluginMenagerReady();
        } else {
            PluginManager.PluginManagerIsReadyEvent += HandlePluginMenagerReady;
        }


        BoardManager.Instance.OnBoardShow += HandleBoardShow;
        LanteraVideoAd.Instance.VideoIsReadyEvent += Instance_VideoIsReadyEvent;
    }//met S

    void HandlePluginMenagerReady() {
        string temp = PluginManager.GetRemoteParameter("_GAME_DISABLE_LANTERA_CROSSPROMO");
        // Only a value equal to "TRUE", ignoring case, disables the promo; empty or other values
        // enable it, and noAds overrides both.
        if (!string.IsNullOrEmpty(temp)) {
            if (temp.ToUpper() == "TRUE") {
                showCrosspromo = false;
            } else {
                showCrosspromo = true;
            }
        } else {
            showCrosspromo = true;
        }

        if (PluginsBinding.Instance.noAds) {
            showCrosspromo = false;
        }

        if (showCrosspromo) {
            this.HandleBoardShow(BoardManager.Instance.CurrentBoard);
        }
    }//met E

    private void Instance_VideoIsReadyEvent() {
        if (showCrosspromo && !cpIsShown && this.IsBoardWithCrosspromo(BoardManager.Instance.CurrentBoard) ) {
            cpIsShown = true;
            LanteraVideoAd.Instance.ShowLanteraVideoAd(VideoSize.Size256x384, VideoAnchorPosition.bottomRight, currentPositions);
        }
    }

    void TestInEditor() {
        if (this.IsBoardWithCrosspromo(BoardManager.Instance.CurrentBoard) && !cpIsShown) {
            cpIsShown = true;
            LanteraVideoAd.Instance.ShowLanteraVideoAd(VideoSize.Size256x384, VideoAnchorPosition.bottomRight, currentPositions);
        }
    }

    private void Instance_VideoFailEvent() {
        Debug.Log("[GalmeLor] lanteRa VideoFail");
    }

    /// <summary>
    /// Side effect: stores the positions entry at the index of the first matching board, so
    /// positions must be at least as long as boardsWithCrosspromoVideo.
    /// </summary>
    private bool IsBoardWithCrosspromo(BoardManager.Board board) {
        for (int i = 0; i < this.boardsWithCrosspromoVideo.Length; i++) {
            if (board == this.boardsWithCrosspromoVideo[i]) {
                this.currentPositions = this.positions[i];
                return true;
            }
        }
        return false;
    }//met S

    private void HandleBoardShow (BoardManager.Board toBoard) {
        Debug.LogWarning("HandleBoardShow ::: " + toBoard);
        if (this.showCrosspromo && this.IsBoardWithCrosspromo(toBoard)) {
            StopCoroutine("ShowCrosspromoCor");
            StartCoroutine("ShowCrosspromoCor");
        } else {
            LanteraVideoAd.Instance.HideLanteraVideoAd();
            cpIsShown = false;
        }
    }//met E

    IEnumerator ShowCrosspromoCor() {
        // The board is checked again after the 0.75 s real-time wait because it may have changed
        // meanwhile.
        yield return new WaitForSecondsRealtime(0.75f);
        if (showCrosspromo && this.IsBoardWithCrosspromo(BoardManager.Instance.CurrentBoard)) {
            if (!LanteraVideoAd.Instance.IsVideoReady) {
                LanteraVideoAd.Instance.GetLanteraVideoAd("default", true);
            }
            else if (!cpIsShown) {
                cpIsShown = true;
                LanteraVideoAd.Instance.ShowLanteraVideoAd(VideoSize.Size256x384, VideoAnchorPosition.bottomRight, currentPositions);
            }
        }
    }
}//class E
