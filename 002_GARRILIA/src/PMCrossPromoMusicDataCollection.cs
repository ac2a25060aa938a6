using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

/// <summary>
/// The songs the audio cross-promo plays, read from the PMCrossPromoMusicData data file.
/// </summary>
public static class PMCrossPromoMusicDataCollection
{
    public static readonly List<PMCrossPromoMusicData> musicData = JsonSerializer.Deserialize<List<PMCrossPromoMusicData>>(
        Resources.Load<TextAsset>("PMCrossPromoMusicData").text, new JsonSerializerOptions { IncludeFields = true });
}

public class PMCrossPromoMusicData
{
    public string songUrl;
    public string title;
    public string artist;
    public string bannerUrl;
    public Dictionary<string, string> additionalLinks;
}
