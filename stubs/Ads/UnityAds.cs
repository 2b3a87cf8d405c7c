// Stand-in for Unity Ads (UnityEngine.Advertisements) and Unity Monetization, plain: placements are
// ready at once, a shown ad finishes on the next frame (never inside Show), banners show and hide;
// each show prints.
using System;

namespace UnityEngine.Advertisements
{
    public static class Advertisement
    {
        public static class Banner
        {
            public static void Load(string placementId) { }
            public static void Show(string placementId) { Console.WriteLine("Ad: unity banner shown"); }
            public static void Hide(bool destroy = false) { }
        }

        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady(string placementId) { return true; }
    }
}

namespace UnityEngine.Monetization
{
    public enum ShowResult { Finished, Failed }

    public delegate void ShowAdFinishCallback(ShowResult finishState);

    public class PlacementContent
    {
        public string placementId;
    }

    public class ShowAdPlacementContent : PlacementContent
    {
        public void Show(ShowAdFinishCallback finishCallback)
        {
            Console.WriteLine("Ad: unity " + placementId + " shown");
            Engine.NextFrame(() => finishCallback?.Invoke(ShowResult.Finished));
        }
    }

    public static class Monetization
    {
        public static void Initialize(string gameId, bool testMode) { }
        public static bool IsReady(string placementId) { return true; }
        public static PlacementContent GetPlacementContent(string placementId) { return new ShowAdPlacementContent { placementId = placementId }; }
    }
}
