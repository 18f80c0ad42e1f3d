// Stand-in for Unity Ads (UnityEngine.Advertisements). Nothing is shown: an ad reports what it would show and finishes.
// An ad is ready unless the UNITY_ADS setting is 0.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }
	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}
	public static class Advertisement
	{
		public static bool Ready = Environment.GetEnvironmentVariable("UNITY_ADS") != "0";
		/// <summary>
		/// Ignores the placement, unlike Unity Ads.
		/// </summary>
		public static bool IsReady(string placement) { return Ready; }
		public static void Show(string placement, ShowOptions options)
		{
			Debug.Log("Unity Ads stand-in: would show " + placement);
			if (options != null && options.resultCallback != null) options.resultCallback(Ready ? ShowResult.Finished : ShowResult.Failed);
		}
	}
}
