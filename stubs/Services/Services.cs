// Stand-ins for the ad network, the app store and the sign-in service with its leaderboard:
// plain stand-ins, not rebuilt; they log what they are asked. Whether a rewarded video is ready
// and watched is the setting QUADANEX_VIDEO (watched, skipped or none; watched by default). The
// store always answers unpaid; only a test's own call to Grant makes it answer paid, until the
// test revokes it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Services
{
    public enum VideoAnswer
    {
        Watched,
        Skipped,
        None
    }

    public static class AdNetwork
    {
        public static VideoAnswer Video = Environment.GetEnvironmentVariable("QUADANEX_VIDEO") switch
        {
            "skipped" => VideoAnswer.Skipped,
            "none" => VideoAnswer.None,
            _ => VideoAnswer.Watched
        };

        public static void ShowBanner() => Debug.Log("Ads: banner shown");

        public static void HideBanner() => Debug.Log("Ads: banner hidden");

        public static void ShowInterstitial() => Debug.Log("Ads: interstitial shown");

        public static bool IsVideoReady() => Video != VideoAnswer.None;

        /// <summary>
        /// Plays a rewarded video; closed is told whether it was watched to the end.
        /// </summary>
        public static void ShowRewardedVideo(Action<bool> closed)
        {
            Debug.Log("Ads: rewarded video " + (Video == VideoAnswer.Watched ? "watched" : "closed early"));
            closed(Video == VideoAnswer.Watched);
        }

        public static void ShowTestSuite() => Debug.Log("Ads: mediation test suite");
    }

    public static class Store
    {
        private static readonly HashSet<string> granted = new HashSet<string>();

        /// <summary>
        /// For a test's own call only: the store answers paid for this product.
        /// </summary>
        public static void Grant(string product) => granted.Add(product);

        /// <summary>
        /// Undoes Grant, where the test that granted ends.
        /// </summary>
        public static void Revoke(string product) => granted.Remove(product);

        public static void Purchase(string product, Action<bool> done)
        {
            bool paid = granted.Contains(product);
            Debug.Log($"Store: purchase of {product} " + (paid ? "paid" : "not paid"));
            done(paid);
        }

        public static void Restore(Action<string> restored)
        {
            Debug.Log($"Store: restore, {granted.Count} purchase(s)");
            foreach (var product in granted) restored(product);
        }
    }

    public static class GameServices
    {
        public static bool SignedIn { get; private set; }

        public static void SignIn()
        {
            SignedIn = true;
            Debug.Log("Sign-in: local player");
        }

        public static void ReportScore(long score, string board) => Debug.Log($"Leaderboard {board}: score {score} submitted");

        public static void ShowLeaderboard(string board) => Debug.Log($"Leaderboard {board}: shown");
    }
}
