/*
 * Plays promotional songs between the game's own tracks. Start reads the frequency setting, builds
 * the playlist from the static music data and preloads the first song and banner through web
 * request coroutines. PlayCrosspromo plays the preloaded clip and reports its title, artist, links
 * and banner. It then advances the index with wrap-around and starts loading the next song. Update
 * watches the audio source to raise the ended event, and CheckCrosspromo tells callers after which
 * song count a promo is due.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public struct CrosspromoPlaylist
{
    public readonly List<CrosspromoSongInfo> songs;

    public CrosspromoPlaylist(List<CrosspromoSongInfo> songs)
    {
        this.songs = songs;
    } 
}


public class VPlayerCrosspromo : MonoBehaviour
{
    /// <summary>
    /// A promo plays every this many songs. A value of 0 turns promos off, and a missing or
    /// non-numeric parameter falls back to 0.
    /// </summary>
    private int crosspromoFrequency;
    private CrosspromoPlaylist crosspromoPlaylist;
    private AudioSource audioSource;
    private AudioClip audioClip;
    /// <summary>
    /// Index of the song that is loaded or will play next; it wraps to 0 after the last song.
    /// </summary>
    private int currentCrosspromoId;
    /// <summary>
    /// Set when the next clip finishes downloading and cleared on play. Until the download
    /// completes, PlayCrosspromo does nothing.
    /// </summary>
    private bool nextSongReady;
    private Texture2D banner;

    public bool Playing { get; private set; }

    public bool Paused { get; private set; }

    private void Start()
    {
        try
        {
            crosspromoFrequency = int.Parse(PluginManager.GetParameter("WELROZA_CP_FREQUENCY"));
        }
        catch (Exception e)
        {
            crosspromoFrequency = 0;
        }

        
         CreateCrosspromoAudioSource(this.gameObject);
         GetCrosspromoPlaylist();

        // With an empty playlist nothing is loaded, so nextSongReady never becomes true and
        // PlayCrosspromo returns before indexing the list.
        if (crosspromoPlaylist.songs.Count != 0)
        {
            LoadNextAudio(crosspromoPlaylist.songs[0].songUrl);
            LoadNextBanner(crosspromoPlaylist.songs[currentCrosspromoId].bannerUrl);
        }
    }

    private void Update()
    {
        // StopCrosspromo clears Playing before stopping the source, so an explicit stop never
        // raises CpPlaybackEndedEvent; a paused source is not an ended song.
        if (Playing && !Paused && !audioSource.isPlaying)
        {
            CrosspromoEnd();
        }
    }

    public bool CheckCrosspromo(int songCounter)
    {
        // For a frequency of 3, counters 3 and 6 return true and 4 returns false. A counter of 0
        // is never a promo point.
        if (songCounter == 0 || crosspromoFrequency == 0)
        {
            return false;
        }

        return (songCounter % crosspromoFrequency == 0);
    }

    public void StopCrosspromo()
    {
        Playing = false;
        Paused = false;
        audioSource.Stop();
        CpPlaybackStoppedEvent?.Invoke();
    }

    public void PauseCrosspromo()
    {
        // Acts as a toggle: the first call pauses, and the next call resumes and raises the
        // resumed event. No event is raised on pause.
        if (Paused)
        {
            CpPlaybackResumedEvent?.Invoke();
            audioSource.UnPause();
            Paused = false;
        }
        else
        {
            audioSource.Pause();
            Paused = true;
        }
    }

    private void CrosspromoEnd()
    {
        Playing = false;
        CpPlaybackEndedEvent?.Invoke();
    }

    private void GetCrosspromoPlaylist()
    {
        crosspromoPlaylist = new CrosspromoPlaylist(new List<CrosspromoSongInfo>());

        for (int i = 0; i < PMCrossPromoMusicDataCollection.musicData.Count; i++)
        {
            CrosspromoSongInfo crosspromo;
            crosspromo.id = i;
            crosspromo.songUrl = PMCrossPromoMusicDataCollection.musicData[i].songUrl;
            crosspromo.title = PMCrossPromoMusicDataCollection.musicData[i].title;
            crosspromo.artist = PMCrossPromoMusicDataCollection.musicData[i].artist;
            crosspromo.additionalLinks = PMCrossPromoMusicDataCollection.musicData[i].additionalLinks;
            crosspromo.bannerUrl = PMCrossPromoMusicDataCollection.musicData[i].bannerUrl;

            crosspromoPlaylist.songs.Add(crosspromo);
        }
    }

    private void CreateCrosspromoAudioSource(GameObject go)
    {
        audioSource = go.AddComponent<AudioSource>();
    }

    private void LoadNextAudio(string url)
    {
        StartCoroutine(GetAudioClip(url));
    }

    private void LoadNextBanner(string url)
    {
        StartCoroutine(GetBanner(url));
    }

    public void PlayCrosspromo()
    {
        if(!nextSongReady)
        {
            return;
        }
        if (audioSource.clip != null)
        {
            // Only one downloaded clip stays attached to the source; the previous clip is
            // destroyed before the swap.
            Destroy(audioSource.clip);
        }
        audioSource.clip = audioClip;
        audioSource.Play();
        Playing = true;
        if (CpPlaybackStartedEvent != null)
        {
            CpPlaybackStartedEvent(crosspromoPlaylist.songs[currentCrosspromoId].title, crosspromoPlaylist.songs[currentCrosspromoId].artist);
        }
        if (CpAdditionalSongInfoEvent != null)
        {
            // The banner may still be null here if its download failed or has not finished. It is
            // cleared right after this, so a later song never reuses it.
            CpAdditionalSongInfoEvent(crosspromoPlaylist.songs[currentCrosspromoId].additionalLinks, banner);
        }
        nextSongReady = false;
        banner = null;
        currentCrosspromoId++;
        // Example: with three songs, playing index 2 moves the index to 3, which wraps to 0, so
        // the first song is preloaded next.
        if(currentCrosspromoId == crosspromoPlaylist.songs.Count)
        {
            currentCrosspromoId = 0;
        }
        LoadNextAudio(crosspromoPlaylist.songs[currentCrosspromoId].songUrl);
        LoadNextBanner(crosspromoPlaylist.songs[currentCrosspromoId].bannerUrl);
    }

    public delegate void AdditionalSongInfoDelegate(Dictionary<string, string> additionalLinks, Texture2D banner);
    public event AdditionalSongInfoDelegate CpAdditionalSongInfoEvent;

    public delegate void PlaybackDelegate(string songName, string artistName);
    public event PlaybackDelegate CpPlaybackStartedEvent;

    public event Action CpPlaybackResumedEvent;

    public event Action CpPlaybackStoppedEvent;

    public event Action CpPlaybackEndedEvent;

    public delegate void ErrorDelegate(String error);
    public event ErrorDelegate CpErrorEvent;

    //Network operations
    IEnumerator GetAudioClip(String url, AudioType audioType = AudioType.MPEG)
    {
        using (UnityWebRequest uwr = UnityWebRequestMultimedia.GetAudioClip(url, audioType))
        {
            yield return uwr.SendWebRequest();

            // On failure the error text is raised and nextSongReady stays false, so PlayCrosspromo
            // keeps returning early.
            if (uwr.isNetworkError || uwr.isHttpError)
            {
                CpErrorEvent?.Invoke(uwr.error);
                yield break;
            }
            else
            {
                audioClip = DownloadHandlerAudioClip.GetContent(uwr);
                nextSongReady = true;
            }
        }
    }

    IEnumerator GetBanner(String url)
    {
        using (UnityWebRequest uwr = UnityWebRequestTexture.GetTexture(url))
        {
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError || uwr.isHttpError)
            {
                yield break;
            }
            else if (url == crosspromoPlaylist.songs[currentCrosspromoId].bannerUrl)
            {
                banner = DownloadHandlerTexture.GetContent(uwr);
            }
        }
    }

}
