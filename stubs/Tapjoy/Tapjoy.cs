// Stand-in for the Tapjoy SDK (ads and offerwall). Nothing is shown: a placement, a video or the offerwall reports what it
// would show and closes at once. A placement's content is ready from the frame after its request (it loads
// meanwhile). Connecting always succeeds; a video plays to its end unless the
// TAPJOY_VIDEO setting is 0; the virtual-currency balance the offerwall and videos earn is kept here and grows by
// the amount the TAPJOY_EARN setting gives (default 0: nothing was earned). Callbacks to destroyed objects (those of a
// program that ended, Host.Reset) are dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace TapjoyUnity
{
	public static class Tapjoy
	{
		public static event Action OnVideoStart;
		public static event Action<string> OnVideoError;
		public static event Action OnVideoComplete;
		public static event Action<string, int> OnGetCurrencyBalanceResponse;

		public static bool VideoAvailable = Environment.GetEnvironmentVariable("TAPJOY_VIDEO") != "0";
		public static int Earned = int.Parse(Environment.GetEnvironmentVariable("TAPJOY_EARN") ?? "0");
		public static readonly List<string> Shown = new List<string>();
		static int balance;

		public static bool IsConnected { get; private set; }
		public static void Connect() { IsConnected = true; Debug.Log("Tapjoy stand-in: connected"); }

		public static void ShowOffers()
		{
			Debug.Log("Tapjoy stand-in: would show the offerwall");
			Shown.Add("offerwall");
			balance += Earned;
		}
		internal static void PlayVideo(string placement)
		{
			Debug.Log("Tapjoy stand-in: would play the video of " + placement);
			Shown.Add(placement);
			foreach (Action h in Live(OnVideoStart)) h();
			if (!VideoAvailable) { foreach (Action<string> h in Live(OnVideoError)) h("no video"); return; }
			balance += Earned;
			foreach (Action h in Live(OnVideoComplete)) h();
		}
		/// <summary>
		/// Answers at once, inside the call; the real SDK answers later, once its server replies.
		/// </summary>
		public static void GetCurrencyBalance() { foreach (Action<string, int> h in Live(OnGetCurrencyBalanceResponse)) h("ruby", balance); }
		public static void SpendCurrency(int amount) { balance -= Math.Min(amount, balance); }
		static IEnumerable<T> Live<T>(T d) where T : Delegate
		{
			return d == null ? Enumerable.Empty<T>() : d.GetInvocationList().Cast<T>().Where(h => !(h.Target is UnityEngine.Object o) || o != null).ToList();
		}
	}

	public class TJPlacement
	{
		public readonly string name;
		bool requested;
		int requestedFrame;
		public Action<TJPlacement> OnContentDismiss;
		TJPlacement(string name) { this.name = name; }
		public static TJPlacement CreatePlacement(string name) { return new TJPlacement(name); }
		public void RequestContent() { requested = Tapjoy.IsConnected; requestedFrame = Time.frameCount; }
		public bool IsContentReady() { return requested && Time.frameCount > requestedFrame && (!name.StartsWith("Video") || Tapjoy.VideoAvailable); }
		public void ShowContent()
		{
			if (!IsContentReady()) return;
			requested = false;
			if (name.StartsWith("Video")) { Tapjoy.PlayVideo(name); return; }
			Debug.Log("Tapjoy stand-in: would show placement " + name);
			Tapjoy.Shown.Add(name);
			if (OnContentDismiss != null) OnContentDismiss(this);
		}
	}
}
