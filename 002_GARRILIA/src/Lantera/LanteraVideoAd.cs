/*
 * A singleton overlay that fetches, shows and hides a small video ad, driving a
 * LanteraVideoAdController that does the network and playback work. The first request or event
 * call initializes the controller and then this component, wiring the store button, the title text
 * and the player's prepare callback. When preparation finishes, VideoIsReadyEvent fires. Each Show
 * overload acts only while the controller reports ready, then clears that flag so a prepared video
 * plays once per request. A click travels from the button through the controller and back to
 * ShowAppInStore, which reports it, hides the panel and opens the target URL.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Lantera
{
    public class LanteraVideoAd : MonoBehaviour
    {
        [SerializeField]
        private int margin = 10;
        [SerializeField]
        private int titleSectionHeight = 40;

        [SerializeField]
        private Text videoTitle;
        [SerializeField]
        private Button openStoreBtn;
        [SerializeField]
        private RawImage videoTexture;
        [SerializeField]
        private RectTransform container;
        [SerializeField]
        private CanvasGroup cGroup;
        [SerializeField]
        private LanteraVideoAdController lanteraVideoAdController;

        private bool isInitialize;

        /// <summary>
        /// Created lazily by Instance from the prefab; every later access returns the same
        /// component.
        /// </summary>
        private static LanteraVideoAd instance;

        public static LanteraVideoAd Instance
        {
            get
            {
                if (instance == null)
                {
                    // The prefab root is kept with DontDestroyOnLoad, so the ad survives scene
                    // loads, while the component itself may sit on a child object.
                    var prefabInstance = Instantiate(Resources.Load("LanteraVideoPrefab")) as GameObject;
                    instance = prefabInstance.GetComponentInChildren<LanteraVideoAd>();
                    DontDestroyOnLoad(prefabInstance);
                }
                return instance;
            }
        }

        public bool IsVideoReady
        {
            get
            {
                // Reading this property initializes the controller as a side effect, so callers
                // can poll it before any request has been made.
                if (!lanteraVideoAdController.IsInitialized)
                {
                    lanteraVideoAdController.Initialize();
                }

                return lanteraVideoAdController.IsVideoReady;
            }
        }

        public event System.Action VideoIsReadyEvent;

        void Awake()
        {
            // Starts hidden: transparent, not interactable and not blocking raycasts.
            SmallVideoAdSetState(false);
        }

        /// <summary>
        /// Get video.
        /// </summary>
        public void GetLanteraVideoAd(string placementName, bool downloadToTempStorage = true)
        {
            // The controller must be initialized before Initialize below, because Initialize
            // subscribes to VPlayer.prepareCompleted and VPlayer is only assigned by the
            // controller's Initialize.
            if (!lanteraVideoAdController.IsInitialized)
            {
                lanteraVideoAdController.Initialize();
            }

            if (!isInitialize)
            {
                Initialize();
            }

            // With no download running and nothing ready, a new request starts and the method
            // returns; VideoIsReadyEvent fires later from the prepareCompleted handler.
            if (!lanteraVideoAdController.Downloading && !lanteraVideoAdController.IsVideoReady)
            {
                SmallVideoAdSetState(false);
                lanteraVideoAdController.SendVideoRequest(placementName, downloadToTempStorage);
                return;
            }

            // If a video is already prepared, the event fires at once. While a download is still
            // running, nothing happens here, because the pending prepare raises the event itself.
            if (lanteraVideoAdController.IsVideoReady)
            {
                if (VideoIsReadyEvent != null)
                {
                    VideoIsReadyEvent();
                }
            }
        }

        public void ShowLanteraVideoAd(VideoSize size, VideoAnchorPosition anchorPos, Vector2 pos)
        {
            if (lanteraVideoAdController.IsVideoReady)
            {
                SetSize(size);
                // SetAnchorPosition places the panel at a margin inset, and SetPosition then
                // overwrites that offset with pos relative to the same anchor.
                SetAnchorPosition(anchorPos);
                SetPosition(pos);
                // Clearing the flag before playing makes any further Show call a no-op until
                // GetLanteraVideoAd prepares a new video.
                lanteraVideoAdController.IsVideoReady = false;
                SmallVideoAdSetState(true);
                lanteraVideoAdController.VPlayer.Play();
                lanteraVideoAdController.SendLanteraWatchEvent();
            }
        }

        /// <summary>
        /// Keeps whatever anchors the container already has and only changes size and offset.
        /// </summary>
        public void ShowLanteraVideoAd(Vector2 size, Vector2 pos)
        {
            if (lanteraVideoAdController.IsVideoReady)
            {
                SetSize(size);
                SetPosition(pos);
                lanteraVideoAdController.IsVideoReady = false;
                SmallVideoAdSetState(true);
                lanteraVideoAdController.VPlayer.Play();
                lanteraVideoAdController.SendLanteraWatchEvent();
            }
        }

        public void ShowLanteraVideoAd(Vector2 size, VideoAnchorPosition anchorPosition)
        {
            if (lanteraVideoAdController.IsVideoReady)
            {
                SetSize(size);
                SetAnchorPosition(anchorPosition);
                lanteraVideoAdController.IsVideoReady = false;
                SmallVideoAdSetState(true);
                lanteraVideoAdController.VPlayer.Play();
                lanteraVideoAdController.SendLanteraWatchEvent();
            }
        }

        public void ShowLanteraVideoAd(VideoSize size, VideoAnchorPosition anchorPosition)
        {
            if (lanteraVideoAdController.IsVideoReady)
            {
                SetSize(size);
                SetAnchorPosition(anchorPosition);
                lanteraVideoAdController.IsVideoReady = false;
                SmallVideoAdSetState(true);
                lanteraVideoAdController.VPlayer.Play();
                lanteraVideoAdController.SendLanteraWatchEvent();
            }
        }

        public void HideLanteraVideoAd()
        {
            // VPlayer is only assigned once the controller is initialized, so hiding before then
            // changes nothing, not even the panel state.
            if (lanteraVideoAdController.VPlayer)
            {
                lanteraVideoAdController.VPlayer.Stop();
                SmallVideoAdSetState(false);
            }
        }

        /// <summary>
        /// Applies the same lazy initialization as GetLanteraVideoAd, so an event can be the first
        /// call made.
        /// </summary>
        public void SendLanteraEvent(string placemenetName, EventType type)
        {
            if (!lanteraVideoAdController.IsInitialized)
            {
                lanteraVideoAdController.Initialize();
            }

            if (!isInitialize)
            {
                Initialize();
            }

            lanteraVideoAdController.SendLanteraEvent(placemenetName, type);
        }

        /// <summary>
        /// Guarded by isInitialize, because each run adds listeners again and would make every
        /// click or prepare fire its handler several times.
        /// </summary>
        private void Initialize()
        {
            SmallVideoAdSetState(false);
            isInitialize = true;
            lanteraVideoAdController.OnLanteraClick += () =>
            {
                ShowAppInStore();
            };

            openStoreBtn.onClick.AddListener(() =>
            {
                lanteraVideoAdController.OnLanteraClickEvent();
            });

            lanteraVideoAdController.DeserializeSuccess += (VideoData data) =>
            {
                videoTitle.text = data.title;
            };

            // Marking the video ready here, after preparation, is what lets the Show overloads
            // pass their check.
            lanteraVideoAdController.VPlayer.prepareCompleted += (source) =>
            {
                lanteraVideoAdController.IsVideoReady = true;
                if (VideoIsReadyEvent != null)
                {
                    VideoIsReadyEvent();
                }
                videoTexture.texture = source.texture;
            };
        }

        void SetSize(VideoSize size)
        {
            // The video keeps its current width and its height becomes the integer value of size.
            // The container is square plus padding: size 200 with margin 10 and titleSectionHeight
            // 40 gives 220 by 260.
            videoTexture.GetComponent<RectTransform>().sizeDelta = new Vector2(videoTexture.GetComponent<RectTransform>().sizeDelta.x, (int)size);
            container.sizeDelta = new Vector2((int)size + 2 * margin, (int)size + 2 * margin + titleSectionHeight);
        }

        //Custom size:
        void SetSize(Vector2 size)
        {
            // Only size.y reaches the video rect. Size (320, 180) gives a video height of 180 and
            // a container of 340 by 240.
            videoTexture.GetComponent<RectTransform>().sizeDelta = new Vector2(videoTexture.GetComponent<RectTransform>().sizeDelta.x, (int)(size.y));
            container.sizeDelta = new Vector2((int)size.x + 2 * margin, (int)size.y + 2 * margin + titleSectionHeight);
        }

        void SetPosition(Vector2 pos)
        {
            container.anchoredPosition = pos;
        }

        //Anchor position:
        void SetAnchorPosition(VideoAnchorPosition anchorPosition)
        {
            // Anchors and pivot go to the same point, so a margin-signed offset insets the panel
            // from that edge, for example topRight gives (-10, -10). Unlisted values leave the
            // container unchanged.
            switch (anchorPosition)
            {
                case VideoAnchorPosition.topLeft:
                    SetupAnchors(container, new Vector2(0f, 1f));
                    container.anchoredPosition = new Vector2(margin, -margin);
                    break;
                case VideoAnchorPosition.topCenter:
                    SetupAnchors(container, new Vector2(0.5f, 1f));
                    container.anchoredPosition = new Vector2(0, -margin);
                    break;
                case VideoAnchorPosition.topRight:
                    SetupAnchors(container, new Vector2(1f, 1f));
                    container.anchoredPosition = new Vector2(-margin, -margin);
                    break;
                case VideoAnchorPosition.middleLeft:
                    SetupAnchors(container, new Vector2(0f, .5f));
                    container.anchoredPosition = new Vector2(margin, 0);
                    break;
                case VideoAnchorPosition.middleCenter:
                    SetupAnchors(container, new Vector2(.5f, .5f));
                    container.anchoredPosition = Vector2.zero;
                    break;
                case VideoAnchorPosition.middleRight:
                    SetupAnchors(container, new Vector2(1f, .5f));
                    container.anchoredPosition = new Vector2(-margin, 0);
                    break;
                case VideoAnchorPosition.bottomLeft:
                    SetupAnchors(container, new Vector2(0f, 0f));
                    container.anchoredPosition = new Vector2(margin, margin);
                    break;
                case VideoAnchorPosition.bottomCenter:
                    SetupAnchors(container, new Vector2(.5f, 0f));
                    container.anchoredPosition = new Vector2(0, margin);
                    break;
                case VideoAnchorPosition.bottomRight:
                    SetupAnchors(container, new Vector2(1f, 0f));
                    container.anchoredPosition = new Vector2(-margin, margin);
                    break;
                default:
                    break;
            }
        }

        public void ShowAppInStore()
        {
            // Reports the click before hiding. VideoData must already have been set by a
            // successful request, since its targetURL is opened.
            lanteraVideoAdController.SendLanteraClickEvent();
            HideLanteraVideoAd();
            Application.OpenURL(lanteraVideoAdController.VideoData.targetURL);
        }

        void SmallVideoAdSetState(bool enabled)
        {
            // The panel is hidden by alpha and input flags rather than deactivated, so its objects
            // stay active while hidden.
            cGroup.interactable = enabled;
            cGroup.blocksRaycasts = enabled;

            if (enabled)
            {
                cGroup.alpha = 1f;
            }
            else
            {
                cGroup.alpha = 0f;
            }
        }

        /// <summary>
        /// When anchorMin equals anchorMax, sizeDelta equals the actual rect size, which SetSize
        /// relies on, and matching the pivot makes anchoredPosition measure from that same point.
        /// </summary>
        void SetupAnchors(RectTransform target, Vector2 anchors)
        {
            target.anchorMax = anchors;
            target.anchorMin = anchors;
            target.pivot = anchors;
        }
    }
}
