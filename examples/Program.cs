using UnityEngine;

static class Program
{
    static void Main()
    {
        Engine.Reset();
        SdkUtilitiesExample.Run();
    }
}
