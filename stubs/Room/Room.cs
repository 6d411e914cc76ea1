// Stand-in for the realtime room that NetworkManager joins (a Photon room with one rival): in process; what the local player sends is printed and kept, the host or a test pushes the rival's packets and can make the rival leave.
using System;
using System.Collections.Generic;
using System.IO;

public static class Room
{
    public static TextWriter output = Console.Out;
    public static List<string> sent = new List<string>();

    public static string myName = "ME";
    public static string rivalName = "RIVAL";

    static Action<string> onReceive;
    static Action onRivalLeft;

    public static void Join(Action<string> receive, Action rivalLeft)
    {
        sent.Clear();
        onReceive = receive;
        onRivalLeft = rivalLeft;
        output.WriteLine("  room: joined with " + rivalName);
    }

    public static void Leave()
    {
        if (onReceive == null)
            return;

        onReceive = null;
        onRivalLeft = null;
        output.WriteLine("  room: left");
    }

    public static void Send(string packet)
    {
        sent.Add(packet);
        output.WriteLine("  room sent: " + packet);
    }

    // The rival's packet arriving.
    public static void Receive(string packet)
    {
        if (onReceive != null)
            onReceive(packet);
    }

    public static void RivalLeave()
    {
        if (onRivalLeft != null)
            onRivalLeft();
    }
}
