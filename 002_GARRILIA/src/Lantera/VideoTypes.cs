namespace Lantera
{
    /// <summary>
    /// The size the video is shown at, in pixels wide by high.
    /// </summary>
    public struct VideoSize
    {
        public static readonly VideoSize Size256x384 = new VideoSize(256, 384);

        public readonly int width;
        public readonly int height;

        public VideoSize(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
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
