/*
 * Loads a mission table from encrypted CSV, skipping one header line. It also tracks ongoing
 * missions with their progress and a list of completed mission ids. AddMissionComplete advances
 * matching ongoing missions, clamps them at the table's goal and reports progress through
 * GameWebManager.RequestUpdateMission. Level and PBSkillLevel missions instead copy the current
 * character's value. Saved state round-trips through MakeCvsFromData and LoadSavedData as up to
 * three comma-separated lines: ongoing ids, their values and completed ids. The table should be
 * loaded before LoadSavedData or AddMissionComplete, since both look missions up with Find, which
 * yields a zeroed Mission when nothing is loaded.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Text;

/// <summary>
/// ミッションデータ
/// </summary>
public class MissionData
{
	public struct Mission
	{
		public readonly int id;
		public readonly MissionType type;
		public readonly int goal_value;
		public readonly MissionOpenCondition open_condition;
		public readonly int open_condition_value;
		public readonly int next_mission;
		public readonly MissionRewardType reward_type;
		public readonly int reward_value;
		/// <summary>
		/// A default(Mission) returned on a miss has this false.
		/// </summary>
		public readonly bool isLoaded;

		public Mission(string[] csv)
		{
			id = int.Parse(csv[0]);
			type = (MissionType)(int.Parse(csv[1]));
			goal_value = int.Parse(csv[2]);
			open_condition = (MissionOpenCondition)(int.Parse(csv[3]));
			open_condition_value = int.Parse(csv[4]);
			next_mission = int.Parse(csv[5]);
			reward_type = (MissionRewardType)(int.Parse(csv[6]));
			reward_value = int.Parse(csv[7]);
			isLoaded = true;
		}
	}
	
	private Mission[] rowArray;
	private bool isLoaded = false;
	/// <summary>
	/// Entries are OnGoingMission objects held by reference. Changing onGoing.value in
	/// AddMissionComplete updates the list in place, and GetOnGoingMission exposes that same list.
	/// </summary>
	private ArrayList onGoingMisson;
	private ArrayList completedMissionIds;

	/// <summary>
	/// A class, so edits made through any reference to an entry persist in onGoingMisson.
	/// </summary>
	public class OnGoingMission
	{
		public int id;
		public MissionType type;
		public int value;
	}

	public MissionData () 
	{
		onGoingMisson = new ArrayList();
		completedMissionIds = new ArrayList();
		rowArray = null;
		isLoaded = false;
	}
	public MissionData (TextAsset csv)
	{
		onGoingMisson = new ArrayList();
		completedMissionIds = new ArrayList();
		Load(csv.text);
	}
	
	public MissionData (string csv)
	{
		onGoingMisson = new ArrayList();
		completedMissionIds = new ArrayList();
		Load(csv);
	}
	
	public bool IsLoaded {get{return isLoaded;}}
	public Mission[] Array {get{return rowArray;}}
	
	public void Load(string csv)
	{
		if (string.IsNullOrEmpty(csv)){
			return;
		}
		csv = GameData.Instance.AES_decrypt(csv);

		Load (System.Text.Encoding.UTF8.GetBytes(csv));
	}
	
	public void Load(byte[] csv)
	{
		if (csv == null || csv.Length == 0){
			return;
		}
		rowArray = null;
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));

		
		// Row生成.
		if (dataLines.Length - 1 > 0) {
			rowArray = new Mission[dataLines.Length - 1];
			for (int i = 1; i < dataLines.Length; ++i) { 
				Mission data = new Mission(dataLines[i]);
				rowArray[i - 1] = data;
			}
			isLoaded = true;
		} else {
			isLoaded = false; 
		}
	}
	
	public int Length{
		get{
			if (isLoaded) {
				return rowArray.Length;
			}
			return 0;
		}
	}
	public Mission this[int i] {
		get{
			if (isLoaded && rowArray.Length > i) {
				return rowArray[i];
			}
			return default(Mission);
		}
	}
	
	public Mission Find(Predicate<Mission> mat)
	{
		if (isLoaded) {
			return System.Array.Find(rowArray, mat);					
		}
		return default(Mission);
	}
	public Mission[] FindAll(Predicate<Mission> mat)
	{
		if (isLoaded) {
			return System.Array.FindAll(rowArray, mat);					
		}
		return null;
	}	
	public int FindIndex(Predicate<Mission> mat)
	{
		if (isLoaded) {
			return System.Array.FindIndex(rowArray, mat);					
		}
		return -1;
	}

	/// <summary>
	/// Progress starts at 0. The added object is returned so the caller can keep a reference to the
	/// live entry.
	/// </summary>
	public OnGoingMission AddOnGoingMission(Mission mission) {
		OnGoingMission goingMission = new OnGoingMission();
		goingMission.id = mission.id;
		goingMission.type = mission.type;
		goingMission.value = 0;	
		onGoingMisson.Add(goingMission);
		return goingMission;
	}

	/// <summary>
	/// The type arrives as an int and is cast to MissionType without a check.
	/// </summary>
	public void AddOnGoingMission(int id, int type, int value) {
		OnGoingMission goingMission = new OnGoingMission();
		goingMission.id = id;
		goingMission.type = (MissionType)type;
		goingMission.value = value;
		onGoingMisson.Add(goingMission);
	}
	
	public void ClearOnGoingMission() {
		onGoingMisson.Clear();
	}

	/// <summary>
	/// Removes only the first entry with a matching id and does not add it to completedMissionIds.
	/// </summary>
	public void CompleteOnGoingMission(int id) {
		for (int i = 0; i < onGoingMisson.Count; i++) {
			OnGoingMission mission = (OnGoingMission)onGoingMisson[i];
			if (mission.id == id) {
				onGoingMisson.RemoveAt(i);
				break;
			}
		}
	}
	
	/// <summary>
	/// Sends the stored value of every ongoing MonsterKill mission, including counts that the
	/// every-20 rule in AddMissionComplete did not send.
	/// </summary>
	public void SaveServerWithMonsterKill() {
		for (int i = 0; i < onGoingMisson.Count; i++) {
			OnGoingMission onGoing = (OnGoingMission)onGoingMisson[i];
			Mission mission = Find(m => m.id == onGoing.id);
			if (onGoing.type == MissionType.MonsterKill) {
				GameWebManager.Instance.RequestUpdateMission(onGoing.id, onGoing.value);
			}
		}
	}

	public void AddMissionComplete(MissionType type, int iAdd) {
		// Fetched once before the loop and used only by the Level and PBSkillLevel cases.
		CharacterData cd = GameData.GetCharacterData(GameData.characterNumber);
		for (int i = 0; i < onGoingMisson.Count; i++) {
			OnGoingMission onGoing = (OnGoingMission)onGoingMisson[i];
			if (onGoing.type != type) continue;
			
			Mission mission = Find(m => m.id == onGoing.id);
			int nTempOld = onGoing.value;
			
			switch (type) {
			case MissionType.MonsterKill:
			case MissionType.MidBossKill:
			case MissionType.BossKill:
			case MissionType.CreazyCount:
			case MissionType.ReenlistCount:
			case MissionType.Revival:
				onGoing.value += iAdd;
				
				// Example: with goal 50 and old value 45, adding 10 gives 55, which is clamped to
				// 50. A request is sent because 45 < 50. Later adds clamp again from 50 and send
				// nothing. Landing exactly on the goal takes the else branch.
				if(onGoing.value > mission.goal_value)
				{
					onGoing.value = mission.goal_value;
					if(nTempOld < mission.goal_value)
						GameWebManager.Instance.RequestUpdateMission (onGoing.id, onGoing.value);
				} else {
					if (type == MissionType.MonsterKill) {
						// Integer division sends only when the count crosses a multiple of 20.
						// Going from 19 to 21 (0 vs 1) sends, while 21 to 25 does not.
						if (nTempOld/20 != onGoing.value/20)
							GameWebManager.Instance.RequestUpdateMission (onGoing.id, onGoing.value);
					} else {
						// The other counter types send on every change below the goal.
						GameWebManager.Instance.RequestUpdateMission (onGoing.id, onGoing.value);
					}
				}
				
				break;
			// Level and PBSkillLevel store absolute values from CharacterData, with no clamp and
			// no request.
			case MissionType.Level:
				onGoing.value = cd.level;
				break;
			case MissionType.PBSkillLevel:
				onGoing.value = cd.pb;
				break;
			}
		}
	}

	public ArrayList GetOnGoingMission() {
		return onGoingMisson;
	}
	
	public void LoadSavedData(string text) {
		LoadSavedData(System.Text.Encoding.UTF8.GetBytes(text));
	}
	
	public void LoadSavedData(byte[] csv) {
		onGoingMisson.Clear();
		completedMissionIds.Clear();
		if (csv == null || csv.Length == 0){
			return;
		}
		
		string[][] dataLines = CsvParser2.Parse(System.Text.Encoding.UTF8.GetString(csv));
		
		// At least two lines are needed, and each id on the first line needs a value at the same
		// position on the second line. A single line restores nothing.
		if (dataLines.Length > 1) {
			string[] idArray = dataLines[0];
			string[] valueArray = dataLines[1];
			for (int i = 0; i < idArray.Length; i++) {
				OnGoingMission onGoing = new OnGoingMission();
				onGoing.id = int.Parse(idArray[i]);
				onGoing.value = int.Parse(valueArray[i]);
				// The type comes from the table, so the table must already be loaded.
				Mission mission = Find(m => m.id == onGoing.id);
				onGoing.type = mission.type;
				onGoingMisson.Add(onGoing);
			}
			// The third line, with completed ids, is optional.
			if (dataLines.Length > 2) {
				string[] completeArray = dataLines[2];
				for (int i = 0; i < completeArray.Length; i++) {
					completedMissionIds.Add(int.Parse(completeArray[i]));
				}
			}
		}
	}

	
	public string MakeCvsFromData() {
		// Returns null when nothing is ongoing, even if completed ids exist. Example: ongoing
		// (101,5) and (102,0) with completed 90 give "101,102\n5,0\n90".
		if (onGoingMisson.Count <= 0) {
			return null;
		}
		string retStr = string.Empty;
		Boolean isFirst = true;
		for (int i = 0; i < onGoingMisson.Count; i++) {
			OnGoingMission onGoing = (OnGoingMission)onGoingMisson[i];
			if (!isFirst) {
				retStr += ",";
			}
			isFirst = false;
			retStr += onGoing.id;
		}
		retStr += "\n";
		isFirst = true;
		for (int i = 0; i < onGoingMisson.Count; i++) {
			OnGoingMission onGoing = (OnGoingMission)onGoingMisson[i];
			if (!isFirst) {
				retStr += ",";
			}
			isFirst = false;
			retStr += onGoing.value;
		}
		
		// The completed line is added only when non-empty, which matches the optional third line
		// read by LoadSavedData.
		if (completedMissionIds != null && completedMissionIds.Count > 0) {
			retStr += "\n";
			isFirst = true;
			for (int i = 0; i < completedMissionIds.Count; i++) {
	            if (!isFirst) {
	                retStr += ",";
	            }
	            isFirst = false;
				retStr += completedMissionIds[i];
			}
		}
		
		return retStr;
	}
}
