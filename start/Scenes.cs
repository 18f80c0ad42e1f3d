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
		foreach (string screen in new[] { "setting", "shop", "upgrade1", "upgrade2", "upgrade3", "ranking", "mail", "mission1", "mission2", "mission3",
			"popup", "reenlist", "reenlistUIObject", "messagePopup", "disableTouchPanelObject" })
			Object(lobby, screen).SetActive(false);
		foreach (string panel in new[] { "attributePopup", "skillPopup", "reenlistPopup", "m_confirmAdPopup", "tutorialRewardDialog" })
			Object(lobby, panel).SetActive(false);
		Run();
	}

	// The run's part of the "Test" scene (the HUD, the map, the pools): see RunScene.cs.
	static partial void Run();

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
