using UnityEngine;
using System.Collections.Generic;
using TapjoyUnity;

// Wraps the Tapjoy SDK: placements (ads shown at points of the game), the video placement, the offerwall and the
// virtual-currency balance they earn, which the server turns into rubies. Lives across scenes.
public class TapjoyManager : MonoBehaviour
{
	static TapjoyManager instance;
	Dictionary<string, TJPlacement> m_placements = new Dictionary<string, TJPlacement>();
	List<TJPlacement> m_showWhenReady = new List<TJPlacement>();
	TJPlacement m_videoPlacement;
	TapjoyPlacement.BalanceType m_balanceType;
	bool m_offerwall;

	public static TapjoyManager Instance
	{
		get { return instance; }
	}

	public bool isConnected
	{
		get { return Tapjoy.IsConnected; }
	}

	void Awake()
	{
		// A second copy from a reloaded scene goes, so the balance handler is subscribed once.
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		// Subscribed before Connect so no balance response is missed.
		Tapjoy.OnGetCurrencyBalanceResponse += OnBalance;
		Tapjoy.Connect();
	}

	void OnDestroy()
	{
		if (instance == this) {
			// Only the kept instance subscribed.
			Tapjoy.OnGetCurrencyBalanceResponse -= OnBalance;
		}
	}

	public void PlacementRequest(string placementName, bool showNow)
	{
		if (!isConnected) {
			return;
		}
		TJPlacement placement;
		if (!m_placements.TryGetValue(placementName, out placement)) {
			placement = TJPlacement.CreatePlacement(placementName);
			placement.OnContentDismiss = OnContentDismiss;
			m_placements[placementName] = placement;
		}
		placement.RequestContent();
		// Listed once, however often it is requested.
		if (showNow && !m_showWhenReady.Contains(placement)) {
			m_showWhenReady.Add(placement);
		}
	}

	// A placement's content loads after its request: one asked to show now is shown once it is ready.
	void Update()
	{
		for (int i = 0; i < m_showWhenReady.Count; i++) {
			TJPlacement placement = m_showWhenReady[i];
			if (placement.IsContentReady()) {
				// Removed before showing, and i-- keeps the index on the item that moved into this
				// slot.
				m_showWhenReady.RemoveAt(i--);
				placement.ShowContent();
			}
		}
	}

	// The app-exit ad closes the game when it is dismissed.
	void OnContentDismiss(TJPlacement placement)
	{
		if (placement.name == "AppExit") {
			Application.Quit();
		}
	}

	public void RequestVideoPlacement()
	{
		if (!isConnected) {
			return;
		}
		if (m_videoPlacement == null) {
			m_videoPlacement = TJPlacement.CreatePlacement("VideoAd");
		}
		m_videoPlacement.RequestContent();
	}

	public bool isPlayable()
	{
		return m_videoPlacement != null && m_videoPlacement.IsContentReady();
	}

	public void playAd()
	{
		if (isPlayable()) {
			m_videoPlacement.ShowContent();
		}
		// The next video is requested after each show so one can be ready next time.
		RequestVideoPlacement();
	}

	public void ShowOfferwall()
	{
		if (!isConnected) {
			return;
		}
		Tapjoy.ShowOffers();
		// Set before the balance request, so its response counts as offerwall earnings.
		m_offerwall = true;
		Tapjoy.GetCurrencyBalance();
	}

	public void GetTapjoyBalance(TapjoyPlacement.BalanceType type)
	{
		m_balanceType = type;
		m_offerwall = false;
		Tapjoy.GetCurrencyBalance();
	}

	// What the videos and the offerwall earned becomes rubies through the server.
	void OnBalance(string currencyName, int balance)
	{
		// Nothing earned, nothing to spend or send.
		if (balance <= 0) {
			return;
		}
		// The whole balance is spent, so the next balance response does not reward the same
		// earnings again.
		Tapjoy.SpendCurrency(balance);
		if (m_offerwall) {
			GameWebManager.Instance.RequestOfferwallReward(balance);
		} else {
			GameWebManager.Instance.RequestVideoAdsReward(m_balanceType == TapjoyPlacement.BalanceType.LobbyAd ? 11 : 14, balance);
		}
		GameData.ruby += balance;
		if (LobbyGUIManager.Instance != null) {
			LobbyGUIManager.SetRuby();
		}
	}
}
