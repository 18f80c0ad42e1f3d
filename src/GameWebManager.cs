/*
 * Sends player actions to a game web server and applies its replies to the shared game state. Each
 * Request method builds a form whose values go through GameData.Instance.AES_encrypt, starts a
 * Unity WWW POST, and queues it with a WWWGameType tag and, for some types, a GameObject to
 * notify. Update takes one queued request at a time and runs WaitForRequest as a coroutine. That
 * coroutine parses the reply with LitJson and hands it to the matching Respone/Respones handler,
 * or sends an error message to the waiting GameObject. The handlers write results into GameData
 * and report back through SendMessage. When the device loses connectivity, Update shows a notice
 * once and from then on discards whatever is queued.
 */
using UnityEngine;


#region Included Namespaces

using System.Collections;
using System.Collections.Generic;

#endregion

/// <summary>
/// 게임서버와 커뮤니케이션 하는 클래스
/// </summary>
public class GameWebManager : MonoBehaviour
{
    #region Public Properties - singleton
    /// <summary>
    /// Set by the first instance to run Awake. Until that happens, Instance returns null, so
    /// callers that touch it earlier get null rather than a manager.
    /// </summary>
    private static GameWebManager instance;

    /// <summary>
    /// Singleton 을 반환한다.
    /// </summary>
    /// <value>The instance.</value>
    public static GameWebManager Instance
    {
        get
        {
            return instance;
        }
    }
    #endregion

    #region Nested classes

    /// <summary>
    /// Holds one queued call: the WWW that is already running, the tag WaitForRequest switches on,
    /// and the object to notify when the reply has been handled.
    /// </summary>
    private class RequestData
    {
        public WWW m_www;
        public WWWGameType m_type;
        /// <summary>
        /// The GameObject that receives SendMessage callbacks. It is null for requests queued
        /// without one, such as Tutorial_Finish or MailCount, and neither the response handlers nor
        /// the error switch read it for those types.
        /// </summary>
        public GameObject m_action;

        public RequestData(WWW www, WWWGameType type, GameObject complete = null)
        {
            m_www = www;
            m_type = type;
            m_action = complete;
        }
    }

    /// <summary>
    /// Carrier for SendMessage, which passes a single argument. Handlers pack several results into
    /// it: two ints for reenlist stats, or a count plus a mail list for receive-all.
    /// </summary>
    public class TossData
    {
        public int paramInt1;
        public int paramInt2;
        public System.Object objectData;
    }
    #endregion


    #region Public static member variables


    /// <summary>
    /// Prefix for every endpoint. Each Request method builds its URL as string.Format("{0}path",
    /// WebAddressBase), so changing this one value moves all requests together.
    /// </summary>
    public static readonly string WebAddressBase = "http://game-server.example/p2/";
    #endregion

    #region Declarations
    /// <summary>
    /// Tags each queued request so that WaitForRequest can choose both the success handler and the
    /// error callback. Some tags are shared by more than one Request method.
    /// </summary>
    private enum WWWGameType
    {
        Tutorial_Finish,        //튜토리얼 완료
        GameData_Update,        //인게임 데이터(코인)업데이트
        Character_Level_Up,     //캐릭터 레벨업
        Update_Mission,         //미션 추가
        Reward_Mission,         //미션 보상
        /// <summary>
        /// Used both by RequestClearStage and by RequestGameOver. Both replies end in
        /// ResponeClearStage.
        /// </summary>
        Clear_Stage,            //게임오버 또는 스테이지 클리어
        Game_Continue,          //게임 계속하기
        Reenlist,               //캐릭터 환생
        Attribute,              //캐릭터 속성 업그레이드
        Upgrade_Skill,          //스킬 업그레이드
        Equip_Skill,            //스킬 장착
        Branodor,                   //게임 플랫폼 로그인
        MailCount,              //메일갯수 요청
        MailInfos,              //메일리스트 요청
        ReceiveMail,            //1개수령요청
        ReceiveMailAll,         //전체 수령 요청
        DaliyMissionInfos,      //일일 미션 정보
        DailyMissionUpdate,     //일일 미션 업데이트
        /// <summary>
        /// Used both by RequestAdsReward and by RequestVideoAdsReward. Both replies go through
        /// ResponeRewardAds, although they hit different endpoints.
        /// </summary>
        RewardAds,              //광고 보상 요청
        ExchangeGemToCoin,      //젬을 코인으로 교환 요청
        RewardOfferwall,        //Offerwall 광고 보상 요청
        PurchaseItem,           //게임아이템 결제 보상 요청
        Coupon,                 //쿠폰 보상 요청 
        FriendRank,             //페이스북 친구 랭킹 요청
        GlobalRank,              //글로벌 랭킹 요청
        KeepLive,               //접속 유지 확인
        Banner,                 //배너 정보 받아오기
    };
    #endregion

    #region Events
    /// <summary>
    /// Keeps the first manager as the singleton. Any later copy destroys its own GameObject, so a
    /// scene that holds a second instance never gets two request queues.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // The return skips enabling the network flag on the copy being destroyed.
            Destroy(this.gameObject);
            return;
        }

        // The flag is set to true here and again in Start. Update clears it when connectivity is
        // lost.
        m_EnableNetwork = true;
    }

    #endregion



    #region member variables
    /// <summary>
    /// FIFO of RequestData. It is created in Start, so AddRequestToQueue relies on Start having run
    /// before the first Request call.
    /// </summary>
    private System.Collections.ArrayList m_requestQueue;
    private bool m_isRequest;
    /// <summary>
    /// When false, Update drops the whole queue every frame and starts nothing.
    /// </summary>
    private bool m_EnableNetwork;
    #endregion

    // Use this for initialization
    void Start()
    {
        // Start resets all three fields. The queue object exists only from this point on.
        m_requestQueue = new System.Collections.ArrayList();
        m_isRequest = false;
        m_EnableNetwork = true;
    }

    // Update is called once per frame
    void Update()
    {
        // The not-reachable branch runs only while the flag is still true, so the notice is shown
        // once per loss of connectivity rather than every frame.
        if (Application.internetReachability == NetworkReachability.NotReachable && m_EnableNetwork == true)
        {
            // If there is no GameManager yet, the flag stays true and this check repeats each
            // frame. The return below still keeps queued requests from starting in the meantime.
            if (GameManager.Instance != null)
            {
                // Lobby scenes use LobbyGUIManager and all other stages use GUIManager, so the
                // notice goes to whichever UI is active.
                if (GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
                {
                    LobbyGUIManager.Instance.ShowNetworknotReachable();
                }
                else
                {
                    GUIManager.Instance.ShowNetworkMessage();
                }

                // From here on, the branch below runs on every frame.
                m_EnableNetwork = false;
            }
            return;
        }

        if (m_EnableNetwork == false)
        {
            // Discards any queued RequestData without calling a handler or an error callback. The
            // WWW transfers were already started when they were constructed, so the server may
            // still receive and act on them.
            m_requestQueue.Clear();
            return;
        }

        // One response at a time. For example, with three requests queued, the second is taken
        // only on the first frame after the first coroutine has cleared m_isRequest.
        if ((m_isRequest == false) && (m_requestQueue.Count > 0))
        {
            RequestData data = (RequestData)m_requestQueue[0];

            // The item is removed before its coroutine starts, so a later frame cannot pick the
            // same item again.
            m_requestQueue.RemoveAt(0);

            // The flag is set before StartCoroutine so that it is already true when the next
            // Update checks it.
            m_isRequest = true;

            StartCoroutine(WaitForRequest(data));
        }
    }

    /// <summary>
    /// The WWW passed in has already begun its transfer, because Unity's WWW starts when it is
    /// constructed. The queue therefore orders how responses are handled, not when they are sent.
    /// The complete object defaults to null.
    /// </summary>
    private void AddRequestToQueue(UnityEngine.WWW www, WWWGameType type, GameObject complete = null)
    {
        RequestData data = new RequestData(www, type, complete);
        m_requestQueue.Add(data);
    }

    /// <summary>
    /// Waits for the transfer, parses the reply, and sends it to one handler by type. A reply takes
    /// the error branch when WWW reports an error or when the text is not valid JSON.
    /// </summary>
    private IEnumerator WaitForRequest(RequestData requestData)
    {
        WWW www = requestData.m_www;
        WWWGameType wwwType = requestData.m_type;
        // Yielding a WWW resumes this coroutine once the transfer has finished, successfully or
        // not.
        yield return www;

        Debug.Log("WaitForRequest");

        // The flag is cleared before any handler runs. If a handler throws an exception other than
        // JsonException, the coroutine ends, but the queue still advances on the next frame.
        m_isRequest = false;

        // Set only when JSON parsing throws. It sends a reply that transferred cleanly into the
        // same error branch as a network failure.
        bool badAnswer = false;
        if (www.error == null)
        {
            try
            {
                // Both ranking replies are logged in full before parsing.
                if (wwwType == WWWGameType.FriendRank || wwwType == WWWGameType.GlobalRank)
                    Debug.Log(www.text);

                // LitJson raises JsonException on malformed text. The catch below converts that
                // into badAnswer.
                LitJson.JsonData jData = LitJson.JsonMapper.ToObject(www.text);

                // Each WWWGameType member has exactly one case. The cases that pass
                // requestData.m_action are the types whose Request methods take a target object.
                switch (wwwType)
                {
                    case WWWGameType.Tutorial_Finish:
                        ResponesFinishTutorial(jData);
                        break;

                    case WWWGameType.GameData_Update:
                        ResponeGameDataUpdate(jData);
                        break;

                    case WWWGameType.Character_Level_Up:
                        ResponeCharacterLevelUp(jData);
                        break;

                    case WWWGameType.Update_Mission:
                        ResponeUpdateMission(jData);
                        break;

                    case WWWGameType.Reward_Mission:
                        ResponesRewardMission(jData, requestData.m_action);
                        break;

                    case WWWGameType.Clear_Stage:
                        ResponeClearStage(jData);
                        break;

                    case WWWGameType.Game_Continue:
                        ResponesGameContinue(jData, requestData.m_action);
                        break;

                    case WWWGameType.Reenlist:
                        ResponesReenlist(jData, requestData.m_action);
                        break;

                    case WWWGameType.Attribute:
                        ResponesUpgradeAttribute(jData, requestData.m_action);
                        break;

                    case WWWGameType.Upgrade_Skill:
                        ResponesUpgradeSkill(jData, requestData.m_action);
                        break;

                    case WWWGameType.Equip_Skill:
                        ResponesEquipSkill(jData);
                        break;

                    case WWWGameType.Branodor:
                        ResponesBranodor(jData, requestData.m_action);
                        break;

                    case WWWGameType.MailCount:
                        ResponePresentCouint(jData);
                        break;

                    case WWWGameType.MailInfos:
                        ResponePresentInfos(jData);
                        break;

                    case WWWGameType.ReceiveMail:
                        ResponeReceiveMail(jData, requestData.m_action);
                        break;

                    case WWWGameType.ReceiveMailAll:
                        ResponeReceiveMailAll(jData, requestData.m_action);
                        break;

                    case WWWGameType.DaliyMissionInfos:
                        ResponeDaliyMissionInfos(jData);
                        break;

                    case WWWGameType.DailyMissionUpdate:
                        ResponeDaliyMissionUpdate(jData);
                        break;

                    case WWWGameType.RewardAds:
                        ResponeRewardAds(jData);
                        break;

                    case WWWGameType.ExchangeGemToCoin:
                        ResponeExchangeGemToCoin(jData, requestData.m_action);
                        break;

                    case WWWGameType.RewardOfferwall:
                        ResponeOfferwallReward(jData);
                        break;

                    case WWWGameType.PurchaseItem:
                        ResponePurchaseItem(jData, requestData.m_action);
                        break;

                    case WWWGameType.Coupon:
                        ResponeCoupon(jData, requestData.m_action);
                        break;

                    case WWWGameType.FriendRank:
                        ResponeFriendRanking(jData, requestData.m_action);
                        break;

                    case WWWGameType.GlobalRank:
                        ResponeGlobalRanking(jData, requestData.m_action);
                        break;

                    case WWWGameType.KeepLive:
                        ResponeKeepLive(jData);
                        break;

                    case WWWGameType.Banner:
                        ResponeBannerInfo(jData);
                        break;
                    // Every member of the enum has a case above, so this branch is reached only
                    // for a value cast from outside the enum.
                    default:
                        Debug.Log("WaitForRequest: NO Type");
                        break;
                }
            }
            catch (LitJson.JsonException e)
            {
                Debug.Log(e.ToString());
                badAnswer = true;
            }

        }
        // Runs for transport errors and for unparsable replies. When either happens, the success
        // handler has not run.
        if (www.error != null || badAnswer)
        {
            Debug.Log("WaitForRequest:Error");

            Debug.Log(www.error);
            Debug.Log(www.text);
            // Types without a case here, such as Tutorial_Finish, Clear_Stage or the ranking
            // requests, get no notification on failure.
            switch (wwwType)
            {
                case WWWGameType.Reward_Mission:
                    // SendMessage without DontRequireReceiver makes Unity log an error when no
                    // component on the target has a method with this name.
                    requestData.m_action.SendMessage("RewordError");
                    break;
                case WWWGameType.Game_Continue:
                    requestData.m_action.SendMessage("GameContinueError");
                    break;
                case WWWGameType.Reenlist:
                    requestData.m_action.SendMessage("OnReenlistError");
                    break;
                case WWWGameType.Attribute:
                    requestData.m_action.SendMessage("UpgradeError");
                    break;
                case WWWGameType.Upgrade_Skill:
                    requestData.m_action.SendMessage("OnUpgradeError");
                    break;
                case WWWGameType.Branodor:
                    requestData.m_action.SendMessage("OnBranodorGameLogInError");
                    break;
                case WWWGameType.MailInfos:
                    // These two mail types have no target object. Failure is signalled by turning
                    // the lobby touch blocker off again so that the UI accepts input.
                    LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
                    break;
                case WWWGameType.ReceiveMail:
                    // Sends 0 for a transport or parse failure. ResponeReceiveMail sends the
                    // server's nonzero success code instead, so the receiver can tell the two
                    // cases apart.
                    requestData.m_action.SendMessage("OnRewardError", 0, SendMessageOptions.DontRequireReceiver);
                    break;
                case WWWGameType.ReceiveMailAll:
                    LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
                    break;
                case WWWGameType.ExchangeGemToCoin:
                    // Sends -1, the same value ResponeExchangeGemToCoin uses for server codes
                    // other than 4 and 5.
                    requestData.m_action.SendMessage("OnExchangeError", -1, SendMessageOptions.DontRequireReceiver);
                    break;
                case WWWGameType.PurchaseItem:
                    requestData.m_action.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
                    break;
                case WWWGameType.Coupon:
                    // Coupon failures use the same OnPurchaseError message as item purchases, so
                    // both can share a receiver.
                    requestData.m_action.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
                    break;
                default:
                    break;
            }

        }


    }

    #region Request
    /// <summary>
    /// 튜토리얼 완료 요청
    /// </summary>
    /// <param name="tutorialStep">Tutorial step.</param>
    public void RequestFinishTutorial(int tutorialStep)
    {
        // Every Request method follows this pattern: build a WWWForm, encrypt each value, take
        // form.data, build the URL from WebAddressBase, construct the WWW, then queue it.
        WWWForm form = new WWWForm();

        // The user ID is read from GameData at the moment of the call. Each numeric value is
        // turned into a string before it is encrypted.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("step", GameData.Instance.AES_encrypt(tutorialStep.ToString()));

        // Passing the form bytes to the WWW constructor makes the request a POST with this body.
        byte[] rawData = form.data;

        string url = string.Format("{0}users/tutorial.json", WebAddressBase);

        // Constructing the WWW starts the transfer at once, even though the reply waits in the
        // queue.
        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Tutorial_Finish);
    }

    /// <summary>
    /// 인게임 데이터 업데이트 요청(코인)
    /// </summary>
    /// <param name="characterKind">Character kind.</param>
    /// <param name="level">Level.</param>
    /// <param name="exp">Exp.</param>
    /// <param name="gold">Gold.</param>
    public void RequestGameDataUpdate(int characterKind, int level, int exp, long gold)
    {
        // Sends the given character kind, level, exp and gold. ResponeGameDataUpdate ignores the
        // reply entirely.
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(characterKind.ToString()));
        form.AddField("level", GameData.Instance.AES_encrypt(level.ToString()));
        form.AddField("exp", GameData.Instance.AES_encrypt(exp.ToString()));
        form.AddField("gold", GameData.Instance.AES_encrypt(gold.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/setingameinfo.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.GameData_Update);
    }

    /// <summary>
    /// 캐릭터 레벨업 요청
    /// </summary>
    /// <param name="characterKind">Character kind.</param>
    /// <param name="level">Level.</param>
    /// <param name="exp">Exp.</param>
    public void RequestCharacterLevelUp(int characterKind, int level, int exp)
    {
        WWWForm form = new WWWForm();

        // Sends level and exp for the given character. The reply updates only that character's
        // skill points, in ResponeCharacterLevelUp.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(characterKind.ToString()));
        form.AddField("level", GameData.Instance.AES_encrypt(level.ToString()));
        form.AddField("exp", GameData.Instance.AES_encrypt(exp.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/upgradecharacterlevel.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Character_Level_Up);
    }

    /// <summary>
    /// 미션추가 요청(어차피 응답처리 따로 안함)
    /// </summary>
    /// <param name="mission_id">Mission_id.</param>
    /// <param name="value">Value.</param>
    public void RequestUpdateMission(int mission_id, int value)
    {
        // Reports progress for a mission by its org mission ID. ResponeUpdateMission ignores the
        // reply, so local state is not changed by this call.
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("orgmissionid", GameData.Instance.AES_encrypt(mission_id.ToString()));
        form.AddField("value", GameData.Instance.AES_encrypt(value.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}missions/addmission.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Update_Mission);
    }

    /// <summary>
    /// 미션완료 보상요청
    /// </summary>
    /// <param name="mission_id">Mission_id.</param>
    /// <param name="reObject">Target.</param>
    public void RequestRewardMission(int mission_id, GameObject reObject)
    {
        // The reply either credits coins and gems or reports an error to reObject. That object
        // must have RewordError, because the error paths send it without DontRequireReceiver.
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("orgmissionid", GameData.Instance.AES_encrypt(mission_id.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}missions/reward.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Reward_Mission, reObject);
    }

    /// <summary>
    /// 스테이지 클리어 요청
    /// </summary>
    /// <param name="playtime">Playtime.</param>
    public void RequestClearStage(int playtime)
    {
        // Reads the current character's data at call time. The values sent are whatever GameData
        // holds when the stage ends.
        CharacterData cData = GameData.GetCharacterData(GameData.characterNumber);

        WWWForm form = new WWWForm();

        // Sends the next stage. For example, with cData.stageLevel 4 this call sends 5, while
        // RequestGameOver sends 4.
        int stageLevel = cData.stageLevel + 1;

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));
        form.AddField("level", GameData.Instance.AES_encrypt(cData.level.ToString()));
        form.AddField("exp", GameData.Instance.AES_encrypt(cData.exp.ToString()));
        form.AddField("bestscore", GameData.Instance.AES_encrypt(GameData.bestScore.ToString()));
        form.AddField("bestkill", GameData.Instance.AES_encrypt(GameData.bestKill.ToString()));
        form.AddField("stage", GameData.Instance.AES_encrypt(stageLevel.ToString()));
        form.AddField("coin", GameData.Instance.AES_encrypt(GameData.Coin.ToString()));
        form.AddField("playtime", GameData.Instance.AES_encrypt(playtime.ToString()));


        byte[] rawData = form.data;

        string url = string.Format("{0}characters/clearstage.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Clear_Stage);
    }

    /// <summary>
    /// 게임오버 요청
    /// </summary>
    /// <param name="playtime">Playtime.</param>
    public void RequestGameOver(int playtime)
    {
        CharacterData cData = GameData.GetCharacterData(GameData.characterNumber);

        WWWForm form = new WWWForm();

        // Unlike RequestClearStage, this sends the stage unchanged.
        int stageLevel = cData.stageLevel;

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));
        form.AddField("level", GameData.Instance.AES_encrypt(cData.level.ToString()));
        form.AddField("exp", GameData.Instance.AES_encrypt(cData.exp.ToString()));
        form.AddField("bestscore", GameData.Instance.AES_encrypt(GameData.bestScore.ToString()));
        form.AddField("bestkill", GameData.Instance.AES_encrypt(GameData.bestKill.ToString()));
        form.AddField("stage", GameData.Instance.AES_encrypt(stageLevel.ToString()));
        form.AddField("coin", GameData.Instance.AES_encrypt(GameData.Coin.ToString()));
        form.AddField("playtime", GameData.Instance.AES_encrypt(playtime.ToString()));


        byte[] rawData = form.data;

        // Same endpoint and type as RequestClearStage. The server tells the two apart only by the
        // stage value sent.
        string url = string.Format("{0}characters/clearstage.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Clear_Stage);
    }

    /// <summary>
    /// 게임계속하기 요청
    /// </summary>
    /// <param name="iCount">I count.</param>
    /// <param name="reObject">Target.</param>
    public void RequestGameContinue(int iCount, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Sends the continue count. On success the gem total from the reply replaces GameData.ruby
        // and reObject receives GameContinue.
        form.AddField("count", GameData.Instance.AES_encrypt(iCount.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/gamecontinue.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Game_Continue, reObject);
    }

    /// <summary>
    /// 환생 요청
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestReenlist(GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // The character kind comes from GameData.characterNumber, not from a parameter.
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/reenlist.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Reenlist, reObject);
    }

    /// <summary>
    /// 능력치 업그레이드 요청
    /// </summary>
    /// <param name="attribute">Attribute.</param>
    /// <param name="reObject">Target.</param>
    public void RequestUpgradeAttribute(int attribute, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));
        // The attribute number is sent as given. The reply names the attribute again, and that
        // value is what ResponesUpgradeAttribute applies.
        form.AddField("attribute", GameData.Instance.AES_encrypt(attribute.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/upgradeattribute.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Attribute, reObject);
    }

    /// <summary>
    /// 스킬 업그레이드 요청
    /// </summary>
    /// <param name="skillkind">Skillkind.</param>
    /// <param name="reObject">Target.</param>
    public void RequestUpgradeSkill(int skillkind, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));
        // The reply carries the skill's new level, the remaining skill points and the coin total.
        // All three are applied in ResponesUpgradeSkill.
        form.AddField("skillkind", GameData.Instance.AES_encrypt(skillkind.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/upgradeskill.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Upgrade_Skill, reObject);
    }

    /// <summary>
    /// 스킬 장착 요청
    /// </summary>
    /// <param name="skillkind">Skillkind.</param>
    public void RequestEquipSkill(int skillkind)
    {
        // The reply is parsed but ResponesEquipSkill changes nothing, so any local equip state
        // must be set by the caller.
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("charkind", GameData.Instance.AES_encrypt(GameData.characterNumber.ToString()));
        form.AddField("skillkind", GameData.Instance.AES_encrypt(skillkind.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}characters/equipskill.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Equip_Skill);
    }

    /// <summary>
    /// 게임 플랫폼 로그인 요청
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestBranodor(GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Sends the platform UID taken from AndroidBridge.Instance.BranodorUID, encrypted like the
        // other fields.
        form.AddField("branodor", GameData.Instance.AES_encrypt(AndroidBridge.Instance.BranodorUID));

        int num = PlayerPrefs.GetInt("Branodor", 0);

        byte[] rawData = form.data;

        string url = string.Format("{0}users/branodor.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Branodor, reObject);
    }

    /// <summary>
    /// 선물갯수 요청
    /// </summary>
    public void RequestPresentCount()
    {
        WWWForm form = new WWWForm();

        // Asks for the number of pending presents. ResponePresentCouint passes the decrypted count
        // to LobbyGUIManager.SetMailCount.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}presents/getcount.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.MailCount);
    }

    /// <summary>
    /// 선물리스트 요청
    /// </summary>
    public void RequestPresentInfos()
    {
        WWWForm form = new WWWForm();

        // On success the reply becomes a list of LobbyMail.MailData shown by
        // LobbyGUIManager.ShowMail. On failure the touch blocker is turned off.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}presents/presentinfos.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.MailInfos);
    }

    /// <summary>
    /// 선물 수령 요청
    /// </summary>
    /// <param name="presentid">Presentid.</param>
    /// <param name="reObject">Target.</param>
    public void RequestReceiveMail(int presentid, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Claims the single present with this ID. Both the success and the failure paths report to
        // reObject.
        form.AddField("presentid", GameData.Instance.AES_encrypt(presentid.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}presents/getone.json", WebAddressBase);


        WWW www = new WWW(url, rawData);
        AddRequestToQueue(www, WWWGameType.ReceiveMail, reObject);
    }

    /// <summary>
    /// 선물 전체 수령 요청
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestReceiveMailAll(GameObject reObject)
    {
        WWWForm form = new WWWForm();

        // Claims every pending present at once. The reply includes the new totals and the list of
        // presents that remain.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}presents/getall.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.ReceiveMailAll, reObject);
    }

    /// <summary>
    /// 일일 미션 정보 요청
    /// </summary>
    public void RequestDaliyMissioinInfos()
    {
        WWWForm form = new WWWForm();

        // The reply replaces all daily mission data in ResponeDaliyMissionInfos.
        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}dailyMissions/missioninfos.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.DaliyMissionInfos);
    }

    /// <summary>
    /// 일일 미션 업데이트 요청
    /// </summary>
    /// <param name="data">Data.</param>
    public void RequestDaliyMissioinUpdate(DaliyMissionData.DayMissionData data)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // The mission ID and progress value are read from the DayMissionData object at call time.
        form.AddField("mission_id", GameData.Instance.AES_encrypt(data.getMissionID().ToString()));
        form.AddField("value", GameData.Instance.AES_encrypt(data.getValue().ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}dailyMissions/addmission.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.DailyMissionUpdate);
    }

    /// <summary>
    /// 광고 보상 요청
    /// </summary>
    /// <param name="rewardType">Reward type.</param>
    /// <param name="amount">Amount.</param>
    public void RequestAdsReward(int rewardType, int amount)
    {

        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // The reward type and amount are sent as given. ResponeRewardAds applies nothing from the
        // reply.
        form.AddField("type", GameData.Instance.AES_encrypt(rewardType.ToString()));
        form.AddField("amount", GameData.Instance.AES_encrypt(amount.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/rewardads.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.RewardAds);
    }

    /// <summary>
    /// 젬을 코인으로 교환 요청
    /// </summary>
    /// <param name="gem">Gem.</param>
    /// <param name="reObject">Target.</param>
    public void RequestExchangeGemToCoin(int gem, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("gem", GameData.Instance.AES_encrypt(gem.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}shop/exchange.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.ExchangeGemToCoin, reObject);
    }

    /// <summary>
    /// Offerwall 광고 보상 요청
    /// </summary>
    /// <param name="amount">Amount.</param>
    public void RequestOfferwallReward(int amount)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Only the amount is sent, and ResponeOfferwallReward applies nothing from the reply.
        form.AddField("amount", GameData.Instance.AES_encrypt(amount.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/rewardofferwall.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.RewardOfferwall);
    }

    /// <summary>
    /// 게임아이템 결제 완료 요청
    /// </summary>
    /// <param name="amount">Amount.</param>
    /// <param name="orderId">Order identifier.</param>
    /// <param name="reObject">Target.</param>
    public void RequestPurchaseItem(int amount, string orderId, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("amount", GameData.Instance.AES_encrypt(amount.ToString()));
        // The order ID is already a string, so it is encrypted directly, without ToString.
        form.AddField("orderid", GameData.Instance.AES_encrypt(orderId));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/purchase.json", WebAddressBase);

        WWW www = new WWW(url, rawData);
        AddRequestToQueue(www, WWWGameType.PurchaseItem, reObject);
    }

    /// <summary>
    /// 쿠폰보상 요청
    /// </summary>
    /// <param name="amount">Amount.</param>
    /// <param name="orderId">Order identifier.</param>
    /// <param name="reObject">Target.</param>
    public void RequestCoupon(int amount, string orderId, GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("amount", GameData.Instance.AES_encrypt(amount.ToString()));
        // On success, ResponeCoupon adds the amount returned by the server to GameData.ruby rather
        // than the amount sent here.
        form.AddField("orderid", GameData.Instance.AES_encrypt(orderId));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/coupon.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Coupon,reObject);
    }

    /// <summary>
    /// 페이스북 친구 랭킹 요청
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestFriendRanking(GameObject reObject)
    {
        // Each friend entry is added under the same field name, friends[], so a list of three
        // friends yields three values under that key. With no friends, only userid and facebook
        // are sent.
        Dictionary<string, AndroidBridge.FacebookFriendInfo> FriendInfos = AndroidBridge.Instance.getFacebookFriendInfo();

        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("facebook", GameData.Instance.AES_encrypt(AndroidBridge.Instance.FacebookID));

        // Only each entry's Value.id is sent. The dictionary keys are not used.
        foreach (KeyValuePair<string, AndroidBridge.FacebookFriendInfo> pair in FriendInfos)
        {
            form.AddField("friends[]", GameData.Instance.AES_encrypt(pair.Value.id));
        }
        byte[] rawData = form.data;

        string url = string.Format("{0}users/friendranking.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.FriendRank, reObject);
    }

    /// <summary>
    /// 글로벌 랭킹 요청
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestGlobalRanking(GameObject reObject)
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Sends the same two identity fields as the friend ranking, without a friend list.
        form.AddField("facebook", GameData.Instance.AES_encrypt(AndroidBridge.Instance.FacebookID));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/globalranking.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.GlobalRank, reObject);
    }

    /// <summary>
    /// 동영상 광고 보상 요청
    /// </summary>
    /// <param name="rewardType">Reward type.</param>
    /// <param name="amount">Amount.</param>
    public void RequestVideoAdsReward(int rewardType, int amount)
    {

        // Same fields as RequestAdsReward but a different endpoint. It reuses the RewardAds tag,
        // so both share one handler.
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        form.AddField("type", GameData.Instance.AES_encrypt(rewardType.ToString()));
        form.AddField("amount", GameData.Instance.AES_encrypt(amount.ToString()));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/rewardvideoads.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.RewardAds);
    }

    /// <summary>
    /// keeplive.
    /// </summary>
    public void RequestKeepLive()
    {
        WWWForm form = new WWWForm();

        form.AddField("userid", GameData.Instance.AES_encrypt(GameData.userID.ToString()));
        // Sends the device identifier along with the user ID. ResponeKeepLive reacts only to the
        // codes -10 and -15.
        form.AddField("identifier", GameData.Instance.AES_encrypt(SystemInfo.deviceUniqueIdentifier));

        byte[] rawData = form.data;

        string url = string.Format("{0}users/keeplive.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.KeepLive);
    }

    /// <summary>
    /// Request banner info.
    /// </summary>
    /// <param name="reObject">Target.</param>
    public void RequestBannerInfo(GameData reObject)
    {
        // Only Korean maps to "KO". Every other system language, including unsupported ones, falls
        // back to "EN".
        string languageKind = "EN";
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            languageKind = "KO";
        }

        WWWForm form = new WWWForm();

        // This is the one request that sends no user ID and does not encrypt its field.
        form.AddField("language", languageKind);

        byte[] rawData = form.data;

        string url = string.Format("{0}users/getbanner.json", WebAddressBase);

        WWW www = new WWW(url, rawData);

        AddRequestToQueue(www, WWWGameType.Banner);
    }

    #endregion

    #region Responses

    /// <summary>
    /// Reads the banner fields from the payload, each defaulting to an empty string when its value
    /// is null.
    /// </summary>
    public void ResponeBannerInfo(LitJson.JsonData jData)
    {
        // Every handler casts the success field to int first. A success value of 0 means success,
        // and any other value is a server-defined code.
        int success = (int)jData["success"];

        if (success == 0)
        {
            // Handlers read the payload from the "reponse" key. Changing that key here alone would
            // break every handler that reads it.
            jData = jData["reponse"];

            string big = "";
            string small = "";
            if (jData["big_image"] != null)
                big = (string)jData["big_image"];

            if (jData["small_image"] != null)
                small = (string)jData["small_image"];

            string banner_link = "";
            if (jData["banner_link"] != null)
                banner_link = (string)jData["banner_link"];
        }
    }

    public void ResponeKeepLive(LitJson.JsonData jData)
    {
        // A success value of 0 needs no action. Only the two codes below are acted on, and any
        // other nonzero code is ignored.
        int success = (int)jData["success"];

        if (success == 0)
        {
        }
        else
        {
            // -10 means the user is blocked. The notice goes to the lobby or in-game UI depending
            // on the current stage, and nothing is shown if GameManager is missing.
            if (success == -10)//접근이 차단된 유저
            {
                if (GameManager.Instance != null)
                {
                    if (GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
                    {
                        LobbyGUIManager.Instance.ShowBlockUser();
                    }
                    else
                    {
                        GUIManager.Instance.ShowBlockUser();
                    }

                }

            }
            else if (success == -15)//로그인이 무효화된 유저
            {
                // -15 means the login is no longer valid. It follows the same lobby-versus-game
                // choice as the -10 case.
                if (GameManager.Instance != null)
                {
                    if (GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
                    {
                        LobbyGUIManager.Instance.ShowLoginInvailid();
                    }
                    else
                    {
                        GUIManager.Instance.ShowLoginInvailid();
                    }

                }
            }

        }
    }

    /// <summary>
    /// Passes the whole payload to reObject as a JsonData, which SetGlobalRank parses itself. On
    /// failure nothing is sent, and no receiver is required.
    /// </summary>
    public void ResponeGlobalRanking(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];
            reObject.SendMessage("SetGlobalRank", jData, SendMessageOptions.DontRequireReceiver);
        }
        else
        {

        }
    }

    public void ResponeFriendRanking(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];
            // Works like ResponeGlobalRanking but calls SetFriendRank.
            reObject.SendMessage("SetFriendRank", jData,SendMessageOptions.DontRequireReceiver);
        }
        else
        {

        }
    }

    /// <summary>
    /// Adds the coupon amount the server returns to the local gem count, refreshes the lobby
    /// display, and reports that amount to reObject.
    /// </summary>
    public void ResponeCoupon(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            int amount = int.Parse(GameData.Instance.AES_decrypt((string)jData["reponse"]));
            // The amount is added to, not assigned to, GameData.ruby. For example, a balance of 10
            // with a returned 5 becomes 15.
            GameData.ruby += amount;

            // SetRuby is called on the LobbyGUIManager type, not on its Instance.
            LobbyGUIManager.SetRuby();

            reObject.SendMessage("OnPurchaseComplete", amount, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ResponePurchaseItem(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            // No balances are updated here. Only reObject is told about completion, without an
            // argument.
            reObject.SendMessage("OnPurchaseComplete", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
        }
    }

    public void ResponeOfferwallReward(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        // The success branch is empty, so an offerwall reward changes no local state.
        if (success == 0)
        {

        }
    }

    /// <summary>
    /// Converts server codes into a small error number for reObject. On success it applies the new
    /// coin and gem totals and reports the number of coins gained.
    /// </summary>
    private void ResponeExchangeGemToCoin(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success != 0)
        {
            // Code 4 maps to 0 and code 5 maps to 1. Every other nonzero code maps to -1, the same
            // value the transport error path uses.
            if (success == 4)
            {
                reObject.SendMessage("OnExchangeError", 0, SendMessageOptions.DontRequireReceiver);
            }
            else if (success == 5)
            {
                reObject.SendMessage("OnExchangeError", 1, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                reObject.SendMessage("OnExchangeError", -1, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            jData = jData["reponse"];

            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

            // The gain is computed before GameData.Coin is overwritten. For example, 1000 held and
            // 1500 returned gives 500. The long difference is narrowed to int, so unless the build
            // enables overflow checking, a gap beyond the int range wraps.
            int exchangeCoin = (int)(coin - GameData.Coin);

            // Both totals are replaced with the server's values, not adjusted by deltas.
            GameData.Coin = coin;
            GameData.ruby = gem;

            reObject.SendMessage("OnExchangeComplete", exchangeCoin, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void ResponeRewardAds(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
        }
    }

    private void ResponeDaliyMissionUpdate(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        // The success branch is empty, so ad rewards change no local state here.
        if (success == 0)
        {
            jData = jData["reponse"];

            int orgid = int.Parse(GameData.Instance.AES_decrypt((string)jData["orgmissionid"]));
            // Any nonzero decrypted value counts as complete here. For example, "2" gives true,
            // whereas ResponeDaliyMissionInfos accepts only 1.
            bool isComplete = int.Parse(GameData.Instance.AES_decrypt((string)jData["iscomplete"])) == 0 ? false : true;
            int value = int.Parse(GameData.Instance.AES_decrypt((string)jData["value"]));

            // The mission is looked up by org ID in the data most recently loaded by
            // ResponeDaliyMissionInfos.
            DaliyMissionData.DayMissionData data = GameData.Instance.getDailyMiddionData().getDayMissionDataWithOrgId(orgid);

            data.setProcessData(isComplete, value);
        }
        else if (success == 5)
        {
            // Code 5 triggers a full reload. The new request joins the back of the queue, behind
            // anything already waiting.
            RequestDaliyMissioinInfos();
        }
    }

    /// <summary>
    /// Rebuilds the daily mission set from the reply. Base missions are loaded first, then the
    /// user's progress is applied to them.
    /// </summary>
    private void ResponeDaliyMissionInfos(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];
            LitJson.JsonData org_MData = jData["org_missions"];
            LitJson.JsonData user_MData = jData["user_missions"];

            // The notice message is used as sent, while today and every mission field go through
            // AES_decrypt.
            string message = (string)jData["message"];
            int today = int.Parse(GameData.Instance.AES_decrypt((string)jData["today"]));

            DaliyMissionData daliyData = GameData.Instance.getDailyMiddionData();

            // The old data is cleared first, so missions missing from this reply do not linger.
            daliyData.ClearMissiondata();
            daliyData.SetNotice(message);
            daliyData.SetToday(today);

            for (int i = 0; i < org_MData.Count; ++i)
            {
                int id = int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["id"]));
                int day = int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["day"]));
                // The decrypted number is cast straight to DaliyMissionType. The same happens to
                // the reward type two lines below.
                DaliyMissionType type = (DaliyMissionType)(int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["type"])));
                int goal = int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["goal"]));
                DaliyMissionRewardType rewardType = (DaliyMissionRewardType)(int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["reward_type"])));
                int rewardValue = int.Parse(GameData.Instance.AES_decrypt((string)org_MData[i]["reward_value"]));

                DaliyMissionData.DayMissionData data = new DaliyMissionData.DayMissionData(id, day, type, goal, rewardType, rewardValue);

                daliyData.AddMissionData(data);
            }

            // This loop must run after the first one. It finds each user entry's mission by org_id
            // among the missions just added.
            for (int i = 0; i < user_MData.Count; ++i)
            {
                int id = int.Parse(GameData.Instance.AES_decrypt((string)user_MData[i]["id"]));
                int org_id = int.Parse(GameData.Instance.AES_decrypt((string)user_MData[i]["org_id"]));
                // Only a decrypted value of exactly 1 counts as complete here.
                bool isCmplete = int.Parse(GameData.Instance.AES_decrypt((string)user_MData[i]["iscomplete"])) == 1 ? true : false;
                int value = int.Parse(GameData.Instance.AES_decrypt((string)user_MData[i]["value"]));

                DaliyMissionData.DayMissionData data = daliyData.getDayMissionDataWithOrgId(org_id);
                data.setProcessData(id, isCmplete, value);
            }
        }
        else
        {

        }
    }

    /// <summary>
    /// Applies the new coin and gem totals and builds the remaining mail list. It then hands
    /// reObject a TossData holding the received count and that list.
    /// </summary>
    private void ResponeReceiveMailAll(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

            // The count of claimed presents, passed as paramInt1. The presents array below is a
            // separate list.
            int result_count = int.Parse(GameData.Instance.AES_decrypt((string)jData["received_count"]));

            System.Collections.ArrayList mailDatas = new System.Collections.ArrayList();
            LitJson.JsonData presents = jData["presents"];

            // The fields are decoded in the same way as in ResponePresentInfos. An isnew value of
            // 1 marks a mail as new.
            for (int i = 0; i < presents.Count; i++)
            {
                LitJson.JsonData presentsValue = presents[i];

                int id = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["id"]));
                int kind = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["kind"]));
                int amount = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["amount"]));
                string message = GameData.Instance.AES_decrypt((string)presentsValue["message"]);
                string sender = GameData.Instance.AES_decrypt((string)presentsValue["sender"]);
                bool isNew = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["isnew"])) == 1 ? true : false;
                long leftTime = long.Parse(GameData.Instance.AES_decrypt((string)presentsValue["leftTime"]));

                LobbyMail.MailData mailData = new LobbyMail.MailData();
                mailData.m_ID = id;
                mailData.m_isNew = isNew;
                mailData.m_leftTime = leftTime;
                mailData.m_Message = message;
                mailData.m_Sender = sender;
                mailData.m_Type = kind;
                mailData.m_value = amount;

                mailDatas.Add(mailData);
            }

            // paramInt2 is not set and stays 0.
            TossData tossData = new TossData();
            tossData.paramInt1 = result_count;
            tossData.objectData = mailDatas;

            // The totals are written before the message is sent, so the receiver already sees the
            // new balances.
            GameData.Coin = coin;
            GameData.ruby = gem;

            reObject.SendMessage("OnReceiveAllMailComplete", tossData, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            // On a nonzero code the touch blocker is turned off, and reObject is not notified.
            LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
        }
    }

    /// <summary>
    /// For a single claimed present, the failure path reports the server code to reObject. Code 3
    /// also resyncs balances before that report.
    /// </summary>
    private void ResponeReceiveMail(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success != 0)
        {
            // The touch blocker is turned off for every nonzero code before reObject is told.
            LobbyGUIManager.Instance.EnableTouchBlockPanel(false);

            // Code 3 means the player's currency is short. The reply still carries the current
            // totals, which are applied.
            if (success == 3)//재화가 모잘라
            {
                jData = jData["reponse"];

                long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
                int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

                GameData.Coin = coin;
                GameData.ruby = gem;
            }

            // The raw success code is sent, so the receiver can tell code 3 from other failures.
            reObject.SendMessage("OnRewardError", success, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            jData = jData["reponse"];

            int id = int.Parse(GameData.Instance.AES_decrypt((string)jData["id"]));
            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

            // Both totals come from the server reply rather than being computed from the present's
            // amount.
            GameData.Coin = coin;
            GameData.ruby = gem;

            reObject.SendMessage("OnRewardComplete", SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Decodes every present into LobbyMail.MailData and shows the list in the lobby. An empty
    /// array gives an empty list.
    /// </summary>
    private void ResponePresentInfos(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            System.Collections.ArrayList mailDatas = new System.Collections.ArrayList();
            LitJson.JsonData presents = jData["presents"];

            for (int i = 0; i < presents.Count; i++)
            {
                LitJson.JsonData presentsValue = presents[i];

                int id = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["id"]));
                int kind = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["kind"]));
                int amount = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["amount"]));
                string message = GameData.Instance.AES_decrypt((string)presentsValue["message"]);
        
                string sender = GameData.Instance.AES_decrypt((string)presentsValue["sender"]);
                bool isNew = int.Parse(GameData.Instance.AES_decrypt((string)presentsValue["isnew"])) == 1 ? true : false;
                long leftTime = long.Parse(GameData.Instance.AES_decrypt((string)presentsValue["leftTime"]));

                LobbyMail.MailData mailData = new LobbyMail.MailData();
                mailData.m_ID = id;
                mailData.m_isNew = isNew;
                mailData.m_leftTime = leftTime;
                mailData.m_Message = message;
                mailData.m_Sender = sender;
                mailData.m_Type = kind;
                mailData.m_value = amount;

                mailDatas.Add(mailData);
            }

            LobbyGUIManager.Instance.ShowMail(mailDatas);
        }
        else
        {
            LobbyGUIManager.Instance.EnableTouchBlockPanel(false);
        }
    }

    /// <summary>
    /// The count is decrypted and passed to the lobby UI. A nonzero code leaves the displayed count
    /// as it was.
    /// </summary>
    private void ResponePresentCouint(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];
            int count = int.Parse(GameData.Instance.AES_decrypt((string)jData["count"]));

            LobbyGUIManager.Instance.SetMailCount(count);

        }
        else
        {

        }
    }

    /// <summary>
    /// On success only the coin total changes. Both outcomes are sent without DontRequireReceiver,
    /// so reObject must have both methods.
    /// </summary>
    private void ResponesBranodor(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));

            GameData.Coin = coin;

            reObject.SendMessage("OnBranodorGameLogInComplete");
        }
        else
        {
            reObject.SendMessage("OnBranodorGameLogInError");
        }
    }

    private void ResponesEquipSkill(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        // The success branch is empty, so the equip result changes no local state.
        if (success == 0)
        {

        }
    }

    /// <summary>
    /// Writes the upgraded skill level, the remaining skill points and the coin total into
    /// GameData, then tells reObject.
    /// </summary>
    private void ResponesUpgradeSkill(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            int sp = int.Parse(GameData.Instance.AES_decrypt((string)jData["sp"]));
            SkillItem.SkillType type = (SkillItem.SkillType)(int.Parse(GameData.Instance.AES_decrypt((string)jData["skillkind"])));
            int level = int.Parse(GameData.Instance.AES_decrypt((string)jData["level"]));
            // The character comes from the reply's kind field, which may differ from
            // GameData.characterNumber.
            int kind = int.Parse(GameData.Instance.AES_decrypt((string)jData["kind"]));

            CharacterData cData = GameData.GetCharacterData(kind);

            // A skill type with no case here leaves all skill levels unchanged, but the skill
            // points and coins below are still applied.
            switch (type)
            {
                case SkillItem.SkillType.PB:
                    {
                        cData.pb = level;
                        break;
                    }
                case SkillItem.SkillType.Skill1:
                    {
                        cData.skillLevel1 = level;
                        break;
                    }
                case SkillItem.SkillType.Skill2:
                    {
                        cData.skillLevel2 = level;
                        break;
                    }
                case SkillItem.SkillType.Skill3:
                    {
                        cData.skillLevel3 = level;
                        break;
                    }
                case SkillItem.SkillType.Skill4:
                    {
                        cData.skillLevel4 = level;
                        break;
                    }
            }

            cData.skillPoint = sp;

            // The character is saved under cData.character rather than under the parsed kind.
            GameData.SetCharacterData(cData.character, cData);

            GameData.Coin = coin;

            reObject.SendMessage("OnUpgradeComplete");
        }
        else
        {
            reObject.SendMessage("OnUpgradeError");
        }
    }

    /// <summary>
    /// Works like ResponesUpgradeSkill for attribute levels, but skill points are not touched.
    /// </summary>
    private void ResponesUpgradeAttribute(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            int kind = int.Parse(GameData.Instance.AES_decrypt((string)jData["kind"]));
            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            AttributeItem.AttributeType type = (AttributeItem.AttributeType)(int.Parse(GameData.Instance.AES_decrypt((string)jData["attribute"])));
            int level = int.Parse(GameData.Instance.AES_decrypt((string)jData["level"]));

            CharacterData cData = GameData.GetCharacterData(kind);

            // An attribute type with no case changes no level, but the coin total is still
            // applied.
            switch (type)
            {
                case AttributeItem.AttributeType.Power:
                    {
                        cData.poewer = level;
                        break;
                    }
                case AttributeItem.AttributeType.Shield:
                    {
                        cData.shield = level;
                        break;
                    }
                case AttributeItem.AttributeType.Lucky:
                    {
                        cData.lucky = level;
                        break;
                    }
                case AttributeItem.AttributeType.Double:
                    {
                        cData.dou = level;
                        break;
                    }
                case AttributeItem.AttributeType.Crazy:
                    {
                        cData.crazy = level;
                        break;
                    }
            }

            GameData.SetCharacterData(cData.character, cData);

            GameData.Coin = coin;

            reObject.SendMessage("UpgradeComplete");
        }
        else
        {
            reObject.SendMessage("UpgradeError");
        }
    }

    /// <summary>
    /// Resets the character to level 1 with the server's new bonus values. It reports the stats
    /// computed from the old values to reObject.
    /// </summary>
    private void ResponesReenlist(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];
            int kind = int.Parse(GameData.Instance.AES_decrypt((string)jData["kind"]));
            int reenlist = int.Parse(GameData.Instance.AES_decrypt((string)jData["reenlist"]));
            int hp_add = int.Parse(GameData.Instance.AES_decrypt((string)jData["hp_add"]));
            int att_add = int.Parse(GameData.Instance.AES_decrypt((string)jData["att_add"]));
            int stage = int.Parse(GameData.Instance.AES_decrypt((string)jData["stage"]));

            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));

            CharacterData cData = GameData.GetCharacterData(kind);
            // The base stat row comes from GameData.characterNumber, while cData comes from the
            // reply's kind.
            OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);

            // Uses the old level and bonus. For example, hp_base 100, level 10, row.hp_add 5 and
            // cData.hp_add 20 give 100 + 9 × 5 + 20 = 165.
            int hp = row.hp_base + (cData.level - 1) * row.hp_add + cData.hp_add;
            int attack = row.att_base + (cData.level - 1) * row.att_add + cData.att_add;

            GameData.Coin = coin;

            // The bonuses are overwritten only after hp and attack were computed, so the values
            // reported are the pre-reenlist stats.
            cData.hp_add = hp_add;
            cData.att_add = att_add;

            // Level, reenlist count and exp are reset together before the character is saved.
            cData.level = 1;
            cData.reenlist = reenlist;
            cData.exp = 0;

            GameData.SetCharacterData(kind, cData);

            // The stage goes into the global GameData.stageLevel, not into cData.
            GameData.stageLevel = stage;

            // paramInt1 carries hp and paramInt2 carries attack.
            TossData tossData = new TossData();
            tossData.paramInt1 = hp;
            tossData.paramInt2 = attack;

            reObject.SendMessage("OnReenlistComplete", tossData, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            reObject.SendMessage("OnReenlistError");
        }
    }

    private void ResponesGameContinue(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            // Only the gem total is updated. The failure message requires a receiver.
            jData = jData["reponse"];
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

            GameData.ruby = gem;

            reObject.SendMessage("GameContinue", SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            reObject.SendMessage("GameContinueError");
        }
    }

    /// <summary>
    /// Codes 0 and 10 both credit the mission reward. They differ only in which completion message
    /// reObject receives.
    /// </summary>
    private void ResponesRewardMission(LitJson.JsonData jData, GameObject reObject)
    {
        int success = (int)jData["success"];

        if (success == 0 || success == 10)
        {
            jData = jData["reponse"];

            int id = int.Parse(GameData.Instance.AES_decrypt((string)jData["orgmissionid"]));
            long coin = long.Parse(GameData.Instance.AES_decrypt((string)jData["coin"]));
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["gem"]));

            GameData.ruby = gem;
            GameData.Coin = coin;

            // Code 10 sends RewordCompleteToPresent and code 0 sends RewordComplete, each with the
            // org mission ID.
            if (success == 10)
            {
                reObject.SendMessage("RewordCompleteToPresent", id, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                reObject.SendMessage("RewordComplete", id, SendMessageOptions.DontRequireReceiver);
            }
        }
        else
        {
            reObject.SendMessage("RewordError");
        }

    }

    /// <summary>
    /// Syncs the tutorial step with the server. On success it also shows any gem reward and stores
    /// the new gem total.
    /// </summary>
    private void ResponesFinishTutorial(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success != 0)
        {
            Debug.Log(string.Format("www Error : {0}", success));

            // Code 3 still carries the server's step, which replaces the local value.
            if (success == 3)
            {
                // The step is read from the top level of the reply, not from a "reponse" payload.
                int tutorialStep = int.Parse(GameData.Instance.AES_decrypt((string)jData["tutotial_step"]));

                GameData.tutorialStep = tutorialStep;
            }
        }
        else
        {
            int tutorialStep = int.Parse(GameData.Instance.AES_decrypt((string)jData["tutotial_step"]));
            int gem = int.Parse(GameData.Instance.AES_decrypt((string)jData["ruby"]));

            GameData.tutorialStep = tutorialStep;

            // The reward is the difference before the total is replaced. For example, 20 held and
            // 50 returned shows 30. If the server value is not greater, nothing is shown.
            if (gem > GameData.ruby)
            {
                int rewardGem = gem - GameData.ruby;
                if (GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
                {
                    LobbyGUIManager.Instance.ShowTutorialReward(rewardGem);
                }
                else
                {
                    GUIManager.Instance.ShowTutorialReward(rewardGem);
                }
            }

            // This assignment must come after the comparison above, or the reward would always
            // compute as zero.
            GameData.ruby = gem;

            // The gem display is refreshed only in the lobby.
            if (GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
            {
                LobbyGUIManager.SetRuby();
            }
        }
    }

    /// <summary>
    /// The reply is parsed in WaitForRequest but not read. Malformed text still reaches the error
    /// path, which has no case for this type.
    /// </summary>
    private void ResponeGameDataUpdate(LitJson.JsonData jData)
    {
    }

    /// <summary>
    /// Only the character's skill points change. Level and exp stay as they were sent.
    /// </summary>
    private void ResponeCharacterLevelUp(LitJson.JsonData jData)
    {
        int success = (int)jData["success"];

        if (success == 0)
        {
            jData = jData["reponse"];

            int kind = int.Parse(GameData.Instance.AES_decrypt((string)jData["kind"]));
            int sp = int.Parse(GameData.Instance.AES_decrypt((string)jData["sp"]));

            CharacterData cData = GameData.GetCharacterData(kind);
            cData.skillPoint = sp;

            GameData.SetCharacterData(kind, cData);
        }
    }

    /// <summary>
    /// The reply is accepted without being read, so mission progress depends only on local state.
    /// </summary>
    private void ResponeUpdateMission(LitJson.JsonData jData)
    {
    }

    /// <summary>
    /// Both clear-stage and game-over replies end here without being read.
    /// </summary>
    private void ResponeClearStage(LitJson.JsonData jData)
    {
    }
    #endregion

}
