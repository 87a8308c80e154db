// Stand-ins for the ad and analytics SDKs that the scripts call, not the SDKs themselves: Unity Ads
// (UnityEngine.Advertisements), Unity Analytics (UnityEngine.Analytics), Heyzap, AppLovin, StartApp and AdMob. None
// shows or sends anything: a network is ready only when the host puts its name into Sdk.ready, and each show, load,
// fetch, banner and event is recorded in Sdk.calls.
using System.Collections.Generic;

public static class Sdk {
	/// <summary>The networks that have an ad: "UnityAds", "Heyzap", "AppLovin".</summary>
	public static readonly HashSet<string> ready = new HashSet<string>();
	public static readonly List<string> calls = new List<string>();
}

namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool IsReady() => Sdk.ready.Contains("UnityAds");
		public static void Show() => Sdk.calls.Add("UnityAds.Show");
	}
}

namespace UnityEngine.Analytics {
	public static class Analytics {
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData) => Sdk.calls.Add("Analytics." + customEventName);
	}
}

namespace Heyzap {
	/// <summary>Serves both call forms of the scripts: isAvailable/show and IsAvailable/Show/Fetch.</summary>
	public static class HZInterstitialAd {
		public static bool IsAvailable() => Sdk.ready.Contains("Heyzap");
		public static bool isAvailable() => IsAvailable();
		public static void Show() => Sdk.calls.Add("Heyzap.Show");
		public static void show() => Show();
		public static void Fetch() => Sdk.calls.Add("Heyzap.Fetch");
	}
}

public static class AppLovin {
	public static bool HasPreloadedInterstitial() => Sdk.ready.Contains("AppLovin");
	public static void ShowInterstitial() => Sdk.calls.Add("AppLovin.ShowInterstitial");
	public static void PreloadInterstitial() => Sdk.calls.Add("AppLovin.PreloadInterstitial");
}

namespace StartApp {
	public static class StartAppWrapper {
		public static void showAd() => Sdk.calls.Add("StartApp.showAd");
		public static void loadAd() => Sdk.calls.Add("StartApp.loadAd");
	}
}

namespace admob {
	public enum AdSize { Banner }

	public enum AdPosition { TOP_LEFT, BOTTOM_LEFT }

	public class Admob {
		static readonly Admob instance = new Admob();
		public static Admob Instance() => instance;
		public void showBannerRelative(AdSize size, AdPosition position, int marginY) => Sdk.calls.Add("AdMob.Banner." + position);
	}
}
