/*
 * Drives the title screen from a tap to the game scene. A tap in the middle band of the screen
 * that misses every UI collider starts a fixed chain: a maintenance check, a sign-in through
 * AndroidBridge and a game login. It then fetches the name, characters, missions, daily missions
 * and events, and finally loads the "Test" scene in the background. ChangeState swaps the visible
 * widgets and tweens for each TitleState, and most failed steps fall back to TitleState.Nothing.
 * Each web request is a WWW handed to WaitForRequest with a WWWLoginType tag; its handler stores
 * the decoded values in GameData and then issues the next request, so the handlers themselves set
 * the order of calls.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class Title : MonoBehaviour
{
	/// <summary>
	/// Tags each web request so WaitForRequest can route its parsed JSON to the matching Respone
	/// handler.
	/// </summary>
	enum WWWLoginType{
		Login				= 0,
		CharacterInfos		= 1,
		Missions			= 2,
		Daliy				= 3,
		EventBoard			= 4,
		EventInfo			= 5,
		UserName			= 6,
	};

	/// <summary>
	/// Title screen phases. Exit is set directly by Update when the exit panel opens, not through
	/// ChangeState, so it has no widget setup of its own.
	/// </summary>
	enum TitleState{
		Nothing				= 0,
		ZepeLogIn			= 1,
		GameLogin			= 2,
		Loading				= 3,
		Exit				= 4,
		Maintanence			= 5,
	};

	public UITexture touchScreen;
	public UITexture cover;

	public UISprite LoadingSprite;
	public UISprite LoadingBarSprite;
	public UILabel LoadingTextLabel;
	public UILabel StateLabel;

	public AppExitPanel m_ExitPanel;
	public UserNamePanel	m_userNamePanel;

	public TitleMessagePanel m_MessagePanel;

	public ExitNoticePanel	m_ExitNoticePanel;



	bool m_bTouchScreen = false;

	TitleState m_state;

	/// <summary>
	/// Set after the network error message is confirmed. While it is true, the next frame with a
	/// touch only clears it, so the finger that pressed OK does not also start a new login.
	/// </summary>
	bool m_bTouchTap = false;

	/// <summary>
	/// Scene load operation created by Async; activation is held back until the bar has been shown
	/// full.
	/// </summary>
	AsyncOperation async;

	void Start () 
	{
		Screen.fullScreen = false;
		// Pulses the touch prompt between fully visible and invisible over 0.7 seconds, looping
		// back and forth. ChangeState(Nothing) restarts the same tween after cancelAll.
		LeanTween.value(touchScreen.gameObject, (float a) => {touchScreen.alpha = a;}, 1, 0, 0.7f).setLoopPingPong();
		m_bTouchScreen = true;

		LoadingSprite.gameObject.SetActive(false);
		StateLabel.gameObject.SetActive(false);

		m_state = TitleState.Nothing;


		m_bTouchTap = false;
	}

	void Update()
	{
		// Screen y grows upward from the bottom. On a 1000-pixel-high screen, only touches with y
		// between 130 and 910 count; the top and bottom bands are ignored.
		float FooterHeight = Screen.height*0.91f;
		float TopHeight = Screen.height*0.13f;

		if(Input.touchCount>0)
		{
			// Taps count only on the idle title while no exit, notice or message panel is showing.
			if(m_ExitPanel.gameObject.activeInHierarchy==false&&m_state==TitleState.Nothing&&m_ExitNoticePanel.gameObject.activeInHierarchy==false&&m_MessagePanel.gameObject.activeInHierarchy==false)
			{
				if(m_bTouchTap==false)
				{
					float TouchY = Input.GetTouch(0).position.y;
					if(TouchY > FooterHeight || TouchY < TopHeight )
					{
						return;
					}

					// Acts when the first touch is released, so a drag that ends inside the band
					// still counts.
					if(Input.GetTouch(0).phase == TouchPhase.Ended)
					{
						Vector2 touchWorldPos = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).ScreenToWorldPoint(Input.GetTouch(0).position);
						
						// A zero-direction ray tests only the touched point. A hit on any UI-layer
						// collider means a button was pressed, so the tap is not treated as a
						// start request.
						Ray2D ray = new Ray2D(touchWorldPos, Vector2.zero);
						int layerMask = 1 << LayerMask.NameToLayer("UI");
						RaycastHit2D hit = Physics2D.Raycast(ray.origin, ray.direction, 100.0f, layerMask);
						if(hit.collider == null)
						{
							// Starting begins with the maintenance check; a result of 1 in
							// CompleteMaintenance leads on to ZepeLogIn.
							ChangeState(TitleState.Maintanence);
						}
					}
				}
				else{
					m_bTouchTap = false;
				}
			}
		}




		// However the exit panel was hidden, by OnExitCancel or Escape, the state drops back to
		// Nothing here so taps work again.
		if(m_state == TitleState.Exit)
		{
			if(m_ExitPanel.gameObject.activeInHierarchy == false)
			{
				m_state = TitleState.Nothing;
			}
		}

		// Escape closes the topmost item in this order: the message panel (as if OK), the user
		// name panel (resetting to Nothing), then the exit panel. Only from the idle state does it
		// open the exit panel.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			if(m_MessagePanel.gameObject.activeInHierarchy==true)
			{
				m_MessagePanel.OnOk();
			}
			else if(m_userNamePanel.gameObject.activeInHierarchy==true)
			{
				m_userNamePanel.gameObject.SetActive(false);
				ChangeState(TitleState.Nothing);
			}
			else if (m_state == TitleState.Exit && m_ExitPanel.gameObject.activeInHierarchy == true)
			{
				m_ExitPanel.gameObject.SetActive(false);
			}
			else
			{
				if(m_state == TitleState.Nothing && m_ExitPanel.gameObject.activeInHierarchy == false)
				{
					m_ExitPanel.gameObject.SetActive(true);
					m_state = TitleState.Exit;
				}
			}
		}
	}

	/// <summary>
	/// Each case resets the widgets it owns and cancels running tweens before starting the step for
	/// the new state. m_state is assigned only after the case runs, so code inside a case still
	/// sees the old state.
	/// </summary>
	void ChangeState(TitleState state)
	{
		switch (state) 
		{
		case TitleState.Nothing:
			LeanTween.cancelAll();
			StopCoroutine(Async());
			touchScreen.gameObject.SetActive(true);
			StateLabel.gameObject.SetActive(false);
			LoadingSprite.gameObject.SetActive(false);
			LoadingBarSprite.fillAmount = 0.0f;
			LeanTween.value(touchScreen.gameObject, (float a) => {touchScreen.alpha = a;}, 1, 0, 0.7f).setLoopPingPong();
			m_bTouchScreen = true;

			// Returning to idle marks the bridge as logged out; OnZepeLogInComplete chooses the
			// next state from this same flag.
			AndroidBridge.Instance.IsLogin = false;

			break;
		case TitleState.Maintanence:
			LeanTween.cancelAll();
			StopCoroutine(Async());
			touchScreen.gameObject.SetActive(false);
			StateLabel.gameObject.SetActive(false);
			LoadingSprite.gameObject.SetActive(false);
			LoadingBarSprite.fillAmount = 0.0f;
			m_bTouchScreen = false;
			// With no network, the message panel is shown instead of the check.
			// ShowNetworknotReachable passes type 2, which OnTitleMessageOk handles by returning
			// to Nothing.
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				ShowNetworknotReachable();
			}
			else{
				// CompleteMaintenance treats a result of 0 as maintenance, 1 as clear and any
				// other value as an error.
				MaintenanceManager.Instance.CheckMaintenace(gameObject);
			}
			break;
		case TitleState.ZepeLogIn:
			LeanTween.cancelAll();
			StopCoroutine(Async());
			touchScreen.gameObject.SetActive(false);
			StateLabel.gameObject.SetActive(false);
			LoadingSprite.gameObject.SetActive(false);
			LoadingBarSprite.fillAmount = 0.0f;
			m_bTouchScreen = false;
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				ShowNetworknotReachable();
			}
			else{
				// OnZepeLogInComplete moves to GameLogin or back to Nothing depending on IsLogin.
				AndroidBridge.Instance.Login(gameObject,true);
			}
			break;
		case TitleState.GameLogin:
			LeanTween.cancelAll();
			StopCoroutine(Async());
			touchScreen.gameObject.SetActive(false);
			StateLabel.gameObject.SetActive(true);
			StateLabel.text = "Login....";
			LoadingSprite.gameObject.SetActive(false);
			LoadingBarSprite.fillAmount = 0.0f;
			// StateLabel blinks on a 0.4-second loop while the login requests run.
			LeanTween.value(StateLabel.gameObject, (float a) => {StateLabel.alpha = a;}, 1, 0, 0.4f).setLoopPingPong();
			m_bTouchScreen = false;
			if(Application.internetReachability == NetworkReachability.NotReachable)
			{
				ShowNetworknotReachable();
			}
			else{
				GameLogIn();
			}
			break;
		// Unlike the other cases, this one starts Async instead of stopping it, and leaves it
		// running until the scene switches.
		case TitleState.Loading:
			m_bTouchScreen = false;
			LeanTween.cancelAll();
			touchScreen.gameObject.SetActive(false);
			StateLabel.gameObject.SetActive(false);
			StartCoroutine(Async());
			LoadingSprite.gameObject.SetActive(true);
			LoadingBarSprite.fillAmount = 0.0f;
			LeanTween.value(LoadingTextLabel.gameObject, (float a) => {LoadingTextLabel.alpha = a;}, 1, 0, 0.4f).setLoopPingPong();
			break;
		default:
			break;
		}

		m_state = state;
	}

	public void OnZepeLogInComplete()
	{
		if(AndroidBridge.Instance.IsLogin)
		{
			ChangeState(TitleState.GameLogin);
		}
		else
		{
			ChangeState(TitleState.Nothing);
		}
	}

	void GameMissionInfos()
	{
		Debug.Log("GameMissionInfos");

		WWWForm form = new WWWForm();
		// Sends the user id that ResponeOnLogin stored, encrypted; the reply goes to
		// ResponeOnMissions.
		form.AddField("userid" , GameData.Instance.AES_encrypt(GameData.userID.ToString()));
		byte [] formData = form.data;
		string Query = string.Format("{0}missions/getmissioninfos.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query,formData);
		StartCoroutine(WaitForRequest(www,WWWLoginType.Missions));
	}

	void GameCharacterInfo()
	{
		Debug.Log("GameCharacterInfo");

		WWWForm form = new WWWForm();
		form.AddField("userid" , GameData.Instance.AES_encrypt(GameData.userID.ToString()));
		byte [] formData = form.data;
		string Query = string.Format("{0}characters/getinfo.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query,formData);
		StartCoroutine(WaitForRequest(www,WWWLoginType.CharacterInfos));
	}

	public void GameLogIn()
	{
		Debug.Log("GameLogIn");
		TapjoyManager.Instance.PlacementRequest("AppLaunch",true);
		TapjoyManager.Instance.PlacementRequest("Lobby",false);

		// Both branches post the same fields. A guest sends an encrypted "0" as zepeid, while a
		// signed-in user sends the bridge's ZepeUID. version is the number 14 encrypted as text,
		// store is a plain "1" and language is the plain name of the system language.
		if(AndroidBridge.Instance.IsGuest)
		{
			string strGuest = GameData.GuestNumber;
			strGuest = GameData.Instance.AES_encrypt(strGuest);
			string sLanguage = Application.systemLanguage.ToString();

			WWWForm form = new WWWForm();
			form.AddField("guest" , strGuest);
			form.AddField("zepeid" , GameData.Instance.AES_encrypt("0"));
			form.AddField("store" , "1");
			form.AddField("version" , GameData.Instance.AES_encrypt(14.ToString()));
			form.AddField("language" , sLanguage);
			form.AddField("identifier" , GameData.Instance.AES_encrypt(SystemInfo.deviceUniqueIdentifier));

			byte [] formData = form.data;
			string Query = string.Format("{0}users/login.json", GameWebManager.WebAddressBase);
			WWW www =new WWW (Query,formData);
			StartCoroutine(WaitForRequest(www,WWWLoginType.Login));
		}
		else
		{
			string strGuest = GameData.GuestNumber;
			strGuest = GameData.Instance.AES_encrypt(strGuest);


			Debug.Log("GameLogin : " + AndroidBridge.Instance.ZepeUID + " ," + strGuest);
			WWWForm form = new WWWForm();
			form.AddField("guest" , strGuest);
			form.AddField("zepeid" , GameData.Instance.AES_encrypt(AndroidBridge.Instance.ZepeUID));
			form.AddField("store" , "1");
			form.AddField("version" , GameData.Instance.AES_encrypt(14.ToString()));
			form.AddField("language" , Application.systemLanguage.ToString());
			form.AddField("identifier" , GameData.Instance.AES_encrypt(SystemInfo.deviceUniqueIdentifier));
			int iZepeNumber = PlayerPrefs.GetInt("Zepe",0);


			byte [] formData = form.data;
			string Query = string.Format("{0}users/login.json", GameWebManager.WebAddressBase);
			WWW www =new WWW (Query,formData);
			StartCoroutine(WaitForRequest(www,WWWLoginType.Login));
			AndroidBridge.Instance.getFacebookID(null);
		}
	}

	public void RequestDaliyMissioinInfos()
	{
		WWWForm form = new WWWForm();
		form.AddField("userid" , GameData.Instance.AES_encrypt(GameData.userID.ToString()));
		byte [] formData = form.data;
		string Query = string.Format("{0}dailyMissions/missioninfos.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query,formData);
		StartCoroutine(WaitForRequest(www,WWWLoginType.Daliy));
	}

	public void RequestEventInfos()
	{
		// A GET request with no form, like RequestEventCurrent.
		string Query = string.Format("{0}eventBoards/getevents.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query);
		StartCoroutine(WaitForRequest(www,WWWLoginType.EventBoard));
	}
	public void RequestEventCurrent()
	{
		string Query = string.Format("{0}events/getevent.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query);
		StartCoroutine(WaitForRequest(www,WWWLoginType.EventInfo));
	}

	public void RequestUserName(string strUserName)
	{
		WWWForm form = new WWWForm();
		form.AddField("userid" , GameData.Instance.AES_encrypt(GameData.userID.ToString()));
		form.AddField("name" , strUserName);

		byte [] formData = form.data;
		string Query = string.Format("{0}users/username.json", GameWebManager.WebAddressBase);
		WWW www =new WWW (Query,formData);
		StartCoroutine(WaitForRequest(www,WWWLoginType.UserName));
	}


	/// <summary>
	/// Started only from the Loading case of ChangeState.
	/// </summary>
	IEnumerator Async()
	{
		yield return new WaitForSeconds(0.5f);

		TapjoyManager.Instance.RequestVideoPlacement();
		TapjoyManager.Instance.PlacementRequest("Lobby",false);
		async = Application.LoadLevelAsync ("Test");
		// While activation is held, Unity stops reported progress at 0.9 until activation is
		// allowed, so the loop ends at 0.9 rather than 1.0.
		async.allowSceneActivation = false;
		bool isDone = false;
		while (!isDone)
		{
			// Progress maps straight to the fill: a progress of 0.45 fills the bar a little under
			// half.
			LoadingBarSprite.fillAmount = async.progress;
			if(async.progress >= 0.9f)
			{
				isDone = true;
			}
			yield return null;
		}
		// The bar is snapped full and held for half a second before the scene is allowed to
		// switch.
		LoadingBarSprite.fillAmount = 1.0f;
		yield return new WaitForSeconds(0.5f);
		async.allowSceneActivation = true;
		MaintenanceManager.Instance.Check = true;
	}

	IEnumerator WaitForRequest(WWW www, WWWLoginType wwwType)
	{
		// Waits for the request, then parses the body as JSON and dispatches on wwwType. A
		// transport error or a JsonException returns to Nothing, while each handler checks its own
		// success code.
		yield return www;
		Debug.Log("WaitForRequest");
		if(www.error == null)
		{
			try{
				JsonData jData = JsonMapper.ToObject(www.text);
				switch(wwwType)
				{
				case WWWLoginType.Login:
					ResponeOnLogin(jData);
					break;
				case WWWLoginType.CharacterInfos:
					// Unlike the other types, only the "reponse" member is passed on, and
					// ResponeOnCharacterInfos reads success and characters from inside it.
					ResponeOnCharacterInfos(jData["reponse"]);
					break;
				case WWWLoginType.Missions:
					ResponeOnMissions(jData);
					break;
				case WWWLoginType.Daliy:
					ResponeDaliyMissionInfos(jData);
					break;
				case WWWLoginType.EventBoard:
					ResponeEventBoard(jData);
					break;
				case WWWLoginType.EventInfo:
					ResponeEventInfo(jData);
					break;
				case WWWLoginType.UserName:
					ResponeUserName(jData);
					break;
				default:
					ChangeState(TitleState.Nothing);
					Debug.Log("WaitForRequest: NO Type");
					break;
				}

			}catch(JsonException e)
			{
				ChangeState(TitleState.Nothing);
				Debug.Log(e.ToString());
				Debug.Log("TitelError : " + www.text);
			}
		}
		else{
			ChangeState(TitleState.Nothing);
			Debug.Log("WaitForRequest:Error");
			Debug.Log(www.error);
			Debug.Log(www.text);
		}
	}
	void ResponeUserName(JsonData jData)
	{
		// success 0 stores the name and moves on to character info. Codes 2, 3 or 4, and 6 show
		// texts 8, 10 and 9 and reopen the name panel for another try. Any other code returns to
		// Nothing.
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));

			if(iError == 2)
			{
				m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 8;}).text,0,null);
				m_userNamePanel.gameObject.SetActive(true);
			}
			else if(iError == 3 || iError == 4)
			{
				m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 10;}).text,0,null);
				m_userNamePanel.gameObject.SetActive(true);
			}
			else if(iError == 6)
			{
				m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 9;}).text,0,null);
				m_userNamePanel.gameObject.SetActive(true);
			}
			else
			{
				ChangeState(TitleState.Nothing);
			}
		}
		else
		{
			jData = jData["reponse"];
			string strName = (string)jData["name"];
			GameData.Name = strName;
			GameCharacterInfo();
		}

	}

	void ResponeEventInfo(JsonData jData)
	{
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			ChangeState(TitleState.Nothing);
		}
		else
		{
			// Both expiry times start at the current time, so a kind missing from the list gets no
			// time left. Kind 0 sets the exp event, kind 1 the coin event, and other kinds are
			// skipped. For example, a lefttime of 3600 read at Time.time 12 gives an expiry of
			// 3612.
			jData = jData["reponse"];
			jData = jData["events"];
			GameData.m_EventCoinLeftTime = Time.time;
			GameData.m_EventExpLeftTime  = Time.time;
			for(int i=0;i<jData.Count;++i)
			{
				int iKind = int.Parse(GameData.Instance.AES_decrypt((string)jData[i]["kind"]));
				long lLeftTime = long.Parse(GameData.Instance.AES_decrypt((string)jData[i]["lefttime"]));
				if(iKind == 0)
				{
					GameData.m_EventExpLeftTime = Time.time + lLeftTime;
					// The multiplier is parsed with the invariant culture, so a dot decimal
					// separator reads the same whatever the device locale.
					GameData.m_EventExpMultipleValue = float.Parse(GameData.Instance.AES_decrypt((string)jData[i]["mul"]), System.Globalization.CultureInfo.InvariantCulture);
				}
				else if(iKind == 1)
				{
					GameData.m_EventCoinLeftTime = Time.time + lLeftTime;
					GameData.m_EventCoinMultipleValue = float.Parse(GameData.Instance.AES_decrypt((string)jData[i]["mul"]), System.Globalization.CultureInfo.InvariantCulture);
				}

			}
			// Last response in the chain; success here starts the scene load.
			ChangeState(TitleState.Loading);
		}
	}

	void ResponeEventBoard(JsonData jData)
	{
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			ChangeState(TitleState.Nothing);
		}
		else
		{
			jData = jData["reponse"];
			jData = jData["board_ids"];
			// The list is rebuilt from scratch. Ids are read as plain numbers here, not decrypted.
			GameData.Instance.m_eventIDs.Clear();
			for(int i=0;i<jData.Count;++i)
			{
				int iId = (int)jData[i]["id"];
				GameData.Instance.m_eventIDs.Add(iId);
			}
			RequestEventCurrent();
		}
	}

	void ResponeDaliyMissionInfos(JsonData jData)
	{
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			ChangeState(TitleState.Nothing);
		}
		else
		{
			jData = jData["reponse"];

			JsonData orgDailyMissions = jData["org_missions"];
			JsonData dailyMissions = jData["user_missions"];

			string  strNotice = (string)jData["message"];
			int iToday = int.Parse(GameData.Instance.AES_decrypt((string)jData["today"]));

			DaliyMissionData missionData = GameData.Instance.getDailyMiddionData();
			// Previous daily data is cleared before the notice and today value are set.
			missionData.ClearMissiondata();
			missionData.SetNotice(strNotice);
			missionData.SetToday(iToday);

			// Template missions are added first so that the user's progress entries below can find
			// them by org_id.
			for(int i=0;i<orgDailyMissions.Count;++i)
			{
				int iOrgId = int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["id"]));
				int iDay = int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["day"]));
				DaliyMissionType type = (DaliyMissionType)int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["type"]));
				int iGoal = int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["goal"]));
				DaliyMissionRewardType rType = (DaliyMissionRewardType)int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["reward_type"]));
				int iValue = int.Parse(GameData.Instance.AES_decrypt((string)orgDailyMissions[i]["reward_value"]));

				DaliyMissionData.DayMissionData data = new DaliyMissionData.DayMissionData(iOrgId,iDay,type,iGoal,rType,iValue);
				missionData.AddMissionData(data);

				Debug.Log("orgdily id : " + iOrgId);
			}
			for(int i=0;i<dailyMissions.Count;++i)
			{
				int iId = int.Parse(GameData.Instance.AES_decrypt((string)dailyMissions[i]["id"]));
				int iOrgId = int.Parse(GameData.Instance.AES_decrypt((string)dailyMissions[i]["org_id"]));
				// Any value other than 0 counts as complete.
				bool bIsComplete = int.Parse(GameData.Instance.AES_decrypt((string)dailyMissions[i]["iscomplete"])) == 0 ? false:true ;
				int iValue = int.Parse(GameData.Instance.AES_decrypt((string)dailyMissions[i]["value"]));

				Debug.Log("dily orgid : " + iOrgId);
				DaliyMissionData.DayMissionData data = missionData.getDayMissionDataWithOrgId(iOrgId);
				// Progress for an org_id with no matching template is dropped.
				if(data != null)
					data.setProcessData(iId,bIsComplete,iValue);
			}

			RequestEventInfos();
		}
	}

	void ResponeOnMissions(JsonData jData)
	{
		// Cleared before the success check, so a failed request leaves the ongoing mission list
		// empty.
		GameData.Instance.ClearOnGoingMission();
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			ChangeState(TitleState.Nothing);
		}
		else
		{
			jData = jData["reponse"];
			JsonData missions = jData["missions"];
			for(int i=0;i<missions.Count;++i)
			{
				JsonData mission = missions[i];
				int iId = int.Parse(GameData.Instance.AES_decrypt((string)mission["mission_id"]));
				int iType = int.Parse(GameData.Instance.AES_decrypt((string)mission["type"]));
				int iValue = int.Parse(GameData.Instance.AES_decrypt((string)mission["value"]));
				GameData.Instance.AddOnGoingMission(iId,iType,iValue);
			}

			RequestDaliyMissioinInfos();
		}
	}

	void ResponeOnLogin(JsonData jData)
	{
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			// -10 and -20 show notice panels and leave the state unchanged. Code 3 also deletes
			// the saved GuestNumber key before returning to Nothing.
			if(iError == -10) 	ShowBlockUserPanel();
			else if(iError == -20) ShowBlockVersion();
			else{
				if(iError == 3)
				{
					PlayerPrefs.DeleteKey("GuestNumber");

				}

				ChangeState(TitleState.Nothing);
			}



		}
		else
		{

			int iID 		= int.Parse(GameData.Instance.AES_decrypt((string)jData["id"]));
			string strGuest = GameData.Instance.AES_decrypt((string)jData["guest"]);
			int iZepe 		= int.Parse(GameData.Instance.AES_decrypt((string)jData["zepe"]));
			long iCoin 		= long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
			int iRuby		= int.Parse(GameData.Instance.AES_decrypt((string)jData["ruby"]));
			// best_kill is read as a plain number; every other field here is decrypted text.
			int iBestKill	= (int)jData["best_kill"];
			int iBestScore  = int.Parse(GameData.Instance.AES_decrypt((string)jData["best_score"]));
			int iCharacter	= int.Parse(GameData.Instance.AES_decrypt((string)jData["character_kind"]));
			int iTutorialStep = int.Parse(GameData.Instance.AES_decrypt((string)jData["tutotial_step"]));



			// A nonzero zepe marks an account login, so the guest number becomes "-1"; otherwise
			// the server's guest value is kept.
			if(iZepe != 0)
			{
				GameData.GuestNumber="-1";
			}
			else
			{
				GameData.GuestNumber=strGuest;
			}

			GameData.ZepeID = iZepe.ToString();
			GameData.userID = iID;
			GameData.ruby = iRuby;
			GameData.Coin = iCoin;
			GameData.bestKill = iBestKill;
			GameData.bestScore = iBestScore;
			GameData.characterNumber = iCharacter;
			GameData.tutorialStep = iTutorialStep;



			// A missing name opens the name panel, and the chain resumes through OnInputUserName
			// and RequestUserName.
			if(jData["name"] == null)
			{
				m_userNamePanel.ShowPanel();
			}
			else
			{
				string strName = (string)jData["name"];
				GameData.Name = strName;
				GameCharacterInfo();
			}
		}
	}

	void ResponeOnCharacterInfos(JsonData jData)
	{
		int iError = (int)jData["success"];
		if(iError != 0)
		{
			Debug.Log(string.Format("www Error : {0}",iError));
			if(iError == 3)
			{
				PlayerPrefs.DeleteKey("GuestNumber");
				
			}
			
			ChangeState(TitleState.Nothing);
		}
		else
		{
			JsonData characterInfo = jData["characters"];
			for(int i=0;i<characterInfo.Count;++i)
			{
				JsonData info = characterInfo[i];
				int iKind = int.Parse(GameData.Instance.AES_decrypt((string)info["kind"]));
				// Each record overwrites the stored data for its kind and writes it back under
				// data.character.
				CharacterData data = GameData.GetCharacterData(iKind);
				data.level = int.Parse(GameData.Instance.AES_decrypt((string)info["level"]));
				data.poewer = int.Parse(GameData.Instance.AES_decrypt((string)info["power"]));
				data.shield = int.Parse(GameData.Instance.AES_decrypt((string)info["shield"]));
				data.lucky = int.Parse(GameData.Instance.AES_decrypt((string)info["lucky"]));
				data.dou = int.Parse(GameData.Instance.AES_decrypt((string)info["double"]));
				data.crazy = int.Parse(GameData.Instance.AES_decrypt((string)info["crazy"]));
				data.pb = int.Parse(GameData.Instance.AES_decrypt((string)info["pb_skill"]));
				data.skill = int.Parse(GameData.Instance.AES_decrypt((string)info["skill"]));
				data.skillLevel1 = int.Parse(GameData.Instance.AES_decrypt((string)info["skill_level_1"]));
				data.skillLevel2 = int.Parse(GameData.Instance.AES_decrypt((string)info["skill_level_2"]));
				data.skillLevel3 = int.Parse(GameData.Instance.AES_decrypt((string)info["skill_level_3"]));
				data.skillLevel4 = int.Parse(GameData.Instance.AES_decrypt((string)info["skill_level_4"]));
				data.exp = int.Parse(GameData.Instance.AES_decrypt((string)info["exp"]));
				data.reenlist = int.Parse(GameData.Instance.AES_decrypt((string)info["reenlist"]));
				data.skillPoint = int.Parse(GameData.Instance.AES_decrypt((string)info["skill_point"]));
				data.hp_add = int.Parse(GameData.Instance.AES_decrypt((string)info["hp_add"]));
				data.att_add = int.Parse(GameData.Instance.AES_decrypt((string)info["att_add"]));
				data.stageLevel = int.Parse(GameData.Instance.AES_decrypt((string)info["stage"]));
				GameData.SetCharacterData(data.character,data);
			}

			GameMissionInfos();
		}
	}

	public void OnExitOk()
	{
		// The notice panel decides whether OK means log out or exit. Logging out calls the bridge
		// only for non-guests. Exiting goes through the AppExit placement when TapjoyManager is
		// connected, and otherwise quits directly.
		if(m_ExitNoticePanel.IsLogOut())
		{
			if(AndroidBridge.Instance.IsGuest == false)
			{
				AndroidBridge.Instance.LogOut(gameObject);
			}
			m_ExitNoticePanel.gameObject.SetActive(false);
		}
		else if(TapjoyManager.Instance.isConnected)
		{
			TapjoyManager.Instance.PlacementRequest("AppExit",true);
		}
		else
		{
			Application.Quit();
		}

	}

	public void OnExitCancel()
	{
		m_ExitPanel.gameObject.SetActive(false);
	}

	public void OnInputUserName()
	{
		string strText = m_userNamePanel.GetInputName();
		// Length must be 2 to 7 characters inclusive: "ab" passes, while an 8-character name shows
		// text 8. A space anywhere is refused with text 10.
		if(strText.Length < 2 || strText.Length > 7)
		{	
			m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 8;}).text,0,null);
			return;
		}

		if(strText.Contains(" "))
		{
			m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 10;}).text,0,null);
			return;
		}
		// The panel is hidden before the request; ResponeUserName shows it again if the name is
		// rejected.
		m_userNamePanel.gameObject.SetActive(false);
		RequestUserName(strText);
	}
	#region BlockUser/Maintenance

	public void ShowBlockUserPanel()
	{
		m_ExitNoticePanel.ShowBlockUserNotice();
	}

	public void ShowBlockVersion()
	{
		m_ExitNoticePanel.ShowBlockVersion();
	}

	public void ShowMaintenance(string strTitle, string strContents)
	{
		m_ExitNoticePanel.ShowMaintenance(strTitle,strContents);
	}
	#region MaintenanceCheck

	public void CompleteMaintenance(int iResult)
	{
		if( iResult == 0) // 점검
		{
			ShowMaintenance(MaintenanceManager.Instance.Title,MaintenanceManager.Instance.Contents);
		}
		else if( iResult == 1) // 완료
		{
			
			ChangeState(TitleState.ZepeLogIn);
		}
		else // 오류
		{
			ChangeState(TitleState.Nothing);
		}
	}
	#endregion
	#endregion

	#region TitleMessagePanel Event
	public void ShowVailidLogin()
	{
		m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 16;}).text,1,gameObject);
	}

	public void ShowNetworknotReachable()
	{
		m_MessagePanel.ShowMessage(TitleTextManager.Instance.Find( delegate(TitleTextManager.TextData t){return t.id == 17;}).text,2,gameObject);
	}
	
	//btn
	public void OnTitleMessageOk(int type)
	{
		// type matches the value passed by ShowVailidLogin (1) or ShowNetworknotReachable (2).
		// Other types, such as the 0 used for name errors, do nothing here.
		if(type == 1)
		{
			AndroidBridge.Instance.LogOut(gameObject);
		}
		else if(type == 2 )
		{
			if(m_userNamePanel.gameObject.activeInHierarchy == true)
			{
				m_userNamePanel.gameObject.SetActive(false);
			}
			ChangeState(TitleState.Nothing);
			// Set after ChangeState so that the touch still down from pressing OK is swallowed in
			// Update.
			m_bTouchTap = true;
		}

	}

	#endregion
	
	public void OnLogOutComplete()
	{
		// Resets the title to the idle tap prompt and clears the bridge's IsLogin flag.
		ChangeState(TitleState.Nothing);
	}
}
