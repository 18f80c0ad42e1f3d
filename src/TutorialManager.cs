using UnityEngine;

/// <summary>
/// The tutorial for a new player, in the lobby and game scene ("Test").
/// The tutorial is one list of steps, numbered from 0. A step either shows an NPC text with the "next" arrow (the player
/// taps the dialog: NPCDialog.OnNext -> NextTutorial) or shows a text and waits for an event whose number is the step's
/// own number (NextTutorialWithEvent). The steps are cut in three parts, one for each server tutorial step
/// (GameData.tutorialStep, sent with GameWebManager.RequestFinishTutorial when a part is done):
///   step 0 (first run):  0 use the PB skill (Tarantula.OnPBSkillEndAttackEnd), 1..5 texts
///   step 1 (second run): 6 use the active skill (Tarantula.OnActiveSkillEnd; skill 1 is lent for it), 7..9 texts
///   step 2 (lobby):      10 open the upgrade screen (LobbyGUIManager.OnUpgrade3), 11 open skill 1 (SkillItem),
///                        12 upgrade it (SkillPopup), 13 equip it (SkillPopup), 14 text; then tap to play comes back
/// A player whose tutorialStep is past the last part (3 or more) is not in the tutorial.
/// The lobby shows the texts on its NPC dialog with its arrows (LobbyGUIManager); a run shows them on the HUD's dialog.
/// </summary>
public class TutorialManager : MonoBehaviour {

	public const int EVENT_PB_SKILL = 0;			// the PB skill is over
	public const int EVENT_ACTIVE_SKILL = 6;		// the active skill is over
	public const int EVENT_OPEN_UPGRADE = 10;		// the upgrade screen (upgrade3) opened
	public const int EVENT_OPEN_SKILL1 = 11;		// the Skill1 item was tapped (its popup opened)
	public const int EVENT_UPGRADE_SKILL = 12;		// the skill popup's upgrade was tapped
	public const int EVENT_EQUIP_SKILL = 13;		// the skill popup's equip was tapped

	private const int STEP_COUNT = 15;
	private const int LOBBY_PART = 2;				// the server step played in the lobby; 0 and 1 are played in runs
	private const int DONE_PART = 3;				// tutorialStep from which the tutorial is over
	private static readonly int[] PART_FIRST_STEP = { 0, 6, 10 };

	private const int TEXT_ID_BASE = 301;			// the text of step n is text id 301 + n
	private const string NPC_IMAGE = "npc_tutorial";

	// The HUD's NPC dialog, for the steps played in a run.
	[SerializeField]
	NPCDialog gameDialog;

	private int currentStep = -1;					// -1: no tutorial part is running
	private bool inRun = false;

	static TutorialManager instance;

	public static TutorialManager Instance {
		get {
			return instance;
		}
	}

	void Awake() {
		instance = this;
		currentStep = -1;
		inRun = false;
	}

	void OnDestroy() {
		if(instance == this) {
			instance = null;
		}
	}

	// A run of a player in the first two parts plays that part; leaving the run before its end drops it (it starts again with the next run).
	void Update() {
		if(GameManager.Instance == null) {
			return;
		}
		if(GameManager.Instance.gameStage == GameManager.GameStage.Lobby) {
			if(inRun) {
				inRun = false;
				if(IsTutorial && PartOf(currentStep) < LOBBY_PART) {
					HideDialog(PartOf(currentStep));
					currentStep = -1;
				}
			}
			return;
		}
		if(!inRun && GameManager.Instance.gameStage == GameManager.GameStage.Game) {
			inRun = true;
			if(!IsTutorial && GameData.tutorialStep >= 0 && GameData.tutorialStep < LOBBY_PART) {
				StartPart(GameData.tutorialStep);
			}
		}
	}

	// A tutorial part is running (the lobby's buttons, the map's distance, the character's control and the back key wait for it).
	public bool IsTutorial {
		get {
			return currentStep >= 0 && GameData.tutorialStep < DONE_PART;
		}
	}

	// The event the running step waits for (its number), or -1 when it waits for the dialog's next or no part is running.
	public int GetCurrentEvent() {
		if(IsTutorial && IsEventStep(currentStep)) {
			return currentStep;
		}
		return -1;
	}

	// The dialog's next: goes on from a text step.
	public void NextTutorial() {
		if(!IsTutorial || IsEventStep(currentStep)) {
			return;
		}
		NextStep();
	}

	// An event happened: goes on if the running step waits for it (callers send events outside the tutorial too).
	public void NextTutorialWithEvent(int eventId) {
		if(!IsTutorial || currentStep != eventId || !IsEventStep(currentStep)) {
			return;
		}
		NextStep();
	}

	// The lobby opened (LobbyGUIManager.CheckTutorialinLobby): a new player goes straight into the first run;
	// a player at the lobby part plays it (or sees its running step again).
	public void checkOpenLobby() {
		int part = GameData.tutorialStep;
		if(part >= DONE_PART || part < 0) {
			return;
		}
		if(part == 0) {
			SceneManager.OpenGame();
		} else if(part == 1) {
			LendSkill(true);
		} else if(part == LOBBY_PART) {
			LendSkill(false);
			if(IsTutorial && PartOf(currentStep) == LOBBY_PART) {
				ShowStep();
			} else {
				StartPart(LOBBY_PART);
			}
		}
	}

	// The second run's step uses the active skill, which the lobby part learns after it: until then skill 1 is lent,
	// unlearned (level 0), and the lobby part takes it back before it learns and equips it.
	private void LendSkill(bool lend) {
		CharacterData data = GameData.GetCharacterData(GameData.characterNumber);
		if(lend ? data.skill == 0 : data.skill == 1 && data.skillLevel1 == 0) {
			data.skill = lend ? 1 : 0;
			GameData.SetCharacterData(GameData.characterNumber, data);
			LobbyGUIManager.SetSkillItems();
		}
	}

	private void StartPart(int part) {
		currentStep = PART_FIRST_STEP[part];
		ShowStep();
	}

	private void NextStep() {
		int part = PartOf(currentStep);
		SetArrow(currentStep, false);
		currentStep++;
		if(currentStep >= STEP_COUNT || PartOf(currentStep) != part) {
			FinishPart(part);
			return;
		}
		ShowStep();
	}

	// A part is done: the server learns the next step (and answers with its ruby reward, shown by GameWebManager).
	private void FinishPart(int part) {
		HideDialog(part);
		currentStep = -1;
		GameData.tutorialStep = part + 1;
		GameWebManager.Instance.RequestFinishTutorial(part + 1);
		if(part == LOBBY_PART) {
			LobbyGUIManager.Instance.EnableTapToPlay();
		}
	}

	private void ShowStep() {
		int textId = TEXT_ID_BASE + currentStep;
		bool next = !IsEventStep(currentStep);
		if(PartOf(currentStep) == LOBBY_PART) {
			LobbyGUIManager.Instance.SetDialogTextData(textId, NPC_IMAGE, next);
		} else if(gameDialog != null) {
			gameDialog.SetTextData(textId, NPC_IMAGE, 0, next);
		} else {
			Debug.LogError("TutorialManager: no game dialog");
		}
		SetArrow(currentStep, true);
	}

	private void HideDialog(int part) {
		if(part == LOBBY_PART) {
			if(LobbyGUIManager.Instance != null) {
				LobbyGUIManager.Instance.SetDialogTextData(0, NPC_IMAGE, false);
			}
		} else if(gameDialog != null) {
			gameDialog.SetTextData(0, NPC_IMAGE);
		}
	}

	// The lobby's arrow that points at what the step waits for.
	private void SetArrow(int step, bool enable) {
		if(LobbyGUIManager.Instance == null) {
			return;
		}
		switch(step) {
		case EVENT_OPEN_UPGRADE:
			LobbyGUIManager.Instance.UpgradeArrowActive(enable);
			break;
		case EVENT_OPEN_SKILL1:
			LobbyGUIManager.Instance.Skill1ArrowActive(enable);
			break;
		case EVENT_UPGRADE_SKILL:
			LobbyGUIManager.Instance.UpgradeSkillArrowActive(enable);
			break;
		case EVENT_EQUIP_SKILL:
			LobbyGUIManager.Instance.SelectSkillArrowActive(enable);
			break;
		}
	}

	private static bool IsEventStep(int step) {
		switch(step) {
		case EVENT_PB_SKILL:
		case EVENT_ACTIVE_SKILL:
		case EVENT_OPEN_UPGRADE:
		case EVENT_OPEN_SKILL1:
		case EVENT_UPGRADE_SKILL:
		case EVENT_EQUIP_SKILL:
			return true;
		}
		return false;
	}

	// The server step (part) a step belongs to.
	private static int PartOf(int step) {
		for(int part = PART_FIRST_STEP.Length - 1; part >= 0; part--) {
			if(step >= PART_FIRST_STEP[part]) {
				return part;
			}
		}
		return -1;
	}
}
