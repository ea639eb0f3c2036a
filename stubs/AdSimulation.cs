// Switches of the ad stand-ins (AdMob, AppLovin), read from the environment at start; in-process tests may set them.
using System;

public static class AdSimulation
{
    /// <summary>ADS_LOAD_FAILS=1: every ad load fails and nothing becomes ready.</summary>
    public static bool LoadFails { get; set; } = Environment.GetEnvironmentVariable("ADS_LOAD_FAILS") == "1";
    /// <summary>ADS_VIDEO_CLOSED_EARLY=1: the user closes every rewarded video early, so no reward.</summary>
    public static bool VideoClosedEarly { get; set; } = Environment.GetEnvironmentVariable("ADS_VIDEO_CLOSED_EARLY") == "1";
}
