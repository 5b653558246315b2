// Stand-in for the AdMob ad service, which can't run here: each call prints the ad it would show.
using System;

public class admob_manager
{
    public static readonly admob_manager Instance = new admob_manager();

    public void RequestBanner() { Console.WriteLine("ad: banner requested"); }
    public void ShowInterstitial() { Console.WriteLine("ad: interstitial shown"); }
    public void ShowRewardBasedVideo() { Console.WriteLine("ad: reward based video shown"); }
}
