// Stand-in for UnityEngine.Networking's download handlers and the audio and texture request helpers.
using System;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public partial class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text { get { return data == null ? "" : Encoding.UTF8.GetString(data); } }
    }

    public sealed partial class DownloadHandlerBuffer : DownloadHandler { }

    public sealed partial class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly string url;
        AudioClip clip;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { this.url = url; }

        public AudioClip audioClip
        {
            get
            {
                // Unlike Unity, no audio is decoded: the clip is made from the URL's file name and
                // the data's bit count divided by 128000.
                if (clip == null && data != null)
                    clip = AudioClip.Create(Path.GetFileName(new Uri(url).AbsolutePath), data.Length * 8 / 128000f);
                return clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www) { return ((DownloadHandlerAudioClip)www.downloadHandler).audioClip; }
    }

    public sealed partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D decoded;

        public Texture2D texture
        {
            get
            {
                if (decoded == null && data != null)
                {
                    // Unlike Unity, no pixels are decoded: PNG data yields only the width and
                    // height from its header, and any other data an 8x8 texture.
                    bool png = data.Length >= 24 && data[0] == 0x89 && Encoding.ASCII.GetString(data, 1, 3) == "PNG" && Encoding.ASCII.GetString(data, 12, 4) == "IHDR";
                    decoded = png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
                }
                return decoded;
            }
        }

        int BigEndian(int at) { return data[at] << 24 | data[at + 1] << 16 | data[at + 2] << 8 | data[at + 3]; }

        public static Texture2D GetContent(UnityWebRequest www) { return ((DownloadHandlerTexture)www.downloadHandler).texture; }
    }

    public static partial class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerAudioClip(uri, audioType));
        }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) { return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET, new DownloadHandlerTexture()); }
    }
}
