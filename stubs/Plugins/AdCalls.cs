// Shared by the ad stand-ins (no plug-in of its own): the calls the game made on the ad services
// (Google Mobile Ads, Unity Ads, Audience Network), recorded in order for the host and the tests.
using System.Collections.Generic;
using UnityEngine;

public static class AdCalls
{
    public static readonly List<string> Calls = new List<string>();

    static AdCalls()
    {
        EngineHost.ResetHooks += Calls.Clear;
    }
}
