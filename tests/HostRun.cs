using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays the example's host with its output kept for the test to read.
public class HostRun
{
    public StringWriter screen = new StringWriter();

    public HostRun(string start, params string[] actions)
    {
        // Output is redirected before Start so whatever the start writes is captured too.
        Host.output = screen;
        Host.Start(start);
        Do(actions);
    }

    public HostRun Do(params string[] actions)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            // The first word is the command and the rest are its arguments: "wait 3" becomes
            // Host.Do("wait", ["3"]).
            string[] parts = actions[i].Split(' ');
            Host.Do(parts[0], parts[1..]);
        }
        return this;
    }

    public string Text
    {
        get { return screen.ToString(); }
    }

    public InGameManager InGame
    {
        // The member name is used as Common spells it.
        get { return Common.InGmaeManager; }
    }

    // Raises the scope, aims at the point and fires, then waits for the next turn.
    public HostRun Shoot(Vector3 at)
    {
        Do("hold");
        AimAt(at);
        return Do("release", "wait 4");
    }

    // Drags the scope until the main player's muzzle points at the point, as a player would.
    public HostRun AimAt(Vector3 point)
    {
        PlayerManager player = InGame.mainPlayer;
        // The point is moved into the player's own frame, measured from the muzzle, so yaw and
        // pitch come out relative to where the player faces.
        Vector3 local = Quaternion.Inverse(player.transform.rotation) * (point - player.equipGunController.muzzle.position);
        float yaw = System.MathF.Atan2(local.x, local.z) * Mathf.Rad2Deg;
        // Pitch is negative when the point is above the muzzle. A point 1 up at 20 ahead gives
        // about -2.86°.
        float pitch = -System.MathF.Atan2(local.y, new Vector3(local.x, 0, local.z).magnitude) * Mathf.Rad2Deg;
        // Angles are divided by aimSpeed to turn them into drag amounts. Round-trip invariant
        // formatting keeps the decimal point and full precision in any locale.
        Host.Do("aim", (yaw / player.aimSpeed).ToString("R", System.Globalization.CultureInfo.InvariantCulture), (-pitch / player.aimSpeed).ToString("R", System.Globalization.CultureInfo.InvariantCulture));
        return this;
    }
}
