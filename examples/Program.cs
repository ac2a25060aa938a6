using UnityEngine;

namespace Examples
{
    /// <summary>
    /// One short example of each SDK job the game itself does not call.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Engine.Reset();
            AudioExample.Run();
            Engine.Reset();
            SdkUtilitiesExample.Run();
            Engine.Reset();
            CloudConsentTagsExample.Run();
            GameServicesExample.Run();
        }
    }
}
