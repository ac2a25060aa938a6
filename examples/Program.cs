using UnityEngine;

namespace Examples
{
    public static class Program
    {
        public static void Main()
        {
            Engine.Reset();
            AudioExample.Run();
            Engine.Reset();
            SdkUtilitiesExample.Run();
        }
    }
}
