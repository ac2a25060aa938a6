/*
 * Plain field-only classes that carry data: small event and info records (consent, song state, ad
 * request, completion and error, session length), plus nested serializable types for a playlist
 * catalog, a settings response with per-provider ad configuration, and a geolocation result. The
 * only behaviour is in Playlist. It keeps a private cursor into its song list, which GetNextSong
 * advances and wraps. RandomizeSongOrder reorders the list through VUtils.Shuffle, and
 * TagSongsWithPlaylist stamps the playlist id onto every song it holds.
 */
using System.Collections.Generic;
using System;

namespace EvnoRa
{
    public class AConsent
    {
        public string ip;
        public string clientId;
        public string consent;
    }

    public class ASongInfo
    {
        public int song_id;
        public int genre_id;
        public int state;
    }

    public class AGeneralInfo
    {
        public string applicationID;
        public string info;
    }

    public class AAdCompleted
    {
        /// <summary>
        /// The tag starts with a fixed default, so each new instance names its own event kind
        /// unless a caller overwrites it; the request and error records follow the same pattern.
        /// </summary>
        public string tag = "ad_completed";
        public string provider;
        public string country;
    }

    public class AAdRequest
    {
        public string applicationID;
        public string tag = "ad_requested";
        public string provider;
        public string country;
        public string type;
    }

    public class AAdError
    {
        public string tag = "ad_error";
        public string provider;
        public string reason;
    }

    public class ASessionDuration
    {
        public int duration;
    }

    public class Serializables
    {
        [System.Serializable]
        public class Catalog
        {
            public List<Playlist> catalog;
        }


        [System.Serializable]
        public class Playlist
        {
            public int id;
            public string title;
            public List<Song> songs;
            /// <summary>
            /// Index of the song GetNextSong will return next. It starts at 0, and
            /// RandomizeSongOrder does not reset it, so playback continues from the same position
            /// in the reordered list.
            /// </summary>
            private int m_currentSong;

            /// <summary>
            ///     Shuffles the songs in the list.
            /// </summary>
            public void RandomizeSongOrder()
            {
                VUtils.Shuffle(songs);
            }


            /// <summary>
            ///     Gets the next song, starting again from the first one
            ///     after the last.
            /// </summary>
            ///
            /// <returns>
            ///     The next song.
            /// </returns>
            public Song GetNextSong()
            {
                // The wrap check runs before the read, so a cursor at or past the end restarts at
                // 0; this also covers a list that shrank since the last call. On an empty list the
                // cursor becomes 0 and songs[0] throws ArgumentOutOfRangeException.
                if (m_currentSong >= songs.Count)
                {
                    m_currentSong = 0;
                }

                Song s = songs[m_currentSong];
                // The cursor moves only after the read. With 3 songs, successive calls return
                // indexes 0, 1, 2, 0, 1 and so on.
                m_currentSong++;

                return s;
            }

            public void TagSongsWithPlaylist()
            {
                foreach (Song s in songs)
                {
                    // Each song gets the playlist's int id, so the song still identifies its
                    // playlist when handled on its own. Calling this again just rewrites the same
                    // value.
                    s.playlist = id;
                }
            }
        }


        [System.Serializable]
        public class Song
        {
            /// <summary>
            /// Song ids are strings, while Playlist.id and Song.playlist are ints.
            /// </summary>
            public string id;
            public string title;
            public string artist;
            public string site;
            public string album;
            /// <summary>
            /// Duration is kept as text; nothing here parses it.
            /// </summary>
            public string duration;
            public int playlist;
        }


        [System.Serializable]
        public class MusicRoot
        {
            public Music music;
        }


        [System.Serializable]
        public class Music
        {
            public string source;
            public int id;
            public string title;
        }


        [System.Serializable]
        public class SettingsRoot
        {
            public Settings settings;
            /// <summary>
            /// The token travels next to the settings object rather than inside it.
            /// </summary>
            public string token;
        }


        [System.Serializable]
        public class Settings
        {
            /// <summary>
            /// Each ad provider has its own member. All four provider classes share the same shape:
            /// priority, a list of Urls and vastversion.
            /// </summary>
            public AppSettings appsettings;
            public AdsWizz adswizz;
            public TritonDigital tritondigital;
            public TargetSpot targetspot;
            public Instreamatic instreamatic;
        }


        [System.Serializable]
        public class AppSettings
        {
            public int session_data_frequency;
            public int ad_frequency;
            public string geolocation_api;
        }


        [System.Serializable]
        public class AdsWizz
        {
            public int priority;
            public List<Urls> urls;
            public int vastversion;
        }


        [System.Serializable]
        public class TritonDigital
        {
            public int priority;
            public List<Urls> urls;
            public int vastversion;
        }


        [System.Serializable]
        public class Instreamatic
        {
            public int priority;
            public List<Urls> urls;
            public int vastversion;
        }


        [System.Serializable]
        public class TargetSpot
        {
            public int priority;
            public List<Urls> urls;
            public int vastversion;
        }


        [System.Serializable]
        public class Urls
        {
            /// <summary>
            /// Each entry pairs a type string with a url, so a provider can list several typed
            /// endpoints.
            /// </summary>
            public string type;
            public string url;
        }

        [System.Serializable]
        public class GeoLocationRoot
        {
            public string city;
            public string country;
            public string countryCode;
            /// <summary>
            /// Latitude and longitude are the only non-string fields in the geolocation result.
            /// </summary>
            public float lat;
            public float lon;
            public string query;
            public string region;
            public string regionName;
            public string status;
            public string timezone;
            public string zip;
        }
    }
}
