// Stand-in for the ad plug-in's PluginMaster: no ad service is rebuilt; it only logs that an
// interstitial would show.
using UnityEngine;

public static class PluginMaster
{
    public static void ShowInterstitial()
    {
        Debug.Log("PluginMaster: an interstitial ad would show now");
    }
}
