/*
 * Drives a ranking screen with a Friend tab and a Global tab. Show decides whether rankings can be
 * shown at all: without a Facebook ID or friends it shows the connect panel, and if an ID exists
 * it asks AndroidBridge for the friend list, after which CompletedFBFriendList opens the selected
 * tab. ShowFriendRank and ShowGlobalRank record the chosen tab, clear the ranker rows and ask
 * GameWebManager for data. SetFriendRank and SetGlobalRank fill the rows and the countdown only if
 * that tab is still selected.
 */
using UnityEngine;

public class RankingPanel : MonoBehaviour {
	[SerializeField]
	FacebookConnectPanel m_facebookConnectPanel;
	[SerializeField] UISprite m_TapFriendSprite; 
	[SerializeField] UISprite m_TapGlobalSprite; 
	[SerializeField] GameObject m_RankObject;
	[SerializeField] TopRanker[] m_topRankers;
	[SerializeField] CloseRanker[] m_closeRankers;
	[SerializeField] RankLeftTime m_rankLeftTime;

	enum TapSelect
	{
		Friend,
		Global,
	};
	/// <summary>
	/// Holds the tab the player last chose. The Set methods compare against it to drop replies
	/// meant for the other tab, and CompletedFBFriendList uses it to reopen the same tab.
	/// </summary>
	TapSelect m_tapSelect;

	public void Show () 
	{
		// Rankings need both a Facebook ID and a friend list; if either is missing, the list stays
		// hidden and the tab defaults to Friend.
		if(AndroidBridge.Instance.HasFacebookID() == false ||
		   AndroidBridge.Instance.HasFriends() == false)
		{
			m_facebookConnectPanel.Show();
			Debug.Log("ranking_trnsbutton_global_off : 0 ");
			m_RankObject.SetActive(false);
			m_tapSelect = TapSelect.Friend;
			m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_on";
			m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_off";
			// With an ID but no friends, the friend list is requested here; without an ID the
			// player stays on the connect panel.
			if(AndroidBridge.Instance.HasFacebookID() == true)
			{
				OnFacebookConnect();
			}
		}
		else
		{
			m_facebookConnectPanel.Hide();
			ShowFriendRank();
		}
		
		// The countdown stays hidden until a ranking reply reaches SetFriendRank or SetGlobalRank,
		// which reactivate it.
		m_rankLeftTime.gameObject.SetActive(false);
	}

	public void ShowFriendRank()
	{
		m_tapSelect = TapSelect.Friend;
		m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_on";
		m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_off";
		Debug.Log("ranking_trnsbutton_global_off : 1 ");
		m_RankObject.SetActive(true);
		m_RankObject.GetComponent<UIScrollView>().ResetPosition();

		// Every row is hidden before the request so that entries from the other tab or an earlier
		// reply don't stay on screen; rows reappear one by one as the reply fills them.
		for(int i=0;i<m_topRankers.Length;i++)
		{
			m_topRankers[i].Hide();
		}
		for(int i=0;i<m_closeRankers.Length;i++)
		{
			m_closeRankers[i].Hide();
		}
		GameWebManager.Instance.RequestFriendRanking(this.gameObject);
	}

	public void SetFriendRank(LitJson.JsonData jData)
	{
		// A reply that arrives after the player has switched to Global is dropped here, so it
		// can't overwrite the Global list.
		if(m_tapSelect != TapSelect.Friend)
			return;

		// Each entry's id, facebook_id, rank and score arrive as strings passed through
		// AES_decrypt, and rank and score are then parsed as integers. The name is read as-is and
		// is passed on as null when absent.
		LitJson.JsonData topData = jData["top3"];
		for(int i=0; i<topData.Count;i++)
		{
			string id = GameData.Instance.AES_decrypt((string)topData[i]["id"]);
			string facebook_id = GameData.Instance.AES_decrypt((string)topData[i]["facebook_id"]);
			int rank = int.Parse(GameData.Instance.AES_decrypt((string)topData[i]["rank"]));
			int score = int.Parse(GameData.Instance.AES_decrypt((string)topData[i]["score"]));
			string strKakaonName = topData[i]["name"] == null ? null : (string)topData[i]["name"];

			m_topRankers[i].Show(id, facebook_id , rank, score, strKakaonName);
		}
		
		LitJson.JsonData closeData = jData["close3"];
		for(int i=0; i<closeData.Count;i++)
		{
			string id = GameData.Instance.AES_decrypt((string)closeData[i]["id"]);
			string facebook_id = GameData.Instance.AES_decrypt((string)closeData[i]["facebook_id"]);
			int rank = int.Parse(GameData.Instance.AES_decrypt((string)closeData[i]["rank"]));
			int score = int.Parse(GameData.Instance.AES_decrypt((string)closeData[i]["score"]));
			string strKakaonName = closeData[i]["name"] == null ? null : (string)closeData[i]["name"];

			m_closeRankers[i].Show(id, facebook_id , rank, score, strKakaonName);
		}

		// The reply also carries the player's own score, which replaces GameData.bestScore, and
		// the seconds left, which restart the countdown.
		GameData.bestScore = int.Parse(GameData.Instance.AES_decrypt((string)jData["score"]));

		int lefttime = int.Parse(GameData.Instance.AES_decrypt((string)jData["lefttime"]));
		m_rankLeftTime.gameObject.SetActive(true);
		m_rankLeftTime.SetLeftTime(lefttime);
	}

	public void SetGlobalRank(LitJson.JsonData jData)
	{
		// Applies the same stale-reply guard as SetFriendRank, for the Global tab.
		if(m_tapSelect != TapSelect.Global)
			return;

		LitJson.JsonData topData = jData["top3"];
		for(int i=0; i<topData.Count;i++)
		{
			string id = GameData.Instance.AES_decrypt((string)topData[i]["id"]);
			string facebook_id = GameData.Instance.AES_decrypt((string)topData[i]["facebook_id"]);
			int rank = int.Parse(GameData.Instance.AES_decrypt((string)topData[i]["rank"]));
			int score = int.Parse(GameData.Instance.AES_decrypt((string)topData[i]["score"]));
			string strKakaonName = topData[i]["name"] == null ? null : (string)topData[i]["name"];
			
			m_topRankers[i].Show(id, facebook_id , rank, score, strKakaonName);
		}
		
		LitJson.JsonData closeData = jData["close3"];
		for(int i=0; i<closeData.Count;i++)
		{
			string id = GameData.Instance.AES_decrypt((string)closeData[i]["id"]);
			string facebook_id = GameData.Instance.AES_decrypt((string)closeData[i]["facebook_id"]);
			int rank = int.Parse(GameData.Instance.AES_decrypt((string)closeData[i]["rank"]));
			int score = int.Parse(GameData.Instance.AES_decrypt((string)closeData[i]["score"]));
			string strKakaonName = closeData[i]["name"] == null ? null : (string)closeData[i]["name"];

			m_closeRankers[i].Show(id, facebook_id , rank, score, strKakaonName);
		}

		GameData.bestScore = int.Parse(GameData.Instance.AES_decrypt((string)jData["score"]));

		int lefttime = int.Parse(GameData.Instance.AES_decrypt((string)jData["lefttime"]));
		m_rankLeftTime.gameObject.SetActive(true);
		m_rankLeftTime.SetLeftTime(lefttime);
	}

	public void ShowGlobalRank()
	{
		m_tapSelect = TapSelect.Global;
		m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_off";
		m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_on";
		m_RankObject.SetActive(true);
		m_RankObject.GetComponent<UIScrollView>().ResetPosition();
		for(int i=0;i<m_topRankers.Length;i++)
		{
			m_topRankers[i].Hide();
		}
		for(int i=0;i<m_closeRankers.Length;i++)
		{
			m_closeRankers[i].Hide();
		}
		GameWebManager.Instance.RequestGlobalRanking(this.gameObject);
	}
	public void OnFriendRank(){
		Debug.Log("OnFriendRank Start");
		// Without a Facebook ID the Friend tab does nothing. If the tab is already selected, only
		// the tab sprites are reset and no new request is made.
		if(AndroidBridge.Instance.HasFacebookID() == false)
			return;
		if(m_tapSelect == TapSelect.Friend)
		{
			Debug.Log("ranking_trnsbutton_global_off : 2 ");
			m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_on";
			m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_off";
			return;
		}
		m_facebookConnectPanel.Hide();
		ShowFriendRank();
		Debug.Log("OnFriendRank End");
	}

	public void OnGlobalRank(){
		Debug.Log("OnGlobalRank Start");
		// Unlike OnFriendRank, a missing Facebook ID here shows a message popup with text entry
		// 124 instead of returning silently.
		if(AndroidBridge.Instance.HasFacebookID() == false)
		{
			LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1 => t1.id == 124).text, 0, 0, null);
			return;
		}
		if(m_tapSelect == TapSelect.Global)
		{
			m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_off";
			m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_on";
			return;
		}
		m_facebookConnectPanel.Hide();
		ShowGlobalRank();
		Debug.Log("OnGlobalRank End");
	}

	public void OnFacebookConnect()
	{
		AndroidBridge.Instance.GetFacebookFriend(this.gameObject);
	}

	public void CompletedFBFriendList()
	{
		Debug.Log("CompletedFBFriendList");
	
		// If the player still has no Facebook ID once the friend list call completes, the panel is
		// left as it is.
		if(AndroidBridge.Instance.HasFacebookID() == false)
		{
			Debug.Log("Don't have facebook id.");
			return;
		}

		if(m_tapSelect == TapSelect.Friend)
		{
			m_facebookConnectPanel.Hide();
			ShowFriendRank();
		}
		else
		{
			m_facebookConnectPanel.Hide();
			ShowGlobalRank();
		}
	}

	public void Update()
	{
		// Escape returns to the main lobby only when no touch-block panel and no message popup is
		// showing. Otherwise, while the Global tab is selected, the tab sprites are reapplied
		// every frame.
		if(Input.GetKeyDown(KeyCode.Escape) &&
		   LobbyGUIManager.Instance.isEnableTouchBlockPanel() == false &&
		   LobbyGUIManager.isShowMessagePopuup() == false)
		{
			LobbyGUIManager.Instance.OnMainLobby();
		}
		else if(m_tapSelect == TapSelect.Global)
		{
			m_TapFriendSprite.spriteName = "ranking_trnsbutton_friends_off";
			m_TapGlobalSprite.spriteName = "ranking_trnsbutton_global_on";
		}
	}
}
