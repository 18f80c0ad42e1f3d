/*
 * Binds the settings screen's paired on/off toggles for music, sound effects, push messages and
 * the muffler to the stored settings. Start selects one toggle of each pair from the current
 * values, then subscribes only the ON toggles' change events, which OnDestroy removes again. Each
 * handler writes its ON toggle's value back into the setting, and Escape returns to the main
 * lobby.
 */
using UnityEngine;

public class SettingPanel : MonoBehaviour {

	/// <summary>
	/// Each setting has an ON and an OFF toggle; the OFF toggle is only set in Start and is never
	/// read, so the ON toggle's value alone decides the setting.
	/// </summary>
	[SerializeField] UIToggle m_BGMONToggle;	
	[SerializeField] UIToggle m_BGMOFFToggle;
	[SerializeField] UIToggle m_EffectONToggle;	
	[SerializeField] UIToggle m_EffectOFFToggle;	
	[SerializeField] UIToggle m_MessageONToggle;	
	[SerializeField] UIToggle m_MessageOFFToggle;
	[SerializeField] UIToggle m_MufflerOnToggle;	
	[SerializeField] UIToggle m_MufflerOFFToggle;

	// Use this for initialization
	void Start () {

		if(GameData.BGMPlay == true)
		{
			m_BGMONToggle.value = true;
		}
		else
		{
			m_BGMOFFToggle.value = true;
		}

		if(GameData.EffectPlay == true)
		{
			m_EffectONToggle.value = true;
		}
		else
		{
			m_EffectOFFToggle.value = true;
		}

		// Push messages are stored as a disabled flag, so a true result selects the OFF toggle
		// rather than the ON one.
		if(AndroidBridge.Instance.isPushNotificationDisabled() == true)
		{
			m_MessageOFFToggle.value = true;
		}
		else
		{
			m_MessageONToggle.value = true;
		}

		if(GameData.Muffler == true)
		{
			m_MufflerOnToggle.value = true;
		}
		else
		{
			m_MufflerOFFToggle.value = true;
		}

		
		// Handlers are added only after the initial values are set, so the setup above is not
		// routed to them.
		EventDelegate.Add(m_BGMONToggle.onChange, OnBGMOnToggleChange);	
		EventDelegate.Add(m_EffectONToggle.onChange, OnEffectOnToggleChange);
		EventDelegate.Add(m_MessageONToggle.onChange, OnMessageOnToggleChange);
		EventDelegate.Add(m_MufflerOnToggle.onChange, OnMufflerOnToggleChange);
	}

	void OnDestroy(){
		EventDelegate.Remove(m_BGMONToggle.onChange, OnBGMOnToggleChange);	
		EventDelegate.Remove(m_EffectONToggle.onChange, OnEffectOnToggleChange);
		EventDelegate.Remove(m_MessageONToggle.onChange, OnMessageOnToggleChange);
		EventDelegate.Remove(m_MufflerOnToggle.onChange, OnMufflerOnToggleChange);
	}

	void OnBGMOnToggleChange(){
		Debug.Log("OnBGMOnToggle state = " + m_BGMONToggle.value);
		GameData.BGMPlay = m_BGMONToggle.value;
		// Turning music on starts the lobby track; turning it off only stores the setting, with no
		// stop call here.
		if(GameData.BGMPlay)
		{
			AudioManager.BGMAudioPlay("BGM_Lobby", true);
		}
	}

	void OnEffectOnToggleChange(){
		Debug.Log("OnEffectOn state = " + m_EffectONToggle.value);
		GameData.EffectPlay = m_EffectONToggle.value;
	}

	void OnMessageOnToggleChange(){
		Debug.Log("OnMessageOn state = " + m_MessageONToggle.value);
		if(m_MessageONToggle.value == true)
		{
			AndroidBridge.Instance.setPushNotificationDisabled(false);
		}
		else
		{
			AndroidBridge.Instance.setPushNotificationDisabled(true);
		}
	}

	void OnMufflerOnToggleChange(){
		GameData.Muffler = m_MufflerOnToggle.value;
	}


	public void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			LobbyGUIManager.Instance.OnMainLobby();
		}
	}
}
