namespace Lantera
{
    /// <summary>
    /// The size the video is shown at, in pixels: the video's height and its container's sides.
    /// </summary>
    public enum VideoSize
    {
        Size256x384 = 256
    }

    public enum VideoAnchorPosition
    {
        topLeft,
        topCenter,
        topRight,
        middleLeft,
        middleCenter,
        middleRight,
        bottomLeft,
        bottomCenter,
        bottomRight
    }

    public enum EventType
    {
        display,
        click
    }
}
