// Stand-in for UnityEngine.Video.VideoPlayer: Prepare checks a local file or an HTTP url (through UnityWebRequest's host
// mapping); Play runs for a placeholder length of unscaled time, then raises loopPointReached.
using System;
using System.IO;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public partial class VideoPlayer : Behaviour
    {
        public delegate void EventHandler(VideoPlayer source);
        public delegate void ErrorEventHandler(VideoPlayer source, string message);

        public event EventHandler prepareCompleted;
        public event EventHandler loopPointReached;
        public event ErrorEventHandler errorReceived;

        public string url;
        public bool isLooping;
        [NonSerialized] bool prepared;
        [NonSerialized] bool playing;
        [NonSerialized] bool playWhenPrepared;
        [NonSerialized] int run;
        [NonSerialized] double position;
        [NonSerialized] float startedAt;
        [NonSerialized] Texture videoTexture;

        /// <summary>
        /// A fixed 3 seconds whatever the url, where Unity reports the clip's duration; Tick ends
        /// or loops playback once time reaches it.
        /// </summary>
        public double length { get { return 3.0; } }
        public double time { get { return playing ? position + (Time.unscaledTime - startedAt) : position; } }
        public Texture texture { get { return videoTexture; } }

        public void Prepare()
        {
            if (playing) return;
            int attempt = ++run;
            if (Uri.TryCreate(url, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
            {
                var request = UnityWebRequest.Get(url);
                request.SendWebRequest().completed += op =>
                {
                    request.Dispose();
                    if (attempt != run || this == null) return;
                    if (request.isNetworkError || request.isHttpError) Fail(request.error);
                    else Prepared();
                };
                return;
            }
            string path = uri != null && uri.IsFile ? uri.LocalPath : url;
            bool readable = !string.IsNullOrEmpty(path) && File.Exists(path) && new FileInfo(path).Length > 0;
            Engine.NextFrame(() =>
            {
                if (attempt != run || this == null) return;
                if (readable) Prepared();
                else Fail("Cannot read file " + url);
            });
        }

        void Prepared()
        {
            prepared = true;
            // The texture stays a blank 640 by 360 Texture2D, not sized to the video or filled
            // with frames as in Unity.
            if (videoTexture == null) videoTexture = new Texture2D(640, 360) { name = "VideoTexture" };
            prepareCompleted?.Invoke(this);
            if (playWhenPrepared) Play();
        }

        void Fail(string message)
        {
            playWhenPrepared = false;
            message = "VideoPlayer cannot play url " + url + ": " + message;
            if (errorReceived != null) errorReceived(this, message);
            else Debug.LogError(message);
        }

        public void Play()
        {
            if (playing) return;
            if (!prepared)
            {
                playWhenPrepared = true;
                Prepare();
                return;
            }
            playWhenPrepared = false;
            playing = true;
            startedAt = Time.unscaledTime;
            int current = ++run;
            Engine.NextFrame(() => Tick(current));
        }

        void Tick(int current)
        {
            if (current != run || this == null) return;
            if (!isActiveAndEnabled)
            {
                Stop();
                return;
            }
            if (time >= length)
            {
                position = 0;
                startedAt = Time.unscaledTime;
                playing = isLooping;
                loopPointReached?.Invoke(this);
                if (!playing || current != run) return;
            }
            Engine.NextFrame(() => Tick(current));
        }

        public void Stop()
        {
            playing = prepared = playWhenPrepared = false;
            position = 0;
            run++;
        }
    }
}
