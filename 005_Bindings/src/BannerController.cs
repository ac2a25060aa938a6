/*
 * Shows or hides the ad banner and its background image whenever a board is shown or a platform
 * transition ends. Start subscribes to those events and, once the plugin manager is ready, may
 * replace the inspector board list with a remotely configured one before the first refresh. Every
 * path ends in HandleBoardShow, which weighs the no-ads flag, plugin readiness, the board list and
 * the current level.
 */
using UnityEngine;
using System;

public class BannerController : MonoBehaviour
{
    private static BannerController instance;
    public static BannerController Instance {
        get {
            if(instance == null){
                // Found in the scene on first access and cached; stays null if none exists.
                instance = FindObjectOfType<BannerController>();
            }
            return instance;
        }
    }


		public BoardManager.Board[] boardsWithBanner;
		public GameObject editorBannerTest;
		public GameObject bannerBG;
		GuiImageAnim BGImageAnim;

		bool useBGFading = false;
		bool useIronsourceEventsToShowBG = false;

		void Start() {
				BGImageAnim = bannerBG.GetComponent<GuiImageAnim>();
				BGImageAnim.HideImmediately();

        editorBannerTest.SetActive(false);
        
        BoardManager.Instance.OnBoardShow += HandleBoardShow;
				GameManager.Instance.OnEndTransitToAnotherPlatform += RefreshBanner;

				if(PluginManager.IsPluginManagerReady){
						HandlePluginMenagerReady();
				} else {
						PluginManager.PluginManagerIsReadyEvent += HandlePluginMenagerReady;
				}

				if(IsIphoneWithOnscreenDownButton()) {
						RectTransform bgTransform = bannerBG.GetComponent<RectTransform>();
						Vector2 size = bgTransform.sizeDelta;
						size.y = 210;
						bgTransform.sizeDelta = size;
				}
		}

		void ShowBannerBG() {
			BGImageAnim.Show();
		}

		void HideBannerBG() {
			BGImageAnim.Hide();
		}

		bool IsIphoneWithOnscreenDownButton() {
				return false;
		}

		void HandlePluginMenagerReady(){
			
			string configString = PluginManager.GetRemoteParameter("_GAME_BANNER_BOARDS_CONFIG");

			if(!string.IsNullOrEmpty(configString)){
				// Kept so a malformed config restores the inspector list instead of leaving a
				// half-filled array; "2;x" throws on "x" and the backup returns.
				BoardManager.Board[] boardsWithBannerBackup = boardsWithBanner;
				try{
					// Semicolon-separated integer board values, so "3;7" yields boards 3 and 7.
					string[] boardStrings = configString.Split(';');
					boardsWithBanner = new BoardManager.Board[boardStrings.Length];
					for(int i = 0; i < boardStrings.Length; i++){
						boardsWithBanner[i] = (BoardManager.Board)Int32.Parse(boardStrings[i]);
					}
				}catch(Exception){
					boardsWithBanner = boardsWithBannerBackup;
				}
			}

			RefreshBanner();
		}

    void HandleBoardShow(BoardManager.Board toBoard)
    {

        // With no ads only the background is hidden; the plugin banner call is skipped.
        if (PluginsBinding.Instance.noAds)
        {
            if (BGImageAnim.show)
            {
								HideBannerBG();
            }
             return;
        }

        // Level ID must be above zero; any failed check hides both banner and background.
        if (PluginManager.IsPluginManagerReady && IsBoardWithBanner(toBoard) && LevelManager.currentLevelID > 0)
        {
			PluginsBinding.Instance.ShowBanner();
			ShowBannerBG();
        }
        else
        {

			PluginsBinding.Instance.HideBanner();
			HideBannerBG();
        }
    }

    bool IsBoardWithBanner(BoardManager.Board board)
    {
        for (int i = 0; i < boardsWithBanner.Length; i++)
        {
            if (board == boardsWithBanner[i])
            {
                return true;
            }
        }
        return false;
    }

		public void RefreshBanner(float delay){
				// Cancelling first collapses repeated calls into one refresh, delay seconds after
				// the last call.
				CancelInvoke("RefreshBanner");
				Invoke("RefreshBanner", delay);
		}

		public void RefreshBanner(){
				HandleBoardShow(BoardManager.Instance.CurrentBoard);
		}

		public bool BannerIsShown {
				get {
						return BGImageAnim.show;
				}
		}
}
