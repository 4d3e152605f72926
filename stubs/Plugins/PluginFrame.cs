// Shared by the plug-in stand-ins (no plug-in of its own): runs an SDK callback on the next frame,
// the way the real SDKs answer asynchronously. Pending calls are dropped when the host starts a
// fresh player.
using System;
using UnityEngine;

internal static class PluginFrame
{
    private static int epoch;

    static PluginFrame()
    {
        EngineHost.ResetHooks += () => epoch++;
    }

    public static void Next(Action action)
    {
        int mine = epoch;
        Action once = null;
        once = () =>
        {
            EngineHost.TweenUpdate -= once;
            if (mine == epoch)
            {
                // As in the player, an error in a callback is logged and the frame goes on.
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        };
        EngineHost.TweenUpdate += once;
    }
}
