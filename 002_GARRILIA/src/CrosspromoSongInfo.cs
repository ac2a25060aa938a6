/*
 * One cross-promo song held by value: id, song and banner URLs, title, artist, and named links.
 */
using System.Collections.Generic;

public struct CrosspromoSongInfo
{
    public int id;
    public string songUrl;
    public string title;
    public string artist;
    public Dictionary<string, string> additionalLinks;
    public string bannerUrl;
}
