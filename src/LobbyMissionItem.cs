/*
 * Fills one mission row from an ongoing mission: a localized title, a progress bar with "value /
 * goal" text, the reward icon and amount, and a reward button that appears only once progress
 * reaches the goal. The row keeps the ongoing mission so OnReward can request its reward by id. On
 * a matching completion callback it queues the next mission in the chain, marks this one complete,
 * asks its parent to rebuild with "InitMission", and shows a popup.
 */
using UnityEngine;

public class LobbyMissionItem : MonoBehaviour
{
	public UILabel m_name;
	public UISprite m_bar;
	public UILabel m_pregress;
	public UISprite m_rewardIcon;
	public UILabel m_rewardValue;
	public UISprite m_rewardBtn;
	
	private MissionData.OnGoingMission m_onGoingMission;
	
	public void InitMission(MissionData.OnGoingMission onGoingMission)
	{
		MissionData.Mission mission = GameData.Instance.getMissionData(onGoingMission.id);
		CharacterData currentCharacter = GameData.GetCharacterData(GameData.characterNumber);
		switch(mission.type)
		{
		case MissionType.BossKill:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 9).text, mission.goal_value);
			break;
		case MissionType.CreazyCount:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 10).text, mission.goal_value);
			break;
		case MissionType.Level:
			// The title names the rank whose level equals the goal, and progress comes from the
			// current character's level instead of the stored value.
			RankData.Row rankData = GameData.rankData.Find(item => item.level == mission.goal_value);
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 11).text, rankData.name);
			onGoingMission.value = currentCharacter.level;
			break;
		case MissionType.MidBossKill:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 12).text, mission.goal_value);
			break;
		case MissionType.MonsterKill:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 13).text, mission.goal_value);
			break;
		case MissionType.PBSkillLevel:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 14).text, mission.goal_value);
			// Skill missions likewise take their progress from the character's pb value.
			onGoingMission.value = currentCharacter.pb;
			break;
		case MissionType.ReenlistCount:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 15).text, mission.goal_value);
			break;
		case MissionType.Revival:
			m_name.text = string.Format(TextManager.Instance.Find(p => p.id == 16).text, mission.goal_value);
			break;
		}

		// Progress is a fraction clamped to 0..1. For example, a value of 3 with a goal of 10
		// fills 0.3 and hides the button. With a goal of 0 and a positive value, the float
		// division gives infinity, which clamps to 1.
		float rate = (float)onGoingMission.value/(float)mission.goal_value;
		if(rate < 0)
		{
			rate = 0f;
		}
		if(rate > 1.0f)
		{
			rate = 1.0f;
		}
		m_bar.fillAmount = rate;
		m_pregress.text = string.Format("{0} / {1}", onGoingMission.value, mission.goal_value);
		
		// Coin and Gem map to their sprites; any other reward type leaves the icon unchanged.
		switch(mission.reward_type)
		{
		case MissionRewardType.Coin:
			m_rewardIcon.spriteName = "mission_gold";
			break;
		case MissionRewardType.Gem:
			m_rewardIcon.spriteName = "mission_gem";
			break;
		}
		m_rewardValue.text = mission.reward_value.ToString();
		
		if(rate >= 1.0f)
		{
			m_rewardBtn.gameObject.SetActive(true);
		}
		else
		{
			m_rewardBtn.gameObject.SetActive(false);
		}
		
		// Stored last, after any level or pb override, so reward requests and callbacks use this
		// mission's id.
		m_onGoingMission = onGoingMission;
	}
	
	public void OnReward()
	{
		// RewordError or one of the RewordComplete callbacks lifts this block.
		LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
		
		GameWebManager.Instance.RequestRewardMission(m_onGoingMission.id, gameObject);
		AudioManager.EffectAudioPlay("dropsound");
	}
	
	public void RewordError()
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
	}
	
	/// <summary>
	/// Follows the same flow as RewordComplete, but shows one fixed message and does not refresh
	/// the gold and ruby labels.
	/// </summary>
	public void RewordCompleteToPresent(int mission_id)
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		
		// Callbacks for another mission id are ignored, though the touch block above is still
		// released.
		if(mission_id != m_onGoingMission.id)
		{
			return ;
		}

		MissionData.Mission mission = GameData.Instance.getMissionData(m_onGoingMission.id);
		CharacterData character = GameData.GetCharacterData(GameData.characterNumber);
		
		//다음 퀘스트를 서버에 저장요청
		if(mission.next_mission > 0)
		{
			// A positive next_mission id chains a follow-up: it is added to the ongoing list, and
			// its id and value are sent to the server before this mission is completed.
			MissionData.Mission nextMission = GameData.Instance.getMissionData(mission.next_mission);
			MissionData.OnGoingMission nextOnGoingMission = GameData.Instance.AddOnGoingMission(nextMission);
			GameWebManager.Instance.RequestUpdateMission(nextOnGoingMission.id, nextOnGoingMission.value);
		}
		
		GameData.Instance.CompleteOnGoingMission(m_onGoingMission.id);
		
		gameObject.transform.parent.SendMessage("InitMission", SendMessageOptions.DontRequireReceiver);

		string message = TextManager.Instance.Find(p1 => p1.id == 119).text;
		LobbyGUIManager.SetMessageNormalPopup(message);
	}
	
	public void RewordComplete(int mission_id)
	{
		LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
		
		if(mission_id != m_onGoingMission.id)
		{
			return ;
		}
		
		MissionData.Mission mission = GameData.Instance.getMissionData(m_onGoingMission.id);
		CharacterData character = GameData.GetCharacterData(GameData.characterNumber);
		
		//다음 퀘스트를 서버에 저장요청
		if(mission.next_mission > 0)
		{
			MissionData.Mission nextMission = GameData.Instance.getMissionData(mission.next_mission);
			MissionData.OnGoingMission nextOnGoingMission = GameData.Instance.AddOnGoingMission(nextMission);
			GameWebManager.Instance.RequestUpdateMission(nextOnGoingMission.id, nextOnGoingMission.value);
		}
		
		GameData.Instance.CompleteOnGoingMission(m_onGoingMission.id);
		
		gameObject.transform.parent.SendMessage("InitMission", SendMessageOptions.DontRequireReceiver);

		string message = string.Empty;
		// Coin rewards use text 72 and Gem rewards use text 94; other types show no popup.
		switch(mission.reward_type)
		{
		case MissionRewardType.Coin:
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 72).text, mission.reward_value);
			LobbyGUIManager.SetMessageNormalPopup(message);
			break;
		case MissionRewardType.Gem:
			message = string.Format(TextManager.Instance.Find(p1 => p1.id == 94).text, mission.reward_value);
			LobbyGUIManager.SetMessageNormalPopup(message);
			break;
		}
		
		LobbyGUIManager.SetGold();
		LobbyGUIManager.SetRuby();
	}
}
