/*
 * Runs the lobby screen's UI as a scene singleton. Awake registers the first instance, and static
 * helpers such as Init, SetGold and SetMessageNormalPopup reach the panels through it, so they
 * must run after Awake. Init fills the upgrade, rank, reenlist and sound widgets from GameData,
 * then works through the event-board queue and the tutorial state. Button callbacks switch which
 * panel GameObjects are active and set the main and characterSlider flags, which Update reads each
 * frame to handle Escape, the swipe carousel or the two-tap reenlist screen. Network requests
 * raise a touch-blocking panel that their completion or error callbacks lower.
 */
using UnityEngine;
using System.Collections;
using Mad.Sample;

public class LobbyGUIManager : MonoBehaviour
{
	/// <summary>
	/// Static, so it outlives this component. The instance that registers in Awake resets it to
	/// false.
	/// </summary>
	public static bool m_bDailyMissionNew= false;

	/// <summary>
	/// Horizontal spacing per carousel slot, used by MoveSlider: an item one slot from the slider
	/// value sits 0.3 units away before the side offset is added.
	/// </summary>
	private const float MARGIN_X = 0.3f;
	/// <summary>
	/// Base size for the side offsets in MoveSlider: items off centre shift sideways by 0.6 of it
	/// (0.18) and back by 0.75 of it (0.225).
	/// </summary>
	private const float ITEM_W = 0.3f;
	
	#region Create

	[SerializeField]
	Camera ui3dCamera;
	[SerializeField]
	GameObject reenlistUIObject;
	[SerializeField]
	UITexture mainBackgroundTexture;

	[SerializeField]
	UILabel[] goldLabel;

	[SerializeField]
	UILabel[] rubyLabel;
#endregion

	#region Main

	[SerializeField]
	GameObject mainLobby;
	[SerializeField]
	GameObject setting;
	[SerializeField]
	GameObject shop;
	[SerializeField]
	GameObject[] character;
	[SerializeField]
	GameObject upgrade1;
	[SerializeField]
	GameObject upgrade2;
	[SerializeField]
	GameObject upgrade3;
	[SerializeField]
	GameObject ranking;
	[SerializeField]
	RankingPanel m_rankingPanel;
	[SerializeField]
	GameObject mail;
	[SerializeField]
	GameObject mission1;
	[SerializeField]
	DailyMissionPanel dailyMissionPanel;
	[SerializeField]
	GameObject mission2;
	[SerializeField]
	GameObject mission2_grid;
	[SerializeField]
	GameObject mission3;

	#endregion

	#region Setting

	[SerializeField]
	UIToggle effectSoundToggle1;
	[SerializeField]
	UIToggle effectSoundToggle2;
	[SerializeField]
	UIToggle bgmToggle1;
	[SerializeField]
	UIToggle bgmToggle2;

	#endregion

	#region Upgrade1

	[SerializeField]
	UILabel stageLevelLabel;
	[SerializeField]
	UILabel characterLabel;
	// HP, 공격력
	[SerializeField]
	UILabel characterHPAttLabel;

	[SerializeField]
	Transform[] characterLobbyCharacter;

	[SerializeField]
	UISprite[] chevronIconIcons;
	[SerializeField]
	UISprite expBar;
	// HP, 공격력
	[SerializeField]
	UILabel upgrade1HPLabel;
	[SerializeField]
	UILabel upgrade1AttackLabel;
	[SerializeField]
	UILabel chevronName;

	[SerializeField]
	UISprite[] reenlistButton;
	[SerializeField]
	UILabel reenlistButtonLabel;
	[SerializeField]
	BoxCollider2D reenlistButtonCollider;

	[SerializeField]
	UILabel reenlistLabel;
	// HP, 공격력
	[SerializeField]
	UILabel upgrade1AfterHPLabel;
	[SerializeField]
	UILabel upgrade1AfterAttackLabel;

	#endregion

	#region Upgrade3

	/// <summary>
	/// Filled in a fixed order by SetAttributeItems, so it needs at least four entries.
	/// </summary>
	[SerializeField]
	AttributeItem[] attributeItems;
	/// <summary>
	/// Filled in a fixed order by SetSkillItems, so it needs at least five entries.
	/// </summary>
	[SerializeField]
	SkillItem[] skillItems;
	[SerializeField]
	UILabel skillPointLabel;

	#endregion

	#region Popup

	[SerializeField]
	GameObject popup;

	[SerializeField]
	AttributePopup attributePopup;
	[SerializeField]
	SkillPopup skillPopup;

	[SerializeField]
	GameObject reenlistPopup;
	
	#endregion

	#region Reenlist

	[SerializeField]
	UILabel reenlistHpLabel;
	[SerializeField]
	UILabel reenlistAttLabel;
	[SerializeField]
	Animator reenlistAnimator;
	[SerializeField]
	ParticleSystem reenlistParticle;
	[SerializeField]
	GameObject reenlist;
	[SerializeField]
	TweenAlpha[] reenlistTweenAlpha;
	[SerializeField]
	UIWidget[] reenlistWidgets;

	#endregion

	#region MessagePopup

	[SerializeField]
	GameObject messagePopup;
	[SerializeField]
	MessagePopup messageNormalPopup;
	#endregion

	#region Tutorial
	[SerializeField]
	GameObject[] tutorial_1_Objects;
	[SerializeField]
	GameObject taptoplayObject;
	[SerializeField]
	NPCDialog npcDialog;

	[SerializeField]
	GameObject upgradeArrow;
	[SerializeField]
	GameObject upgradeSkillArrow;
	[SerializeField]
	GameObject selectSkillArrow;
	[SerializeField]
	GameObject skill1UpgreadArrow;


	[SerializeField]
	TutorialRewardDialog tutorialRewardDialog;
	#endregion

	#region Touch Block Panel
	[SerializeField]
	GameObject disableTouchPanelObject;
	#endregion

	#region Zepe Lobby UI
	[SerializeField]
	GameObject zepeLoginRewardObject;
	#endregion

	[SerializeField]
	MailCount m_mailCount;
	[SerializeField]
	LobbyMailPanel m_lobbyMailPanel;

	[SerializeField]
	UISprite						m_EventExpSprite;
	[SerializeField]
	UISprite						m_EventCoinSprite;

	[SerializeField]
	UILabel m_userNameLabel;

	[SerializeField]
	ConfirmAdPopup m_confirmAdPopup;//AD

	[SerializeField]
	GameObject[] m_AdButtonObjects;

	/// <summary>
	/// Per-screen state. main, characterSlider and the reenlist object's active state pick which
	/// branch of Update runs, in that priority order.
	/// </summary>
	int selectionIndex = 0;

	// etc
	Animator characterAnimator;
	bool main = false;
	bool characterSlider = false;
	/// <summary>
	/// Countdown in seconds during which Update ignores Escape on the main lobby. OnMainLobby sets
	/// it to 0.5 and Init sets it to 0.
	/// </summary>
	float time = 0f;
	bool reenlistView = false;
	/// <summary>
	/// Fractional index into characterLobbyCharacter, clamped to 0..Length-1. For example, with
	/// three characters it stays between 0 and 2.
	/// </summary>
	float sliderValue = 0f;
	/// <summary>
	/// Screen x of the last touch sample, so each Moved event adds only the distance since the
	/// previous sample.
	/// </summary>
	float x = 0f;
	float sceneHeight;

	/// <summary>
	/// Set by OnUpgrade1ToBackCharacter so that the next OnMainLobby goes on to reopen the
	/// character view.
	/// </summary>
	bool backCharacter = false;

	bool m_ignoreMouseUp =false;

	System.Collections.ArrayList eventIds;

	MeshRenderer backgroundPanelRenderer;

	/// <summary>
	/// Only the first instance becomes the singleton and requests the lobby placements. A later
	/// duplicate leaves instance unchanged and makes no requests.
	/// </summary>
	void Awake ()
	{
		if(instance == null){
			instance = this;

			TapjoyManager.Instance.PlacementRequest("Lobby1",true);
			TapjoyManager.Instance.PlacementRequest("Lobby2",true);
			TapjoyManager.Instance.PlacementRequest("Lobby3",true);
			LobbyGUIManager.m_bDailyMissionNew =false;
		}
	}
	
	static LobbyGUIManager instance;
	
	public static LobbyGUIManager Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Clears the static reference only when this object is the registered one, so destroying a
	/// duplicate does not unregister the live instance.
	/// </summary>
	void OnDestroy(){

		Debug.Log("LobbyGUIManager OnDestroy");
		if (instance != null && instance == this){
			instance = null;
		}
	}
	
	#region Init
	
	/// <summary>
	/// Static and built entirely on instance, so calling it before Awake has run throws a
	/// NullReferenceException. hero=true opens the character view at the end.
	/// </summary>
	public static void Init (bool hero = false)
	{
		instance.m_ignoreMouseUp =false;
		// 리인리스트 모두 초기화
		instance.reenlistView = false;
		instance.main = true;
		instance.time = 0f;


		// Each sound setting is mapped to a pair of toggles: the first is set when the volume is
		// above zero, the second when it is zero. OnMainLobby reads the pair back.
		if(AudioManager.EffectVolume>0f){
			instance.effectSoundToggle1.Set(true);
		}else{
			instance.effectSoundToggle2.Set(true);
		}
		if(AudioManager.BgmVolume>0f){
			instance.bgmToggle1.Set(true);
		}else{
			instance.bgmToggle2.Set(true);
		}

		// Sound
		AudioManager.BGMAudioPlay("BGM_Lobby", true);

		// Set Gold & Ruby
		SetGold();
		SetRuby();

		// Skill
		SetSkillPoint();
		
		// 타이틀
		instance.characterLabel.text = TextManager.Instance.Find(delegate (TextManager.TextData t) {
			return t.id == 104;
		}).text;;
		
		CharacterData characterData = GameData.GetCharacterData(GameData.characterNumber);

		instance.m_userNameLabel.text =GameData.Name;

		// Finds the rank row for the next level to scale the exp bar. If no row matches, isLoaded
		// is false, as at the top level, and the bar shows empty.
		var nextRankData = GameData.rankData.Find(delegate(RankData.Row item) {
			return item.level == (characterData.level+1);
		});

		
		
		// 리인리스트 대기 코인 표시
		instance.reenlistLabel.text = characterData.reenlist.ToString();
		
		// 경험치 바
		if(!nextRankData.isLoaded){
			instance.expBar.fillAmount = 0f;
		}else{
			// Fill is the current exp over the next level's requirement. For example, 50 / 200
			// gives 0.25.
			instance.expBar.fillAmount = (float)characterData.exp / (float)nextRankData.exp;
		}
		
		// 캐릭터 Rank
		var rankData = GameData.rankData.Find(delegate(RankData.Row item) {
			return item.level == characterData.level;
		});
		
		if(!rankData.isLoaded){
			Debug.LogError("해당 레벨 정보가 없습니다.");
		} else {
			instance.SetChevronIconIcon(rankData.icon);
			instance.chevronName.text = rankData.name;
			
			OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);
			// Stat at the current level is base plus one add per level above 1, plus the
			// character's own bonus. For example, with hp_base 100, hp_add 10, level 5 and bonus
			// 7: 100 + 4*10 + 7 = 147.
			int hp = row.hp_base + (characterData.level-1) * row.hp_add + characterData.hp_add;
			int att = row.att_base + (characterData.level-1) * row.att_add + characterData.att_add;
			instance.upgrade1HPLabel.text = hp.ToString();
			instance.upgrade1AttackLabel.text = att.ToString();
			instance.characterHPAttLabel.text = string.Format("{0}\n\n{1}", hp, att);
		}
		
		// 영입 Button
		if(characterData.level>1){
			
			OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);
			
			for(int i = 0; i < instance.reenlistButton.Length; i++) {
				instance.reenlistButton[i].color = Color.white;
			}
			instance.reenlistButtonLabel.color = Color.white;
			// Reenlist cost is 100 times the square of the reenlist count, plus 1000. For example,
			// count 3 gives 100*9 + 1000 = 1900, shown as "1,900".
			instance.reenlistButtonLabel.text= (100*System.Math.Pow(characterData.reenlist,2)+1000).ToString("#,##0");
			instance.reenlistButtonCollider.enabled = true;



			// 올릴 스텟 공식
			// Upgra1 - UpgradeView After Stat //
			int hp = row.hp_base + (characterData.level-1) * row.hp_add;
			int att = row.att_base + (characterData.level-1) * row.att_add;
			
			// Two percent per level above 1. For example, level 5 gives 0.08, and a
			// base-plus-level HP of 140 adds (int)11.2 = 11 to the current hp_add.
			float upRatio = (characterData.level-1) * 0.02f ;
			int hpAfter = characterData.hp_add + (int)(hp * upRatio);
			int attAfter = characterData.att_add + (int)(att * upRatio);


			// Shows the base stat with the carried-over bonus appended in red NGUI colour markup.
			instance.upgrade1AfterHPLabel.text = string.Format("{0} [ff0000](+{1})", row.hp_base,hpAfter);
			
			instance.upgrade1AfterAttackLabel.text = string.Format("{0} [ff0000](+{1})", row.att_base, attAfter);
			
		} else {
			
			for(int i = 0; i < instance.reenlistButton.Length; i++){
				instance.reenlistButton[i].color = Color.gray;}
			
			
			
			instance.reenlistButtonLabel.color = Color.gray;
			instance.reenlistButtonLabel.text= ( 100*System.Math.Pow(characterData.reenlist,2) + 1000).ToString("#,##0");

		
			instance.reenlistButtonCollider.enabled = false;
			
			OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);
			
			instance.upgrade1AfterHPLabel.text =string.Format("{0}", row.hp_base);
			instance.upgrade1AfterAttackLabel.text = string.Format("{0}", row.att_base);
		}
		
		// stage Level
		instance.stageLevelLabel.text = GameData.stageLevel.ToString();
		
		// 속성
		SetAttributeItems();
		SetSkillItems();
		
		// 리인리스트 연출 끄기
		instance.reenlistUIObject.SetActive(false);
		
		// ZPCN 첫로그인 Reward
		if(AndroidBridge.Instance.IsGuest)
		{
			instance.zepeLoginRewardObject.SetActive(true);
		}else{
			instance.zepeLoginRewardObject.SetActive(false);
		}
		
		// 영웅정보 보기
		if(hero) {
			instance.OnCharacter();
		}
		instance.npcDialog.HideImmediate();
		// InitEventWeb must run before ShowEventWeb, because it prunes the queue that ShowEventWeb
		// pops from.
		instance.InitEventWeb();
		instance.ShowEventWeb();

		GameWebManager.Instance.RequestPresentCount();	

		GameData.Instance.ServerUpdateDailyMission();
		
		instance.m_EventCoinSprite.gameObject.SetActive(false);
		instance.m_EventExpSprite.gameObject.SetActive(false);
		// Each event badge is shown only while its stored end time is later than the current
		// Time.time.
		if(GameData.m_EventCoinLeftTime > Time.time)
		{
			instance.m_EventCoinSprite.gameObject.SetActive(true);
		}else{
			instance.m_EventCoinSprite.gameObject.SetActive(false);
		}
		
		
		if(GameData.m_EventExpLeftTime > Time.time)
		{
			instance.m_EventExpSprite.gameObject.SetActive(true);
		}else{
			instance.m_EventExpSprite.gameObject.SetActive(false);
		}
	}	
	

	/// <summary>
	/// Rebuilds the pending event-board id list. If the board data is stamped with today's date in
	/// M/d/yyyy form, each of its ids has its first matching entry removed from the list before the
	/// list is stored back. On any other day the list is stored unchanged.
	/// </summary>
	void InitEventWeb(){

		var eventData = GameData.GetEventBoardData();
		string strDate = System.DateTime.Now.ToString("M/d/yyyy");
		System.Collections.ArrayList ids = GameData.Instance.GetEventIds();

		
		if(strDate.CompareTo(eventData.m_strDay)==0){
			for (int j = 0; j < eventData.m_ids.Count; j++) {

				for (int i = 0; i < ids.Count; i++) {
					// object.Equals compares the boxed values in the ArrayLists rather than their
					// references.
					if(object.Equals(eventData.m_ids[j], ids[i])){
						ids.RemoveAt(i);
						break;
					}				
				}
			}
		}
		GameData.Instance.SetEventIds(ids);

	}	

	/// <summary>
	/// The resulting display depends on the tutorial step. Step 0 hides the tutorial objects and
	/// tap-to-play. Step 1 hides the objects but shows tap-to-play. Step 2 shows the objects and
	/// hides tap-to-play. Later steps show both.
	/// </summary>
	void CheckTutorialinLobby(){
		TutorialManager.Instance.checkOpenLobby();
		if(GameData.tutorialStep<=1){
			instance.DisableTutorial1();
		} else {
			instance.EnableTutorial1();
		}
		if(GameData.tutorialStep==1){
			instance.taptoplayObject.SetActive(true);
		} else if(GameData.tutorialStep==2){
			instance.taptoplayObject.SetActive(false);
		}
	}
	
	void SetChevronIconIcon(string sn)
	{
		for(int i = 0; i < chevronIconIcons.Length; i++){
			chevronIconIcons[i].spriteName = sn;
		}
	}
	
	/// <summary>
	/// Indexes are bound to attribute types in a fixed order, so the Inspector order of
	/// attributeItems has to match.
	/// </summary>
	public static void SetAttributeItems ()
	{
		instance.attributeItems[0].SetAttributeItem(AttributeItem.AttributeType.Shield);
		instance.attributeItems[1].SetAttributeItem(AttributeItem.AttributeType.Power);
		instance.attributeItems[2].SetAttributeItem(AttributeItem.AttributeType.Double);
		instance.attributeItems[3].SetAttributeItem(AttributeItem.AttributeType.Lucky);
	}
	
	public static void SetSkillItems ()
	{
		instance.skillItems[0].SetSkillItem(SkillItem.SkillType.PB);
		instance.skillItems[1].SetSkillItem(SkillItem.SkillType.Skill1);
		instance.skillItems[2].SetSkillItem(SkillItem.SkillType.Skill2);
		instance.skillItems[3].SetSkillItem(SkillItem.SkillType.Skill3);
		instance.skillItems[4].SetSkillItem(SkillItem.SkillType.Skill4);
	}
	
	#endregion
	
	#region MessagePopUp
	/// <summary>
	/// Returns early if the normal message popup is already open with the same type, so a repeated
	/// failure does not re-show it. This object is passed as the popup's reply target.
	/// </summary>
	public void ShowNetworknotReachable()
	{
		if(instance.messageNormalPopup.gameObject.activeInHierarchy && instance.messagePopup.activeInHierarchy && messageNormalPopup.GetType()==(int)MessagePopupType.NETWORKNOTREACHABLE){
			return;
		}
		SetMessageNormalPopup(TextManager.Instance.Find(delegate (TextManager.TextData t) {
			return t.id == 116;
		}).text, 0, MessagePopupType.NETWORKNOTREACHABLE, gameObject);
	}

	public void ShowLoginInvailid()
	{
		if(instance.messageNormalPopup.gameObject.activeInHierarchy && instance.messagePopup.activeInHierarchy && messageNormalPopup.GetType()==(int)MessagePopupType.NETWORKNOTREACHABLE){
			return;
		}
		
		SetMessageNormalPopup(TextManager.Instance.Find(delegate (TextManager.TextData t) {
			return t.id == 115;
		}).text, 0, MessagePopupType.NETWORKNOTREACHABLE, gameObject);
	}
	
	public void ShowBlockUser()
	{
		if(instance.messageNormalPopup.gameObject.activeInHierarchy && instance.messagePopup.activeInHierarchy&& messageNormalPopup.GetType()==(int)MessagePopupType.NETWORKNOTREACHABLE){
			return;
		}
		
		SetMessageNormalPopup(TextManager.Instance.Find(delegate (TextManager.TextData t) {
			return t.id == 118;
		}).text, 0, MessagePopupType.NETWORKNOTREACHABLE, gameObject);
	}
	
	public void BackToTitle()
	{
		AndroidBridge.Instance.IsLogin = false;
		Application.LoadLevel("Title");
	}

	
	/// <summary>
	/// Closing the message popup also sets m_ignoreMouseUp.
	/// </summary>
	public static void SetMessagePopup (bool e)
	{
		instance.messagePopup.SetActive(e);
		if(e == false)
		{
			instance.m_ignoreMouseUp = true;
		}
	}
	
	/// <summary>
	/// Opens the popup container before filling the message, and converts the enum to int for
	/// MessagePopup.SetMessage.
	/// </summary>
	public static void SetMessageNormalPopup (string message, int btnType = 0, MessagePopupType okType = MessagePopupType.NONE,GameObject reObject =null)
	{
        SetMessagePopup(true);
		instance.messageNormalPopup.SetMessage(message, btnType, (int)okType, reObject);
	}
	
	/// <summary>
	/// Uses activeSelf, so it reports the popup's own flag even when a parent is inactive.
	/// </summary>
	public static bool isShowMessagePopuup ()
	{
		return instance.messagePopup.activeSelf;
	}
	#endregion
	
	#region Popup
	public static void SetPopup (bool e)
	{
		instance.popup.SetActive(e);
	}

	public bool isShowAdPopup()
	{
		return m_confirmAdPopup.gameObject.activeInHierarchy;
	}

	public void ShowAdPopup(int type)
	{
		SetPopup(true);
		m_confirmAdPopup.ShowAdPopup(type);
	}

	/// <summary>
	/// Hides both the shared popup container and the ad popup itself, unlike ShowAdPopup, which
	/// leaves the popup's own activation to ConfirmAdPopup.
	/// </summary>
	public void HiedAdPopup()
	{
		SetPopup(false);
		m_confirmAdPopup.gameObject.SetActive(false);
		m_ignoreMouseUp =true;

	}
	

	public bool isShowSkillPopup ()
	{
		return instance.skillPopup.gameObject.activeInHierarchy && instance.popup.activeInHierarchy;
	}
	
	public static void SetSkillPopup (SkillItem.SkillType t)
	{
		instance.skillPopup.SetSkillPopup(t);
	}
	
	public bool isShowAttributePopup ()
	{
		return attributePopup.gameObject.activeInHierarchy && instance.popup.activeInHierarchy;
	}
	
	public static void SetAttributePopup (AttributeItem.AttributeType t)
	{
		instance.attributePopup.SetAttributePopup(t);
	}

	#endregion

	/// <summary>
	/// Writes GameData.Coin to every non-null gold label with thousands separators. For example,
	/// 1234567 becomes "1,234,567".
	/// </summary>
	public static void SetGold()
	{
		for(int i = 0; i < instance.goldLabel.Length; i++){
			if(instance.goldLabel[i] != null){
				instance.goldLabel[i].text = GameData.Coin.ToString("#,##0");
			}
		}
	}
	
	public static void SetRuby()
	{
		for(int i = 0; i < instance.rubyLabel.Length; i++)
		{
			if(instance.rubyLabel[i] != null)
			{
				instance.rubyLabel[i].text = GameData.ruby.ToString("#,##0");
			}
		}
	}


	public static void SetSkillPoint ()
	{
		CharacterData characterData = GameData.GetCharacterData(GameData.characterNumber);
		instance.skillPointLabel.text = characterData.skillPoint.ToString();
	}
	
	void OnDisable ()
	{
		StopAllCoroutines();
	}
	

	/// <summary>
	/// Each frame, only one branch runs. The main lobby handles Escape once the time guard has run
	/// out. The character carousel follows the first touch. The reenlist result screen takes taps.
	/// </summary>
	public void Update ()
	{
		if(main) {
			// While time is still positive it is counted down and the frame ends, so Escape is
			// ignored for 0.5 s after returning to the lobby.
			time -= Time.deltaTime;
			if(time < 0f){
				time = 0f;
			} else {
				return;
			}
			
			float yPosTap = Screen.height*0.13f;
			float yPosTouch = Screen.height*0.91f;
			// Escape returns to the title scene only when nothing modal is up: no touch block, no
			// tutorial, no message popup and no ad popup.
			if(Input.GetKeyDown (KeyCode.Escape)&&!disableTouchPanelObject.activeSelf && !TutorialManager.Instance.IsTutorial&&!messagePopup.activeSelf&&!isShowAdPopup()){
				AndroidBridge.Instance.IsLogin = false;
				Application.LoadLevel("Title");
			}
		} else if(characterSlider) {
			if(Input.touchCount > 0) {
				Touch touch = Input.GetTouch(0);
				
				switch(touch.phase) {
					case TouchPhase.Began:
						x = touch.position.x;
						break;
					case TouchPhase.Moved:
						// Dragging right lowers the value by 0.01 per pixel. For example, a 50 px
						// swipe to the right moves it back by half a slot.
						sliderValue -= (touch.position.x-x) * 0.01f;
						if(sliderValue < 0f) {
							sliderValue = 0f;
						} else if(sliderValue > (characterLobbyCharacter.Length-1f)) {
							sliderValue =  (characterLobbyCharacter.Length-1f);
						}
						x = Input.mousePosition.x;
						
						// The title label changes only for slots 0 and 1. Other slots keep
						// whichever text was set last.
						int roundValue = Mathf.RoundToInt(sliderValue);
						if (roundValue == 0) {
							characterLabel.text = TextManager.Instance.Find(delegate (TextManager.TextData t) {
								return t.id == 104;
							}).text;
						} else if(roundValue == 1) {
							characterLabel.text = TextManager.Instance.Find(delegate (TextManager.TextData t) {
								return t.id == 105;
							}).text;
						}
						break;
					case TouchPhase.Ended:
						// On release the value snaps to the nearest whole slot, and MoveSlider
						// then eases the items into place.
						sliderValue = Mathf.Round(sliderValue);
						break;
				}
				
			}
			
			MoveSlider(false);
		} else if(reenlist.activeInHierarchy) {
			// Escape counts as a tap here. With no touch, the phase check is skipped so the key
			// press is not blocked.
			if(Input.touchCount > 0 || Input.GetKeyDown(KeyCode.Escape)) {
				if(Input.touchCount == 0 || Input.GetTouch(0).phase == TouchPhase.Began) {
					// The first tap ends the fade-in by stopping the tweens and forcing full
					// alpha. The second tap closes the result screen and returns to the upgrade
					// panel.
					if(!reenlistView){
						for(int i = 0; i < reenlistTweenAlpha.Length; i++){
							reenlistTweenAlpha[i].enabled = false;
						}
						for(int i = 0; i < reenlistWidgets.Length; i++){
							reenlistWidgets[i].alpha = 1f;
						}
						reenlistView = true;
					} else {
						upgrade1.SetActive(true);
						mainBackgroundTexture.enabled = true;
						reenlist.SetActive(false);
						reenlistParticle.Stop();
						reenlistView = false;
						reenlistUIObject.SetActive(false);
						
					}
				}
			}
		}
	}

	public bool isReenlistView ()
	{
		return reenlist.activeInHierarchy;
	}

	/// <summary>
	/// Marks the fade as finished, so the next tap in Update closes the reenlist screen instead of
	/// skipping the fade.
	/// </summary>
	public void OnCompleteReenlistPopup(){
		reenlistView = true;
	}

	#region reenlist
/// <summary>
/// Checks the reenlist cost against the coin balance before opening the confirmation. For example,
/// reenlist count 2 costs 1400, so 1000 coins leaves -400 and the insufficient-gold message with
/// its shop button is shown instead.
/// </summary>
public void OnReenlistPopup(){
		AudioManager.EffectAudioPlay("dropsound", 0f);
		CharacterData characterData = GameData.GetCharacterData(GameData.characterNumber);
		int reCost = 100*((int)System.Math.Pow(characterData.reenlist,2))+1000;
		long revaluCoin = GameData.Coin - reCost;
		if(revaluCoin<0){
			TapjoyManager.Instance.PlacementRequest("InsufficientGold",true);
			SetMessageNormalPopup(TextManager.Instance.Find(delegate (TextManager.TextData t1) {
				return t1.id == 23;
			}).text, 1, MessagePopupType.OPENSHOP, this.gameObject);
			return;
		}

		reenlistPopup.SetActive(true);
		popup.SetActive(true);
	}

	public void OnCloseReenlistPopup(){
		reenlistPopup.SetActive(false);
		popup.SetActive(false);

		AudioManager.EffectAudioPlay("dropsound", 0f);

		
	}
	
	/// <summary>
	/// True only when both the shared popup container and the reenlist popup are active.
	/// </summary>
	public bool isOpenReenlistPopup(){
		bool b = false;
		if(popup.activeSelf&&reenlistPopup.activeSelf){
			b=true;
		}
		return b;
	}
	
	/// <summary>
	/// Success callback for the request sent by OnReenlist. paramInt1 and paramInt2 carry the HP
	/// and attack shown on the left of the "old &gt; new" labels, and the recalculated stats go on
	/// the right in red.
	/// </summary>
	public void OnReenlistComplete (GameWebManager.TossData tossData)
	{
		int hp = tossData.paramInt1;
		int atk = tossData.paramInt2;

		// Lowers the touch block raised by OnReenlist before the lobby is refreshed.
		EnableTouchBlockPanel(false);
		CharacterData characterData = GameData.GetCharacterData(GameData.characterNumber);
		OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);
		
		GameManager.InitLobby();
		
		instance.stageLevelLabel.text = GameData.stageLevel.ToString();
		var rankData = GameData.rankData.Find(delegate(RankData.Row item) {
			return item.level == characterData.level;
		});
		
		// Unlike Init, this does not check rankData.isLoaded before using the row.
		instance.SetChevronIconIcon(rankData.icon);
		instance.chevronName.text = rankData.name;

		
		int hpThisLevel = row.hp_base + (characterData.level-1) * row.hp_add + characterData.hp_add;
		int attThisLevel = row.att_base + (characterData.level-1) * row.att_add + characterData.att_add;
		instance.upgrade1HPLabel.text = hpThisLevel.ToString();
		instance.upgrade1AttackLabel.text = attThisLevel.ToString();
		instance.characterHPAttLabel.text = string.Format("{0}\n\n{1}", hpThisLevel, attThisLevel);
		
		
		instance.upgrade1AfterHPLabel.text = string.Format("{0}", row.hp_base);
		instance.upgrade1AfterAttackLabel.text = string.Format("{0}", row.att_base);
		
		
		instance.expBar.fillAmount = 0f;
		
		// Resets the reenlist button to the disabled look and state used for level 1 in Init.
		for(int i = 0; i < instance.reenlistButton.Length; i++) {
			instance.reenlistButton[i].color = Color.gray;
		}
		instance.reenlistButtonLabel.color = Color.gray;
		instance.reenlistButtonLabel.text= (100*System.Math.Pow(characterData.reenlist,2)+1000).ToString("#,##0");
		instance.reenlistButtonCollider.enabled = false;
		
		instance.reenlistLabel.text = characterData.reenlist.ToString();
		
		SetGold();
		
		instance.reenlistAttLabel.text = string.Format("{0} > [ff0000]{1}", atk, attThisLevel);
		instance.reenlistHpLabel.text = string.Format("{0} > [ff0000]{1}", hp, hpThisLevel);
		
		// Clearing reenlistView means the first tap in Update only skips the fade below and does
		// not close the screen.
		reenlistView = false;
		upgrade1.SetActive(false);
		mainBackgroundTexture.enabled = false;
		reenlist.SetActive(true);
		reenlistUIObject.SetActive(true);
		
		instance.OnCloseReenlistPopup();
		
		reenlistAnimator.SetTrigger("start");
		reenlistParticle.Play();
		
		// Widgets start fully transparent and the alpha tweens fade them in. A tap in Update can
		// end this early.
		for(int i = 0; i < instance.reenlistWidgets.Length; i++){
			instance.reenlistWidgets[i].alpha = 0f;
		}
		for(int i = 0; i < instance.reenlistTweenAlpha.Length; i++){
			instance.reenlistTweenAlpha[i].enabled = true;
			instance.reenlistTweenAlpha[i].PlayForward();
		}
		
		AudioManager.EffectAudioPlay("effect_respawn", 0f);

		GameData.Instance.AddMissionComplete(MissionType.ReenlistCount, 1);
	}
	
	/// <summary>
	/// Error callback for the reenlist request. It only releases the touch block, leaving the lobby
	/// as it was.
	/// </summary>
	public void OnReenlistError ()
	{
		EnableTouchBlockPanel(false);
	}
		
	/// <summary>
	/// Blocks touches until the server replies through OnReenlistComplete or OnReenlistError on
	/// this object.
	/// </summary>
	public void OnReenlist ()
	{
		EnableTouchBlockPanel(true);
		
		GameWebManager.Instance.RequestReenlist(this.gameObject);
	}
	#endregion
	
	#region Button Callback

	/// <summary>
	/// Most menu callbacks return at once during a tutorial, and clearing main stops Update from
	/// handling Escape while a sub-panel is open.
	/// </summary>
	public void OnSetting ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}
		main = false;
		mainLobby.SetActive(false);
		setting.SetActive(true);
	}

	public void OnRanking ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		// Guests get a message popup with the shop reply type instead of the ranking panel.
		if(AndroidBridge.Instance.IsGuest){
			SetMessageNormalPopup(TextManager.Instance.Find(delegate (TextManager.TextData t1) {
				return t1.id == 96;
			}).text, 1, MessagePopupType.OPENSHOP, base.gameObject);
			return;
		}

		main = false;
		mainLobby.SetActive(false);
		ranking.SetActive(true);
		m_rankingPanel.Show();
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	public void OnOk ()
	{
		if(upgrade1.activeInHierarchy){
			return;
		}
		
		AndroidBridge.Instance.Login(gameObject,false);
		EnableTouchBlockPanel(true);
	}
	
	public void OnCancel ()
	{
		if(upgrade1.activeInHierarchy){
			return;
		}

	}

	public void OnMail ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		// The block is lowered by ShowMail when the present list arrives.
		EnableTouchBlockPanel(true);
		GameWebManager.Instance.RequestPresentInfos();
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	public void OnMission1 ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = false;
		dailyMissionPanel.InitMission();
		mainLobby.SetActive(false);
		
		mission1.SetActive(true);
		mission2.SetActive(false);
		mission3.SetActive(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	public void OnMission2 ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = false;
		mainLobby.SetActive(false);
		
		mission1.SetActive(false);
		mission2.SetActive(true);
		mission3.SetActive(false);

		mission2_grid.GetComponent<LobbyMissionPanel>().InitMission();

		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	public void OnMission3 ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}
		
		main = false;
		mainLobby.SetActive(false);
		
		mission1.SetActive(false);
		mission2.SetActive(false);
		mission3.SetActive(true);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	/// <summary>
	/// Enables the carousel mode that Update drives. The carousel objects stay visible until
	/// another panel callback hides them.
	/// </summary>
	public void OnCharacter ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = false;
		characterSlider = true;
		mainLobby.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(true);
		}
		upgrade1.SetActive(false);
		upgrade2.SetActive(false);
		upgrade3.SetActive(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	/// <summary>
	/// Sets the flag before OnUpgrade3, so it stays set even if OnUpgrade3 returns early during the
	/// tutorial.
	/// </summary>
	public void OnUpgrade1ToBackCharacter(){
		backCharacter = true;
		OnUpgrade3();
	}
	
	public void OnUpgrade1 ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = false;
		characterSlider = false;
		mainLobby.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(false);
		}
		upgrade1.SetActive(true);
		upgrade2.SetActive(false);
		upgrade3.SetActive(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}
	
	public void OnUpgrade2 ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}
		main = false;
		mainLobby.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(false);
		}
		upgrade1.SetActive(false);
		upgrade2.SetActive(true);
		upgrade3.SetActive(false);
		AudioManager.EffectAudioPlay("dropsound", 0f);
	}
	
	public void OnUpgrade3 ()
	{
		// During the tutorial, this panel opens only when the current tutorial event is the
		// open-upgrade event, and opening it advances the tutorial.
		if(TutorialManager.Instance.IsTutorial&& TutorialManager.Instance.GetCurrentEvent()!=TutorialManager.EVENT_OPEN_UPGRADE){
			return;
		}

		if(TutorialManager.Instance.IsTutorial){
			TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_OPEN_UPGRADE);
		}
		
		main = false;
		characterSlider = false;
		mainLobby.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(false);
		}
		upgrade1.SetActive(false);
		upgrade2.SetActive(false);
		upgrade3.SetActive(true);

		AudioManager.EffectAudioPlay("dropsound", 0f);
	}

	/// <summary>
	/// Returns to the main lobby and applies the sound toggles. If both toggles of a pair are on,
	/// the second one wins because it is checked later. If neither is on, the volume is left
	/// unchanged.
	/// </summary>
	public void OnMainLobby()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = true;
		characterSlider = false;
		// Starts the 0.5 s guard that Update counts down before it accepts Escape.
		time = 0.5f;

		mainLobby.SetActive(true);
		setting.SetActive(false);
		shop.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(false);
		}

		if(effectSoundToggle1.value) {
			AudioManager.EffectVolume = 1f;
		}
		if(effectSoundToggle2.value) {
			AudioManager.EffectVolume = 0f;
		}
		if(bgmToggle1.value) {
			AudioManager.BgmVolume = 1f;
		}
		if(bgmToggle2.value) {
			AudioManager.BgmVolume = 0f;
		}
		
		upgrade1.SetActive(false);
		upgrade2.SetActive(false);
		upgrade3.SetActive(false);

		// Checked before the mail panel is hidden, so the unread count is refreshed only when
		// leaving the mail screen.
		if(mail.activeSelf){
			GameWebManager.Instance.RequestPresentCount();
		}
		mail.SetActive(false);
		ranking.SetActive(false);
		mission1.SetActive(false);
		mission2.SetActive(false);
		mission3.SetActive(false);

		AudioManager.EffectAudioPlay("dropsound", 0f);

		// Cleared before OnCharacter is called, so the redirect happens only once.
		if(backCharacter){
			backCharacter = false;
			OnCharacter();
		}
	}

	public void OnShop ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		main = false;
		mainLobby.SetActive(false);
		setting.SetActive(false);
		for(int i = 0; i < character.Length; i++) {
			character[i].SetActive(false);
		}
		mail.SetActive(false);
		upgrade1.SetActive(false);
		upgrade2.SetActive(false);
		upgrade3.SetActive(false);
		ranking.SetActive(false);
		
		mission1.SetActive(false);
		mission2.SetActive(false);
		mission3.SetActive(false);
		
		shop.SetActive(true);
		AudioManager.EffectAudioPlay("dropsound", 0f);
		TapjoyManager.Instance.PlacementRequest("Shop",true);
	}

	#endregion
	
	#region Slider	
	/// <summary>
	/// Places each carousel item relative to the fractional sliderValue. For example, with
	/// sliderValue 1, item 0 gets x = 0.3*(0-1) - 0.18 = -0.48, z = 0.225 - 5 and Y rotation 240,
	/// while the centred item faces 180 at z -5. With now false, each frame moves 3*deltaTime of
	/// the remaining distance, which is 5% at 60 fps.
	/// </summary>
	void MoveSlider (bool now = false)
	{
		int roundValue = Mathf.RoundToInt(sliderValue);
		for(int i = 0; i < characterLobbyCharacter.Length; i++) {
			float x = 0f;
			float z = 0f;
			float rot = 0f;
			x = MARGIN_X * (i-sliderValue);
			if(i < roundValue) {
				x -= ITEM_W*0.6f;
				z += ITEM_W*0.75f;
				rot = 240f;
			} else if(i > roundValue) {
				x += ITEM_W*0.6f;
				z += ITEM_W*0.75f;
				rot = 120f;
			} else {
				x = x;
				z += 0f;
				rot = 180f;
			}
			
			// The item's current local y is kept, so only x, z and the Y rotation are driven.
			float y = characterLobbyCharacter[i].localPosition.y;
			Vector3 eular = characterLobbyCharacter[i].eulerAngles;
			if(now) {
				characterLobbyCharacter[i].localPosition = new Vector3(x, y, z-5f);
				// The computed z offset is also written into the Euler z angle.
				characterLobbyCharacter[i].eulerAngles = new Vector3(eular.x, rot, z);
			} else {
				characterLobbyCharacter[i].localPosition = Vector3.Lerp(characterLobbyCharacter[i].localPosition, new Vector3(x, y, z-5f), 3f * Time.deltaTime);
				characterLobbyCharacter[i].eulerAngles = Vector3.Lerp(characterLobbyCharacter[i].eulerAngles, new Vector3(eular.x, rot, z), 3f * Time.deltaTime);
			}
			
		}
	}

	#endregion

	#region Tutorial
	void DisableTutorial1 ()
	{
		for(int i = 0; i < instance.tutorial_1_Objects.Length; i++) {
			instance.tutorial_1_Objects[i].SetActive(false);
		}
		instance.taptoplayObject.SetActive(false);
	}
	
	void EnableTutorial1 ()
	{
		for(int i = 0; i < instance.tutorial_1_Objects.Length; i++) {
			instance.tutorial_1_Objects[i].SetActive(true);
		}
		instance.taptoplayObject.SetActive(true);
	}
	public void EnableTapToPlay(){
		instance.taptoplayObject.SetActive(true);
	}

	public void SetDialogTextData (int textID, string imageName, bool next)
	{
		instance.npcDialog.SetTextData(textID, imageName, 0, next);
	}

	public void UpgradeArrowActive (bool enable)
	{
		instance.upgradeArrow.SetActive(enable);
	}
	
	public void UpgradeSkillArrowActive (bool enable)
	{
		instance.upgradeSkillArrow.SetActive(enable);
	}
	
	public void SelectSkillArrowActive (bool enable)
	{
		instance.selectSkillArrow.SetActive(enable);
	}
	
	public void Skill1ArrowActive (bool enable)
	{
		instance.skill1UpgreadArrow.SetActive(enable);
	}
	
	public void ShowTutorialReward (int iRuby)
	{
		instance.tutorialRewardDialog.ShowUI(iRuby);
	}
	#endregion
	#region TouchBlockPanel
	/// <summary>
	/// Shared by every network request in this class. Each request enables it and its callback
	/// disables it, and Update checks it before handling Escape.
	/// </summary>
	public void EnableTouchBlockPanel (bool enable)
	{
		instance.disableTouchPanelObject.SetActive(enable);
	}
	
	public bool isEnableTouchBlockPanel()
	{
		return instance.disableTouchPanelObject.activeSelf;
	}
	#endregion
	
	#region Lobby_ZepeButton
	/// <summary>
	/// Guests are sent to login, and OnZepeLogInComplete later lowers the block. Logged-in users
	/// open the menu directly.
	/// </summary>
	public void OnZepe ()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		Debug.Log("OnZepe");
		if(AndroidBridge.Instance.IsGuest){
			AndroidBridge.Instance.Login(gameObject,false);
			EnableTouchBlockPanel(true);
		}else{
			AndroidBridge.Instance.showZepe();
		}
		
	}
	
	
	#endregion
	#region Lobby_ZepeLogin
	/// <summary>
	/// Login finished. For a non-guest login the block is raised again while the reward request
	/// runs, and it is lowered by OnBranodorGameLogInComplete or OnBranodorGameLogInError.
	/// </summary>
	public void OnZepeLogInComplete()
	{
		EnableTouchBlockPanel(false);

		if(AndroidBridge.Instance.IsLogin && !AndroidBridge.Instance.IsGuest){
			zepeLoginRewardObject.SetActive(false);
			
			EnableTouchBlockPanel(true);
			GameWebManager.Instance.RequestBranodor(base.gameObject);
			return;
		}
		
	}
	
	/// <summary>
	/// Refreshes gold after the reward request and hides the reward banner.
	/// </summary>
	public void OnBranodorGameLogInComplete()
	{
		EnableTouchBlockPanel(false);
		
		SetGold();

		zepeLoginRewardObject.SetActive(false);
	}
	
	public void OnBranodorGameLogInError()
	{
		EnableTouchBlockPanel(false);
	}
	
	#endregion
	
	
	#region MenuPanel LogOut
	/// <summary>
	/// Guests leave for the title scene straight away. Other users wait behind the touch block for
	/// OnLogOutComplete.
	/// </summary>
	public void OnLogOut()
	{
		Debug.Log("OnLogOut");
		if(AndroidBridge.Instance.IsGuest)
		{
			AndroidBridge.Instance.IsLogin = false;
			Application.LoadLevel("Title");
			return;
		}


		
			EnableTouchBlockPanel(true);
			AndroidBridge.Instance.LogOut(base.gameObject);		
	}
	
	/// <summary>
	/// Clears the stored account ids to "0" and 0 before loading the title scene.
	/// </summary>
	public void OnLogOutComplete()
	{
		EnableTouchBlockPanel(false);
		
		AndroidBridge.Instance.IsLogin = false;
		GameData.ZepeID = "0";
		GameData.userID= 0;
		GameData.GuestNumber ="0";
		Application.LoadLevel("Title");
	}

	#endregion

	#region MenuPanel ZEPE
	public void OnShowZepe () 
	{
		AndroidBridge.Instance.showZepe();
	}
	#endregion

	#region MenuPanel Main

	public void SetMailCount(int iCount)
	{
		m_mailCount.SetCount(iCount);
	}

	/// <summary>
	/// Response to the request from OnMail. It releases the touch block and switches to the mail
	/// panel with the received list.
	/// </summary>
	public void ShowMail(System.Collections.ArrayList mailList)
	{
		EnableTouchBlockPanel(false);
		
		main = false;
		mainLobby.SetActive(false);
		mail.SetActive(true);
		m_lobbyMailPanel.SetMails(mailList);
		
	}


	/// <summary>
	/// The block stays up until OnNoticeClose is called.
	/// </summary>
	public void OnNotice  () 
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		EnableTouchBlockPanel(true);
		AndroidBridge.Instance.showWeb("http://203.0.113.10/p2/boards/notice?page=1");	

	}

	public void OnNoticeClose  () 
	{
		EnableTouchBlockPanel(false);
	}


	
	/// <summary>
	/// Shows the queued event pages one per call. With an empty queue it goes on to the tutorial
	/// check instead. Otherwise it blocks touches, pops the first id, stores the shortened list and
	/// opens that event's page.
	/// </summary>
	public void ShowEventWeb()
	{
		EnableTouchBlockPanel(false);
		if(GameData.Instance.GetEventIds().Count <= 0)
		{
			CheckTutorialinLobby();
			Debug.Log("ShowEventWeb");
		}else{

			EnableTouchBlockPanel(true);
			Debug.Log("ShowEventWeb"+GameData.Instance.GetEventIds().Count);
			System.Collections.ArrayList ids = GameData.Instance.GetEventIds();
			// Unboxing needs the stored object to be a boxed int. Any other boxed type throws
			// InvalidCastException.
			int id = (int)ids[0];
			ids.RemoveAt(0);
			GameData.Instance.SetEventIds(ids);
			string strUrl = "http://203.0.113.10/p2/eventBoards/viewevent?id="+id;
			AndroidBridge.Instance.showEventWeb(strUrl, id);
		}
	}
	
	public void OnShowOfferfWall()
	{
		if(TutorialManager.Instance.IsTutorial){
			return;
		}

		TapjoyManager.Instance.ShowOfferwall();
	}
	#endregion

	#region ADButtons

	/// <summary>
	/// DontRequireReceiver lets objects without a RefleshAds method be skipped without an error.
	/// </summary>
	public void RefleashVideoButtons(){
		for(int i = 0; i < m_AdButtonObjects.Length; i++)
		{
			m_AdButtonObjects[i].SendMessage("RefleshAds", SendMessageOptions.DontRequireReceiver);
		}
	}

	#endregion

	/// <summary>
	/// Starts the game only from the main lobby and outside the tutorial.
	/// </summary>
	public void OnButtonTapToPlay(){
		if(main&&!TutorialManager.Instance.IsTutorial){
			SceneManager.OpenGame();
			m_ignoreMouseUp =false;
		}
	}
}
