// The run's part of the "Test" scene: the game camera, the map with its blocks by theme, and the run's objects under
// GameManager (the HUD, the drone's box, the pools) in their starting states. The prefabs are in Prefabs.cs.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static partial void Run()
	{
		RunPrefabs();
		GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
		Field(game, "m_characterPrefabs").SetValue(game, new[] { Host.Prefab("Tarantula") });
		Enemies(game);
		Object(game, "m_dropBox").SetActive(false);
		GUIManager gui = (GUIManager)Field(game, "m_gui").GetValue(game);
		Inspector.AddComponent<UILabel>(Object(gui, "m_scoreLabel"));
		GameMissionPanel missions = (GameMissionPanel)Field(gui, "m_missionPanel").GetValue(gui);
		missions.gameObject.AddComponent<UIGrid>();
		missions.m_OrgMissionItem = Host.Prefab("GameMissionItem");
		for (int kind = 1; kind <= 2; kind++)
		{
			EventMultipleGame multiple = (EventMultipleGame)Field(gui, kind == 1 ? "m_eventExp" : "m_eventCoin").GetValue(gui);
			Field(multiple, "m_EventKind").SetValue(multiple, kind);
		}
		// the continue prompt, the level-up, the tutorial's reward; the NPC dialog of the tutorial and the dialog events
		Object(gui, "m_tutorialReward").AddComponent<UISprite>();
		((TutorialRewardDialog)Field(gui, "m_tutorialReward").GetValue(gui)).m_DealyTime = 2f;
		NPCDialog dialog = Inspector.AddComponent<NPCDialog>(new GameObject("gameDialog"));
		dialog.transform.SetParent(gui.transform, false);
		TutorialManager tutorial = UnityEngine.Object.FindObjectOfType<TutorialManager>();
		UnityEngine.Object.DestroyImmediate(Object(tutorial, "gameDialog"));
		Field(tutorial, "gameDialog").SetValue(tutorial, dialog);
		DialogEventManager events = UnityEngine.Object.FindObjectOfType<DialogEventManager>();
		UnityEngine.Object.DestroyImmediate(events.m_dialog.gameObject);
		events.m_dialog = dialog;
		foreach (string panel in new[] { "m_messagePopup", "m_noticePanel", "m_bossWarnning", "m_continuePopup", "m_levelUp", "m_tutorialReward" })
			Object(gui, panel).SetActive(false);
		gui.gameObject.SetActive(false);

		MapManager map = Add<MapManager>("MapManager");
		string[][] blocks = MapBlocks();
		foreach (NormalMapType type in new[] { NormalMapType.Cago, NormalMapType.Town, NormalMapType.Desert, NormalMapType.Connect })
		{
			string[] names = blocks.Where(b => int.Parse(b[1]) == (int)type).Select(b => b[3]).ToArray();
			if (type == NormalMapType.Connect) Field(map, "connectMapBlock").SetValue(map, names[0]);
			else Field(map, type.ToString().ToLower() + "MapBlock").SetValue(map, names);
		}

		CameraFollow camera = Add<CameraFollow>("Main Camera");
		camera.tag = "MainCamera";
		camera.GetComponent<Camera>().cullingMask = ~(1 << LayerMask.NameToLayer("UI"));
	}
}
