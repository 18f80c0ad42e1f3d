using UnityEngine;

// Shows the dialog events of the dialog table in a run (at a stage's mid-boss), each once: the seen ones are kept
// in PlayerPrefs ("DialogEvent") in DialogEventData's saved form.
public class DialogEventManager : MonoBehaviour
{
	static DialogEventManager instance;
	public NPCDialog m_dialog;
	bool m_isEventText;

	public static DialogEventManager Instance
	{
		get { return instance; }
	}

	public bool IsEventText
	{
		get { return m_isEventText; }
	}

	void Awake()
	{
		instance = this;
		GameData.dialogEventData.LoadSavedData(PlayerPrefs.GetString("DialogEvent", ""));
	}

	public void CheckDialogEventWithMidBoss(int stageLevel, int midBossIndex)
	{
		DialogEventData.DialogEvent dialog = GameData.dialogEventData.Find(e => e.type == DialogEventType.MidBoss
			&& e.value1 == stageLevel && e.value2 == midBossIndex && !GameData.dialogEventData.isCompleted(e.id));
		if (!dialog.isLoaded) {
			return;
		}
		GameData.dialogEventData.CompleteDialogEvent(dialog.id);
		PlayerPrefs.SetString("DialogEvent", GameData.dialogEventData.MakeCvsFromData());
		m_isEventText = true;
		m_dialog.SetTextData(dialog.dialogNum, "npc_tutorial", 0, true);
	}

	public void NextTutorial()
	{
		m_isEventText = false;
		m_dialog.HideText();
	}
}
