// The shop: gem to coin, buying rubies, the coupon, video ads, the offerwall and the tutorial reward.
using System.Reflection;
using TapjoyUnity;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class ShopTests
{
	/// <summary>
	/// Returns the message label text of the MessagePopup that Game.Find locates, or null when none
	/// is found. The tests use null to mean the popup has closed.
	/// </summary>
	static string Popup() { MessagePopup p = Game.Find<MessagePopup>(); return p == null ? null : p.messageLabel.text; }
	/// <summary>
	/// Reads a non-public instance field by reflection so a test can check UI state that the class
	/// does not expose. If the name is wrong, GetField returns null and the GetValue call throws
	/// NullReferenceException. A wrong T throws InvalidCastException.
	/// </summary>
	static T Get<T>(object owner, string field) { return (T)owner.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(owner); }

	/// <summary>
	/// Sets the ruby count on the server's user before logging in, because the login copies that
	/// count into GameData. The later tests rely on this, for example GameData.ruby is 7 right
	/// after Shop(game, 7). It then opens the shop from the lobby.
	/// </summary>
	static GameServer.User Shop(Game game, int ruby)
	{
		GameServer.User u = game.Veteran();
		u.Ruby = ruby;
		game.Login().Do("click LobbyGUIManager.OnShop");
		return u;
	}

	[Fact]
	public void GemToCoinAsksThenTheServerMovesTenRubiesToAThousandCoins()
	{
		using (Game game = new Game())
		{
			// Starts with 25 rubies. One exchange costs 10 rubies and gives 1,000 coins, so the
			// user ends at 0 + 1000 coins and 25 - 10 = 15 rubies.
			GameServer.User u = Shop(game, 25);
			game.Do("click ShopGemToCoin.OnExchange");
			Assert.Equal(string.Format(Game.Text(89), 10, "1,000"), Popup());
			// The first popup (Text 89) only asks. The server is contacted after its OK, and the
			// result comes back as Text 90 with the same numbers.
			game.Do("click MessagePopup.OnOk", "wait 1");
			Assert.Equal(string.Format(Game.Text(90), 10, "1,000"), Popup());
			Assert.Equal((1000L, 15), (u.Coin, u.Ruby));
			// The client's GameData must match the server's user after the exchange, and the gold
			// label shows the comma-grouped amount.
			Assert.Equal((1000L, 15), (GameData.Coin, GameData.ruby));
			Assert.Contains("goldLabel0 \"1,000\"", game.Screen);
		}
	}

	[Fact]
	public void TooFewRubiesShowsText86AndItsOkAsksTheServerNothing()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 5);
			// Five rubies are fewer than the 10 an exchange costs, so the client refuses with Text
			// 86. Its OK closes the popup and sends nothing, leaving 0 coins and 5 rubies on the
			// server.
			game.Do("click ShopGemToCoin.OnExchange");
			Assert.Equal(Game.Text(86), Popup());
			game.Do("click MessagePopup.OnOk", "wait 1");
			Assert.Null(Popup());
			Assert.Equal((0L, 5), (u.Coin, u.Ruby));
		}
	}

	[Fact]
	public void OverTheCoinCapTheServerRefusesTheExchange()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 25);
			// The balance is written while holding the store's lock, so it is ordered with other
			// code that locks the same store. Adding 1,000 coins to CapCap - 500 would pass the
			// cap by 500.
			lock (game.Server.Store) u.Coin = GameServer.Store.CoinCap - 500;
			game.Do("click ShopGemToCoin.OnExchange", "click MessagePopup.OnOk", "wait 1");
			Assert.Equal((GameServer.Store.CoinCap - 500, 25), (u.Coin, u.Ruby));
			// GameData still shows 0 coins because the near-cap balance was written after login,
			// so the client never loaded it.
			Assert.Equal((0L, 25), (GameData.Coin, GameData.ruby));
			Assert.Equal(Game.Text(87), Popup());
			// After the refusal (Text 87) the touch block panel must be released, or the lobby
			// would stay blocked.
			Assert.False(LobbyGUIManager.Instance.isEnableTouchBlockPanel());
		}
	}

	[Fact]
	public void BuyingRubiesStaysUnpaidAndThePlayerKeepsHisRubies()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 7);
			game.Do("click PurchaseItem.OnPurchase");
			// The confirmation shows Text 91 formatted with a price of 1000f and 100 rubies.
			Assert.Equal(string.Format(Game.Text(91), 1000f, 100), Popup());
			game.Do("click MessagePopup.OnOk", "wait 1");
			Assert.Contains("Billing stand-in: unpaid", game.Log);
			Assert.False(LobbyGUIManager.Instance.isEnableTouchBlockPanel());
			Assert.Equal((7, 7), (u.Ruby, GameData.ruby));
			// the billing plugin's answer is not the player's to type
			game.Do("click PayraizManager.onPurchaseResult {\"RESULT_CODE\":\"100\",\"ORDER_NO\":\"R2\"}", "wait 1");
			// Injecting a purchase result through onPurchaseResult still leaves 7 rubies on both
			// sides. The result on its own grants nothing.
			Assert.Equal((7, 7), (u.Ruby, GameData.ruby));
		}
	}

	[Fact]
	public void AnUnpaidCouponShowsText95()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 7);
			// With no paid purchase, the coupon ends in Text 95 and grants no rubies.
			game.Do("click CouponButton.OnCoupon", "wait 1");
			Assert.Equal(Game.Text(95), Popup());
			Assert.Equal((7, 7), (u.Ruby, GameData.ruby));
		}
	}

	[Fact]
	public void ThePaidPathNeedsBothTheTestsBillingAndItsReceiptCheck()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 7);
			// The client-side paid flag alone is not enough. The popup closes with no result and
			// rubies stay at 7, because the server's receipt check still fails.
			MeldedorActivity.PaidForTest = true;
			game.Do("click PurchaseItem.OnPurchase", "click MessagePopup.OnOk", "wait 1");
			Assert.Null(Popup());
			Assert.Equal((7, 7), (u.Ruby, GameData.ruby));
			// With the receipt check passing too, the purchase adds 100 rubies: 7 + 100 = 107,
			// reported with Text 92.
			game.Server.Settings.ReceiptsPaidForTest = true;
			game.Do("click PurchaseItem.OnPurchase", "click MessagePopup.OnOk", "wait 1");
			Assert.Equal(string.Format(Game.Text(92), 1000f, 100), Popup());
			Assert.Equal((107, 107), (u.Ruby, GameData.ruby));
			// After a paid purchase the coupon grants 300 rubies: 107 + 300 = 407. This is
			// reported with Text 94, the same text the video ad uses for its 2 rubies.
			game.Do("click MessagePopup.OnOk", "click CouponButton.OnCoupon", "wait 1");
			Assert.Equal(string.Format(Game.Text(94), 300), Popup());
			Assert.Equal((407, 407), (u.Ruby, GameData.ruby));
		}
	}

	[Fact]
	public void AWatchedVideoAdRewardsTwoRubiesThroughTheServer()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 7);
			ShopAdPanel ad = Game.Find<ShopAdPanel>();
			// Before any ad plays, the panel's video-available object is active.
			Assert.True(Get<GameObject>(ad, "m_YesVideoObject").activeSelf);
			game.Do("click ShopAdPanel.OnVedioAdButton");
			Assert.True(LobbyGUIManager.Instance.isShowAdPopup());
			// The OK on the confirm popup plays the rewarded video. The server then adds 2 rubies
			// (7 to 9) and the confirm popup closes.
			game.Do("click ConfirmAdPopup.OnButtonOk", "wait 1");
			Assert.Contains("Unity Ads stand-in: would show rewardedVideoZone", game.Log);
			Assert.Equal(string.Format(Game.Text(94), 2), Popup());
			Assert.False(LobbyGUIManager.Instance.isShowAdPopup());
			Assert.Equal((9, 9), (u.Ruby, GameData.ruby));
		}
	}

	[Fact]
	public void WithoutUnityAdsATapjoyVideoRewardsWhatItEarned()
	{
		using (Game game = new Game())
		{
			// With Unity Ads not ready, the video goes through Tapjoy. The earned amount of 3 is
			// set before login, and the reward is 7 + 3 = 10. The confirm popup shows its Tapjoy
			// notice label on this path.
			Advertisement.Ready = false;
			Tapjoy.Earned = 3;
			GameServer.User u = Shop(game, 7);
			game.Do("click ShopAdPanel.OnVedioAdButton");
			Assert.True(Get<UILabel>(Game.Find<ConfirmAdPopup>(), "m_TapjoyNoticeLabel").gameObject.activeSelf);
			game.Do("click ConfirmAdPopup.OnButtonOk", "wait 1");
			Assert.Contains("VideoAd", Tapjoy.Shown);
			Assert.Equal((10, 10), (u.Ruby, GameData.ruby));
		}
	}

	[Fact]
	public void AnAdThatCannotPlayClosesItsPopupAndGraysTheButton()
	{
		using (Game game = new Game())
		{
			GameServer.User u = Shop(game, 7);
			// Both video sources are turned off only after the shop has opened. The click then
			// opens no popup, shows the no-video object and grays the icon, and rubies stay at 7.
			Advertisement.Ready = Tapjoy.VideoAvailable = false;
			game.Do("click ShopAdPanel.OnVedioAdButton");
			ShopAdPanel ad = Game.Find<ShopAdPanel>();
			Assert.False(LobbyGUIManager.Instance.isShowAdPopup());
			Assert.True(Get<GameObject>(ad, "m_NoVideoObject").activeSelf);
			Assert.Equal("shop_view_icon_gray", Get<UISprite>(ad, "m_videoIconSprite").spriteName);
			Assert.Equal(7, u.Ruby);
		}
	}

	[Fact]
	public void TheOfferwallsBalanceBecomesRubiesThroughTheServer()
	{
		using (Game game = new Game())
		{
			// The offerwall's earned balance of 5 is credited by the server: 7 + 5 = 12, which the
			// ruby label then shows.
			Tapjoy.Earned = 5;
			GameServer.User u = Shop(game, 7);
			game.Do("click ShopOfferwall.OnShowOfferwall", "wait 1");
			Assert.Contains("offerwall", Tapjoy.Shown);
			Assert.Equal((12, 12), (u.Ruby, GameData.ruby));
			Assert.Contains("rubyLabel0 \"12\"", game.Screen);
		}
	}

	[Fact]
	public void FinishingTheLobbyTutorialShowsTheRubiesTheServerAdded()
	{
		using (Game game = new Game())
		{
			// The following line places the user at tutorial step 2 with coins, 7 rubies and one
			// skill point, so that the upgrade and equip steps below can run.
			GameServer.User u = game.Veteran();
			(u.TutorialStep, u.Coin, u.Ruby, u.Characters[0].SkillPoint) = (2, 5000, 7, 1);
			game.Login().Do("click LobbyGUIManager.OnUpgrade3");
			// The skill items are private, so the second one is clicked directly through
			// reflection.
			Get<SkillItem[]>(LobbyGUIManager.Instance, "skillItems")[1].OnButtonClick();
			game.Do("click SkillPopup.OnUpgrade", "wait 1", "click SkillPopup.OnEquip", "wait 0.5");
			// The NPC dialog is advanced by calling OnNext directly. This finishes the step, and
			// the server moves the user to step 3.
			Get<NPCDialog>(LobbyGUIManager.Instance, "npcDialog").OnNext();
			game.Do("wait 0.5");
			Assert.Equal(3, u.TutorialStep);
			Assert.Contains("tutorialRewardDialog/m_RubyLabel \"" + game.Server.Settings.TutorialRewardGem + "\"", game.Screen);
			// The reward dialog and GameData both reflect the server's TutorialRewardGem added to
			// the starting 7 rubies. Two seconds later the dialog is gone.
			Assert.Equal(7 + game.Server.Settings.TutorialRewardGem, GameData.ruby);
			game.Do("wait 2");
			Assert.DoesNotContain("tutorialRewardDialog", game.Screen);
		}
	}
}
