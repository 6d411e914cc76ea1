// Stand-in for the Vibration plugin: no device to shake; each call's length is recorded.
using System.Collections.Generic;

public static class Vibration
{
    public static List<long> vibrations = new List<long>();

    public static void Vibrate(long milliseconds)
    {
        vibrations.Add(milliseconds);
    }
}
