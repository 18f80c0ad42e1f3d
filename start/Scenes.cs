// The scenes, as the Unity project's scene files would hold them: each builder makes the scene's objects from the game's
// classes (their inspector references become blank placeholders, see UnityEngine.Inspector), sets the asset references
// from Resources/ and the panels' starting states. Also the prefab list.
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	public static void Register()
	{
		Host.RegisterScene("Title", Title);
		Host.RegisterScene("Test", Test);
	}

	// Objects that keep themselves across scenes: made by the Title scene, each destroys its copy when Title comes again.
	static void Keepers()
	{
		Add<GameData>("GameData");
		Add<AndroidBridge>("AndroidBridge");
		Add<TapjoyManager>("TapjoyManager");
		Add<ExitBannerManager>("ExitBannerManager");
		Add<MaintenanceManager>("MaintenanceManager");
		Add<PayraizManager>("PayraizManager");
	}

	static void Title()
	{
		Keepers();
		UIRoot();
		TitleTextManager texts = Add<TitleTextManager>("TitleTextManager");
		Texts(texts, "TitleText");
		Title title = Add<Title>("Title");
		title.touchScreen.name = "touch";
		foreach (MonoBehaviour panel in new MonoBehaviour[] { title.m_ExitPanel, title.m_userNamePanel, title.m_MessagePanel, title.m_ExitNoticePanel })
			panel.gameObject.SetActive(false);
	}

	static void Test()
	{
		UIRoot();
		Texts(Add<TextManager>("TextManager"), "Text");
		Add<GameWebManager>("GameWebManager");
		Add<GameManager>("GameManager");
		Add<TutorialManager>("TutorialManager");
		Add<DialogEventManager>("DialogEventManager");
		LobbyGUIManager lobby = Add<LobbyGUIManager>("LobbyGUIManager");
		Items<AttributeItem>(lobby, "attributeItems", 4);
		Items<SkillItem>(lobby, "skillItems", 5);
		Items<UILabel>(lobby, "goldLabel", 2);
		Items<UILabel>(lobby, "rubyLabel", 2);
		Items<GameObject>(lobby, "character", 2);
		Items<Transform>(lobby, "characterLobbyCharacter", 2);
		Items<UISprite>(lobby, "chevronIconIcons", 2);
		Items<UISprite>(lobby, "reenlistButton", 2);
		// the panels sit in their screens, as in the scene
		Under(lobby, "m_rankingPanel", "ranking");
		Under(lobby, "dailyMissionPanel", "mission1");
		Under(lobby, "m_lobbyMailPanel", "mail");
		Under(lobby, "attributePopup", "popup");
		Under(lobby, "skillPopup", "popup");
		Under(lobby, "reenlistPopup", "popup");
		Under(lobby, "m_confirmAdPopup", "popup");
		Under(lobby, "messageNormalPopup", "messagePopup");
		RankingPanel ranking = (RankingPanel)Field(lobby, "m_rankingPanel").GetValue(lobby);
		Inspector.AddComponent<UILabel>(((Component)Field(ranking, "m_rankLeftTime").GetValue(ranking)).gameObject);
		MailMissions(lobby);
		Shop(lobby);
		Lobby(lobby);
		foreach (string screen in new[] { "setting", "shop", "upgrade1", "upgrade2", "upgrade3", "ranking", "mail", "mission1", "mission2", "mission3",
			"popup", "reenlist", "reenlistUIObject", "messagePopup", "disableTouchPanelObject" })
			Object(lobby, screen).SetActive(false);
		foreach (string panel in new[] { "attributePopup", "skillPopup", "reenlistPopup", "m_confirmAdPopup", "tutorialRewardDialog" })
			Object(lobby, panel).SetActive(false);
		Run();
	}

	// The run's part of the "Test" scene (the HUD, the map, the pools): see RunScene.cs.
	static partial void Run();

	// The hero screen and its characters, the upgrade screens, the reenlist scene, the settings and the event badges.
	static void Lobby(LobbyGUIManager lobby)
	{
		Into(lobby, "upgrade1", "upgrade1HPLabel", "upgrade1AttackLabel", "reenlistButton", "reenlistButtonLabel", "reenlistButtonCollider",
			"reenlistLabel", "upgrade1AfterHPLabel", "upgrade1AfterAttackLabel");
		Into(lobby, "upgrade3", "attributeItems", "skillItems", "skillPointLabel");
		Into(lobby, "reenlist", "reenlistHpLabel", "reenlistAttLabel", "reenlistAnimator", "reenlistParticle");
		Into(lobby, "mainLobby", "m_EventExpSprite", "m_EventCoinSprite", "m_mailCount", "zepeLoginRewardObject");
		Inspector.AddComponent<ReenlistUI>(Object(lobby, "upgrade1"));
		GameObject[] hero = (GameObject[])Field(lobby, "character").GetValue(lobby);
		Inspector.AddComponent<HeroUI>(hero[0]);
		foreach (GameObject g in hero) g.SetActive(false);
		UIWidget[] widgets = { (UILabel)Field(lobby, "reenlistHpLabel").GetValue(lobby), (UILabel)Field(lobby, "reenlistAttLabel").GetValue(lobby) };
		Field(lobby, "reenlistWidgets").SetValue(lobby, widgets);
		Field(lobby, "reenlistTweenAlpha").SetValue(lobby, widgets.Select(w => { TweenAlpha t = w.gameObject.AddComponent<TweenAlpha>(); t.from = 0; t.to = 1; t.enabled = false; return t; }).ToArray());
		// the lobby's 3D heroes stand on their own (a LobbyCharacter hides itself for good when its parent is hidden)
		Transform[] heroes = (Transform[])Field(lobby, "characterLobbyCharacter").GetValue(lobby);
		Transform stand = new GameObject("LobbyCharacters").transform;
		for (int i = 0; i < heroes.Length; i++)
		{
			heroes[i].SetParent(stand, false);
			LobbyCharacter c = Inspector.AddComponent<LobbyCharacter>(heroes[i].gameObject);
			Field(c, "characterType").SetValue(c, (CharacterType)i);
			Items<GameObject>(c, "knifeObject", 2);
		}
		for (int kind = 1; kind <= 2; kind++)
		{
			EventMultiple badge = Inspector.AddComponent<EventMultiple>(Object(lobby, kind == 1 ? "m_EventExpSprite" : "m_EventCoinSprite"));
			Field(badge, "m_EventKind").SetValue(badge, kind);
		}
		// the settings' radio pairs; the lobby's sound toggles are the panel's
		SettingPanel setting = Inspector.AddComponent<SettingPanel>(Object(lobby, "setting"));
		string[] toggles = { "m_BGMONToggle", "m_BGMOFFToggle", "m_EffectONToggle", "m_EffectOFFToggle", "m_MessageONToggle", "m_MessageOFFToggle", "m_MufflerOnToggle", "m_MufflerOFFToggle" };
		for (int i = 0; i < toggles.Length; i++) ((UIToggle)Field(setting, toggles[i]).GetValue(setting)).group = 1 + i / 2;
		string[] own = { "bgmToggle1", "bgmToggle2", "effectSoundToggle1", "effectSoundToggle2" };
		for (int i = 0; i < own.Length; i++)
		{
			UnityEngine.Object.DestroyImmediate(Object(lobby, own[i]));
			Field(lobby, own[i]).SetValue(lobby, Field(setting, toggles[i]).GetValue(setting));
		}
	}

	// Moves an owner's widgets (fields, or each element of array fields) into a screen.
	static void Into(Component owner, string screen, params string[] fields)
	{
		foreach (string f in fields)
		{
			object v = Field(owner, f).GetValue(owner);
			foreach (object o in v as Array ?? new[] { v })
				(o as GameObject ?? ((Component)o).gameObject).transform.SetParent(Object(owner, screen).transform, false);
		}
	}

	// The mailbox, missions, daily missions and ranking: their grids and row prefabs, the lobby's mission buttons.
	static void MailMissions(LobbyGUIManager lobby)
	{
		LobbyMailPanel mail = (LobbyMailPanel)Field(lobby, "m_lobbyMailPanel").GetValue(lobby);
		mail.gameObject.AddComponent<UIGrid>();
		Field(mail, "m_LobbyMailObject").SetValue(mail, RowPrefab<LobbyMail>("LobbyMail"));
		LobbyMissionPanel missions = Inspector.AddComponent<LobbyMissionPanel>(Object(lobby, "mission2_grid"));
		missions.gameObject.AddComponent<UIGrid>();
		missions.m_OrgMissionItem = RowPrefab<LobbyMissionItem>("LobbyMissionItem");
		Under(lobby, "mission2_grid", "mission2");
		DailyMissionPanel daily = (DailyMissionPanel)Field(lobby, "dailyMissionPanel").GetValue(lobby);
		daily.gameObject.AddComponent<UITable>();
		Field(daily, "m_DailyLineObject").SetValue(daily, RowPrefab<DailyMissionLinePanel>("DailyMissionLine", line => Items<UIDayMission>(line, "m_DayMissions", 3)));
		// each count label sits in its badge, which hides it with the badge
		foreach (Component badge in new Component[] { Button<MissionButton>(Object(lobby, "mainLobby").transform, "missionButton"), missions.m_BottomButton })
			Under(badge, "m_CompletedLabel", "m_CompleteCountObjet");
		Button<DailyMissionButton>(Object(lobby, "mainLobby").transform, "dailyMissionButton");
		RankingPanel ranking = (RankingPanel)Field(lobby, "m_rankingPanel").GetValue(lobby);
		GameObject rank = Object(ranking, "m_RankObject");
		rank.AddComponent<UIScrollView>();
		Items<TopRanker>(ranking, "m_topRankers", 3);
		Items<CloseRanker>(ranking, "m_closeRankers", 3);
		foreach (string list in new[] { "m_topRankers", "m_closeRankers" })
			foreach (Component c in (Component[])Field(ranking, list).GetValue(ranking)) c.transform.SetParent(rank.transform, false);
	}

	// The shop: gem to coin at the server stand-in's rate (ServerSettings.CoinsPerGem = 100), a ruby item, the
	// coupon, the video ad and offerwall buttons; the tutorial reward dialog's sprite and time.
	static void Shop(LobbyGUIManager lobby)
	{
		Transform shop = Object(lobby, "shop").transform;
		Inspector.AddComponent<ShopPanel>(shop.gameObject);
		ShopGemToCoin exchange = Button<ShopGemToCoin>(shop, "gemToCoin");
		Field(exchange, "m_Gem").SetValue(exchange, 10);
		Field(exchange, "m_Coin").SetValue(exchange, 1000);
		PurchaseItem ruby = Button<PurchaseItem>(shop, "ruby100");
		Field(ruby, "m_ItemCode").SetValue(ruby, PayraizManager.Item_100_Ruby);
		Field(ruby, "m_Currency").SetValue(ruby, 1000f);
		Button<CouponButton>(shop, "coupon");
		Button<ShopOfferwall>(shop, "offerwall");
		Field(lobby, "m_AdButtonObjects").SetValue(lobby, new[] { Button<ShopAdPanel>(shop, "videoAd").gameObject });
		TutorialRewardDialog reward = (TutorialRewardDialog)Field(lobby, "tutorialRewardDialog").GetValue(lobby);
		reward.gameObject.AddComponent<UISprite>();
		reward.m_DealyTime = 2f;
	}

	static T Button<T>(Transform parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.SetParent(parent, false);
		return Inspector.AddComponent<T>(go);
	}

	// A prefab of the prefab list: made once, with its component's inspector references.
	static GameObject RowPrefab<T>(string name, Action<T> setup = null) where T : Component
	{
		GameObject p = Host.Prefab(name);
		if (p != null) return p;
		p = new GameObject(name);
		T c = Inspector.AddComponent<T>(p);
		if (setup != null) setup(c);
		Host.RegisterPrefab(name, p);
		return p;
	}

	static GameObject Object(Component owner, string field)
	{
		object v = Field(owner, field).GetValue(owner);
		return v as GameObject ?? ((Component)v).gameObject;
	}

	static void Under(Component owner, string field, string screen)
	{
		Object(owner, field).transform.SetParent(Object(owner, screen).transform, false);
	}

	// The NGUI root with its camera on the "UI" layer.
	static void UIRoot()
	{
		GameObject root = new GameObject("UI Root");
		root.layer = LayerMask.NameToLayer("UI");
		Camera camera = root.AddComponent<Camera>();
		camera.cullingMask = 1 << root.layer;
	}

	static T Add<T>(string name) where T : Component
	{
		return Inspector.AddComponent<T>(new GameObject(name));
	}

	static void Texts(MonoBehaviour manager, string table)
	{
		Field(manager, "m_TextCsv").SetValue(manager, Resources.Load<TextAsset>(table + "_KO"));
		Field(manager, "m_TextEnCsv").SetValue(manager, Resources.Load<TextAsset>(table + "_EN"));
	}

	// An inspector array: that many blank children holding the element's component (or blank objects).
	static void Items<T>(Component owner, string field, int count) where T : class
	{
		FieldInfo f = Field(owner, field);
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
		{
			GameObject child = new GameObject(field + i);
			child.transform.SetParent(owner.transform, false);
			items[i] = typeof(T) == typeof(GameObject) ? (T)(object)child : typeof(T) == typeof(Transform) ? (T)(object)child.transform
				: (T)(object)Inspector.AddComponent(child, typeof(T));
		}
		f.SetValue(owner, items);
	}

	static FieldInfo Field(object owner, string name)
	{
		for (Type t = owner.GetType(); t != null; t = t.BaseType)
		{
			FieldInfo f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (f != null) return f;
		}
		throw new MissingFieldException(owner.GetType().Name, name);
	}
}
