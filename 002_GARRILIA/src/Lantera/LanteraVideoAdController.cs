/*
 * Requests video ad metadata as JSON, deserializes it into VideoData and prepares the child
 * VideoPlayer, either from the remote URL or from a copy cached under the temporary cache path.
 * Event reports are posted separately as form data. The chain runs SendVideoRequest, GetVideoData,
 * HandleRequestSuccess, DeserializeSuccess and SetupVideoPlayer; when caching is needed it goes on
 * through DownloadVideo and DownloadSuccess back into SetupVideoPlayer, which then finds the file.
 * Initialize must run first, because it finds the player and wires these handlers. Downloading
 * covers only the metadata request, not the file download.
 */
using System;
using System.Collections;
using System.IO;
using Valtanix.Serialization.Json;
using PM.Utils;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.Video;

namespace Lantera
{
    [Serializable]
    public class VideoData
    {
        public string videoURL;
        public string title;
        public string targetURL;
    }

    public class LanteraVideoAdController : MonoBehaviour
    {
        [HideInInspector]
        public bool downloadVideoToTempStorage = true;

        public VideoPlayer VPlayer { get; private set; }
        public VideoData VideoData { get; private set; }
        public bool IsInitialized { get; private set; }
        /// <summary>
        /// Publicly settable: the owning view sets it true when preparation completes and false
        /// when it shows the video.
        /// </summary>
        public bool IsVideoReady { get; set; }
        public bool Downloading { get; private set; }

        public event System.Action OnPostRequestSuccess;
        public event System.Action OnPostRequestFail;
        public event System.Action<string> OnGetRequestSuccess;
        public event System.Action OnGetRequestFail;
        public event System.Action OnLanteraClick;
        public event System.Action<VideoPlayer> OnVideoFinish;
        public event System.Action<VideoData> DeserializeSuccess;
        public event System.Action<VideoData> DownloadSuccess;

        public void Initialize()
        {
            // Returns early on repeat calls so that each handler below is added only once.
            if (IsInitialized)
                return;

            IsInitialized = true;
            Downloading = false;
            IsVideoReady = false;

            VPlayer = GetComponentInChildren<VideoPlayer>();
            VPlayer.loopPointReached += OnVideoFinishEvent;
            OnGetRequestSuccess += HandleRequestSuccess;

            // Both events lead to SetupVideoPlayer, so a completed download re-enters the same
            // method that started it.
            DeserializeSuccess += SetupVideoPlayer;
            DownloadSuccess += SetupVideoPlayer;
        }

        public void SendVideoRequest(string placementName, bool downloadToTempStorage)
        {
            downloadVideoToTempStorage = downloadToTempStorage;
            StartCoroutine(GetVideoData(CreateGetUrl(PluginManager.GetLocalParameter("appId"), PMNativeUtils.GetAdvertisingId(), placementName)));
        }

        public void SendLanteraEvent(string placementName, EventType type)
        {
            StartCoroutine(PostEventData(type, placementName));
        }

        public void SendLanteraClickEvent()
        {
            SendLanteraEvent("default", EventType.click);
        }

        public void SendLanteraWatchEvent()
        {
            SendLanteraEvent("default", EventType.display);
        }

        string CreateGetUrl(string appId, string idfa, string placementName)
        {
            return $"https://video-ads.example/api/video/{appId}/{idfa}/{placementName}";
        }

        private string CreatePostUrl()
        {
            return "https://video-ads.example/api/event";
        }

        IEnumerator GetVideoData(string url)
        {
            // Both flags change before the first yield, so callers see Downloading at once and do
            // not start a second request.
            IsVideoReady = false;
            Downloading = true;

            using (UnityWebRequest webRequest = new UnityWebRequest(url))
            {
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                yield return webRequest.SendWebRequest();

                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    // A failed metadata request clears Downloading through OnGetRequestFailEvent
                    // and raises OnGetRequestFail.
                    Debug.LogError($": Error: {webRequest.error}");
                    OnGetRequestFailEvent();
                }
                else
                {
                    var json = webRequest.downloadHandler.text;
                    OnGetRequestSuccessEvent(json);
                }
            }
        }
        IEnumerator PostEventData(EventType eventType, string placementData)
        {
            WWWForm form = new WWWForm();
            form.AddField("idfa", PMNativeUtils.GetAdvertisingId());
            // The enum's member name is sent, for example "click" or "display".
            form.AddField("eventType", eventType.ToString());
            form.AddField("placementName", placementData);
            form.AddField("appId", PluginManager.GetLocalParameter("appId"));

            using (UnityWebRequest www = UnityWebRequest.Post(CreatePostUrl(), form))
            {
                yield return www.SendWebRequest();

                // Post results only raise events; nothing else in this class depends on them.
                if (www.isNetworkError || www.isHttpError)
                {
                    OnPostRequestFailEvent();
                }
                else
                {
                    OnPostRequestSuccessEvent();
                }
            }
        }

        IEnumerator DownloadVideo(VideoData vData)
        {
            using (UnityWebRequest webRequest = new UnityWebRequest(vData.videoURL))
            {
                webRequest.downloadHandler = new DownloadHandlerBuffer();
                yield return webRequest.SendWebRequest();

                if (webRequest.isNetworkError || webRequest.isHttpError)
                {
                    OnGetRequestFailEvent();
                    yield break;
                }

                byte[] result = webRequest.downloadHandler.data;

                Debug.LogError("TEMP PATH " + Application.temporaryCachePath + "/" + Path.GetFileName(vData.videoURL));
                // The file name part of the video URL forms the cache path, so ".../clip.mp4"
                // becomes "<temporaryCachePath>/clip.mp4". IsFileExist and SetupVideoPlayer build
                // the same path and must stay in step with this one.
                File.WriteAllBytes(Application.temporaryCachePath + "/" + Path.GetFileName(vData.videoURL), result);
            }

            // Re-enters SetupVideoPlayer, which now finds the file and prepares the player from
            // the local path.
            DownloadSuccess(vData);
        }

        private void OnGetRequestFailEvent()
        {
            Downloading = false;

            if (OnGetRequestFail != null)
            {
                OnGetRequestFail();
            }
        }

        private void OnGetRequestSuccessEvent(string json)
        {
            // Cleared before the handlers run, so the flag turns false once metadata arrives, even
            // if a file download follows.
            Downloading = false;

            if (OnGetRequestSuccess != null)
            {
                OnGetRequestSuccess(json);
            }
        }

        private void OnPostRequestFailEvent()
        {
            if (OnPostRequestFail != null)
            {
                OnPostRequestFail();
            }
        }

        private void OnPostRequestSuccessEvent()
        {
            if (OnPostRequestSuccess != null)
            {
                OnPostRequestSuccess();
            }
        }

        public void OnLanteraClickEvent()
        {
            if (OnLanteraClick != null)
            {
                OnLanteraClick();
            }
        }

        void OnVideoFinishEvent(VideoPlayer vPlayer)
        {
            if (OnVideoFinish != null)
            {
                OnVideoFinish(vPlayer);
            }
        }

        void DownloadCompleteEvent(VideoData vData)
        {
            if (DownloadSuccess != null)
            {
                DownloadSuccess(vData);
            }
        }

        private void OnDeserializeSuccessEvent(VideoData vData)
        {
            if (DeserializeSuccess != null)
            {
                DeserializeSuccess(vData);
            }
        }

        private void HandleRequestSuccess(string json)
        {
            // VideoData is overwritten even when the result is null. Only a non-null result
            // continues the chain; otherwise IsVideoReady stays false.
            VideoData = Json.DeserializeFromString<VideoData>(json);

            if (VideoData != null)
            {
                OnDeserializeSuccessEvent(VideoData);
            }
        }

        void SetupVideoPlayer(VideoData vData)
        {
            // Streaming from the remote URL, downloading first when no cached copy exists, or
            // preparing from the cached file are the three ways this method ends.
            if (!downloadVideoToTempStorage)
            {
                VPlayer.url = vData.videoURL;
                VPlayer.Prepare();
            }
            else if (downloadVideoToTempStorage && !IsFileExist(vData))
            {
                StartCoroutine(DownloadVideo(vData));
            }
            else
            {
                VPlayer.url = Application.temporaryCachePath + "/" + Path.GetFileName(vData.videoURL);
                VPlayer.Prepare();
            }
        }

        bool IsFileExist(VideoData vData)
        {
            return File.Exists(Application.temporaryCachePath + "/" + Path.GetFileName(vData.videoURL));
        }
    }
}
