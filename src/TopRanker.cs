/*
 * Displays one top-three ranking row. Show fills in the rank icon, name, formatted score,
 * background style and photo, and Hide deactivates the row and cancels pending photo downloads.
 * The player's own row, found by matching user_id to GameData.userID, uses the "b" background
 * sprites and the player's cached or downloaded photo. Other rows use the friend's cached name and
 * picture when AndroidBridge has them.
 */
using UnityEngine;
using System.Collections;

public class TopRanker : MonoBehaviour {
	[SerializeField] UISprite m_RankIconSprite;
	[SerializeField] UITexture m_PhotoTexture;
	[SerializeField] UILabel m_nameLabel;
	[SerializeField] UILabel m_scoreLabel;
	[SerializeField] UISprite m_centerBackSprite;
	[SerializeField] UISprite m_leftBackSprite;
	[SerializeField] UISprite m_rightBackSprite;
	[SerializeField] Texture2D m_defultPhoto;
	
	public void Hide()
	{
		gameObject.SetActive(false);
		// Stopping coroutines keeps a download started for an earlier entry from replacing the
		// picture after the row is shown again.
		StopAllCoroutines();
	}

	public void Show(string user_id, string facebook_id , int rank, int score, string strName)
	{
		gameObject.SetActive(true);
		m_PhotoTexture.mainTexture = m_defultPhoto;
		
		// Ranks 1 and 2 get their own icons; any other value, including 0 or anything above 3,
		// gets the third-place icon.
		if(rank == 1)
		{
			m_RankIconSprite.spriteName = "ranking_top_1";
		}
		else if(rank == 2)
		{
			m_RankIconSprite.spriteName = "ranking_top_2";
		}
		else
		{
			m_RankIconSprite.spriteName = "ranking_top_3";
		}

		if(user_id.CompareTo(GameData.userID.ToString()) == 0)
		{
			m_nameLabel.text = TextManager.Instance.Find(t => t.id == 99).text;
			// The "#,##0" format adds thousands separators, so 1234567 shows as 1,234,567 and 0
			// still shows as 0.
			m_scoreLabel.text = score.ToString("#,##0");
			m_centerBackSprite.spriteName = "ranking_list_b_center";
			m_leftBackSprite.spriteName = "ranking_list_b_left";
			m_rightBackSprite.spriteName = "ranking_list_b_right";

			if(AndroidBridge.Instance.PhotoTexture == null)
			{
				string url = "http://graph.facebook.com/v2.5/" + AndroidBridge.Instance.FacebookID + "/picture";
				StartCoroutine(PhotoDown(url));
			}
			else
			{
				m_PhotoTexture.mainTexture = AndroidBridge.Instance.PhotoTexture;
			}		
		}
		else
		{
			AndroidBridge.FacebookFriendInfo friendInfo = AndroidBridge.Instance.GetFacebookFriendInfo(facebook_id);
			// Names are chosen in this order: the friend entry from AndroidBridge, then the name
			// sent with the ranking, then an empty label.
			if(friendInfo != null)
			{
				m_nameLabel.text = friendInfo.name;
			}
			else if(strName != null)
			{
				m_nameLabel.text = strName;
			}
			else
			{
				m_nameLabel.text = string.Empty;
			}
			m_scoreLabel.text = score.ToString("#,##0");
			m_centerBackSprite.spriteName = "ranking_list_a_center";
			m_leftBackSprite.spriteName = "ranking_list_a_left";
			m_rightBackSprite.spriteName = "ranking_list_a_right";

			if(friendInfo == null || friendInfo.texture == null)
			{
				string url = "http://graph.facebook.com/v2.5/" + facebook_id + "/picture";
				StartCoroutine(PhotoDown(url));
			}
			else
			{
				m_PhotoTexture.mainTexture = friendInfo.texture;
			}
		}

	}
	IEnumerator PhotoDown(string url)
	{
		WWW www = new WWW(url);
		
		yield return www;
		
		// A failed request puts the default picture back; in both cases the WWW object is disposed
		// afterwards.
		if(www.error == null)
		{       
			Renderer renderer = GetComponent<Renderer>();
			m_PhotoTexture.mainTexture = www.texture;
		}
		else
		{
			m_PhotoTexture.mainTexture = m_defultPhoto;
		}
		www.Dispose();
	}
	IEnumerator PhotoDown(AndroidBridge.FacebookFriendInfo friend)
	{
		WWW www = new WWW(friend.potoUrl);
		
		yield return www;
		
		if(www.error == null)
		{       
			Renderer renderer = GetComponent<Renderer>();
			m_PhotoTexture.mainTexture = www.texture;
			// This overload also stores the downloaded texture on the friend entry, which is the
			// field Show checks before deciding whether to download.
			friend.texture = www.texture;
		}
		else
		{
			m_PhotoTexture.mainTexture = m_defultPhoto;
		}
		www.Dispose();
	}
}
