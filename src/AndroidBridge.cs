/*
 * Wraps a Java plugin object in one MonoBehaviour that lasts across scenes. Public methods call
 * the plugin and pass this object's name. The plugin answers later by messaging that name, which
 * reaches the private On... handlers. Login, logout and friend requests first store the GameObject
 * to notify. The handlers parse the JSON reply with LitJson, update the cached login, Facebook and
 * friend state, then message that stored object. The push-notification methods, by contrast, read
 * and write the plugin directly.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;

// The bridge to the Android plugin (com.weltevex.toybeeplugin.MeldedorActivity): platform sign-in (Zepe) or guest,
// Facebook, web views and push settings. Lives across scenes; the plugin answers through UnitySendMessage.
public class AndroidBridge : MonoBehaviour
{
	public class FacebookFriendInfo
	{
		public string id;
		public string name;
		public string potoUrl;
		public Texture2D texture { get; set; }
	}

	/// <summary>
	/// Only the first copy stays; later copies destroy themselves in Awake, so the name the plugin
	/// messages keeps pointing at a live object.
	/// </summary>
	static AndroidBridge instance;
	AndroidJavaObject m_plugin;
	GameObject m_loginObject;
	GameObject m_logoutObject;
	GameObject m_friendObject;
	Dictionary<string, FacebookFriendInfo> m_friends = new Dictionary<string, FacebookFriendInfo>();
	/// <summary>
	/// Starts as guest and goes back to guest on logout; only a successful login reply can set it
	/// to false.
	/// </summary>
	bool m_isGuest = true;

	public static AndroidBridge Instance
	{
		get { return instance; }
	}

	public bool IsLogin { get; set; }
	public bool IsGuest { get { return m_isGuest; } }
	public string ZepeUID { get; private set; }
	public string BranodorUID { get { return ZepeUID; } }
	public string FacebookID { get; private set; }
	public string photo { get; private set; }
	public Texture2D PhotoTexture { get; set; }

	void Awake()
	{
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
		ZepeUID = "";
		FacebookID = "";
		photo = "";
		// The plugin's static instance is read once here and kept for every later call; the class
		// handle is released straight away.
		AndroidJavaClass cls = new AndroidJavaClass("com.weltevex.toybeeplugin.MeldedorActivity");
		m_plugin = cls.GetStatic<AndroidJavaObject>("instance");
		cls.Dispose();
	}

	public void Login(GameObject reObject, bool fromTitle)
	{
		m_loginObject = reObject;
		// The plugin replies to the object of this name, so renaming this GameObject would stop
		// every reply from arriving.
		m_plugin.Call("Login", gameObject.name, fromTitle);
	}

	void OnLoginResult(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		// Any result other than 0 leaves IsLogin false and keeps the earlier guest flag and uid.
		// For example, result 2 clears IsLogin, then sends ShowVailidLogin followed by
		// OnZepeLogInComplete.
		IsLogin = (int)data["result"] == 0;
		if (IsLogin) {
			m_isGuest = (int)data["guest"] == 1;
			ZepeUID = (string)data["uid"];
		}
		if (m_loginObject != null) {
			if ((int)data["result"] == 2) m_loginObject.SendMessage("ShowVailidLogin", SendMessageOptions.DontRequireReceiver); // the platform refused the account
			m_loginObject.SendMessage("OnZepeLogInComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void LogOut(GameObject reObject)
	{
		m_logoutObject = reObject;
		m_plugin.Call("LogOut", gameObject.name);
	}

	void OnLogOutResult(string message)
	{
		IsLogin = false;
		m_isGuest = true;
		ZepeUID = "";
		FacebookID = "";
		photo = "";
		PhotoTexture = null;
		m_friends.Clear();
		if (m_logoutObject != null) {
			m_logoutObject.SendMessage("OnLogOutComplete", SendMessageOptions.DontRequireReceiver);
		}
	}

	public void getFacebookID(GameObject reObject)
	{
		m_plugin.Call("GetFacebookID", gameObject.name);
	}

	void OnFacebookID(string json)
	{
		JsonData data = JsonMapper.ToObject(json);
		FacebookID = (string)data["id"];
		photo = (string)data["photo"];
	}

	public bool HasFacebookID()
	{
		return !string.IsNullOrEmpty(FacebookID);
	}

	public bool HasFriends()
	{
		return m_friends.Count > 0;
	}

	public void GetFacebookFriend(GameObject reObject)
	{
		m_friendObject = reObject;
		m_plugin.Call("GetFacebookFriends", gameObject.name);
	}

	void OnFacebookFriends(string json)
	{
		// The map is rebuilt on each reply. A repeated id keeps its last entry, so Count can be
		// smaller than the JSON array's length.
		m_friends.Clear();
		JsonData list = JsonMapper.ToObject(json);
		for (int i = 0; i < list.Count; i++) {
			FacebookFriendInfo info = new FacebookFriendInfo();
			info.id = (string)list[i]["id"];
			info.name = (string)list[i]["name"];
			info.potoUrl = (string)list[i]["photo"];
			m_friends[info.id] = info;
		}
		if (m_friendObject != null) {
			m_friendObject.SendMessage("CompletedFBFriendList", SendMessageOptions.DontRequireReceiver);
		}
	}

	public Dictionary<string, FacebookFriendInfo> getFacebookFriendInfo()
	{
		// Hands out the live dictionary itself, so the next friends reply or a logout empties it
		// under the caller.
		return m_friends;
	}

	public FacebookFriendInfo GetFacebookFriendInfo(string facebookId)
	{
		FacebookFriendInfo info;
		// An unknown id gives null; a null id makes the dictionary throw ArgumentNullException.
		return m_friends.TryGetValue(facebookId, out info) ? info : null;
	}

	public void showZepe()
	{
		m_plugin.Call("ShowZepe", gameObject.name);
	}

	public void showWeb(string url)
	{
		m_plugin.Call("ShowWeb", gameObject.name, url);
	}

	void OnWebClose(string message)
	{
		if (LobbyGUIManager.Instance != null) {
			LobbyGUIManager.Instance.OnNoticeClose();
		}
	}

	public void showEventWeb(string url, int id)
	{
		m_plugin.Call("ShowEventWeb", gameObject.name, url, id);
	}

	// "id,1" when the player chose not to see the event again today.
	void OnEventWebClose(string message)
	{
		// For example, "12,1" adds event 12 to today's hidden list, while "12,0" or "12" only
		// reopens the event board.
		string[] parts = message.Split(',');
		if (parts.Length > 1 && parts[1] == "1") {
			GameData.EventBoardData data = GameData.GetEventBoardData();
			string today = System.DateTime.Now.ToString("M/d/yyyy");
			// The hidden list covers a single day: the first hide on a new day drops all ids saved
			// on earlier days.
			if (data.m_strDay != today) {
				data.m_strDay = today;
				data.m_ids.Clear();
			}
			data.m_ids.Add(int.Parse(parts[0]));
			GameData.SetEventBoardData(data);
		}
		if (LobbyGUIManager.Instance != null) {
			LobbyGUIManager.Instance.ShowEventWeb();
		}
	}

	public bool isPushNotificationDisabled()
	{
		return m_plugin.Call<bool>("IsPushNotificationDisabled");
	}

	public void setPushNotificationDisabled(bool disabled)
	{
		m_plugin.Call("SetPushNotificationDisabled", disabled);
	}
}
