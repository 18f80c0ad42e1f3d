/*
 * Fills one ranking row with the rank, name, score, background style and profile photo. Show picks
 * the "b" sprite set when user_id matches the local GameData.userID and the "a" set otherwise. The
 * photo comes from a texture cached on AndroidBridge or is downloaded from the Facebook picture
 * for the ID, with a default photo shown while loading and on failure. Hide deactivates the row
 * and stops downloads.
 */
using UnityEngine;
using System.Collections;

public class CloseRanker : MonoBehaviour
{
    [SerializeField]
    private UILabel m_RankLabel = null;
    [SerializeField]
    private UITexture m_PhotoTexture = null;
    [SerializeField]
    private UILabel m_nameLabel = null;
    [SerializeField]
    private UILabel m_scoreLabel = null;
    [SerializeField]
    private UISprite m_centerBackSprite = null;
    [SerializeField]
    private UISprite m_leftBackSprite = null;
    [SerializeField]
    private UISprite m_rightBackSprite = null;

    [SerializeField]
    private Texture2D m_defultPhoto = null;

    public void Hide()
    {
        gameObject.SetActive(false);
        // Stops pending photo downloads, so a late reply cannot overwrite a row that is later
        // shown for another player.
        StopAllCoroutines();
    }

    public void Show(string user_id, string facebook_id, int rank, int score, string strName)
    {
        gameObject.SetActive(true);

        // The "#,##0" format groups thousands, so 12345 becomes "12,345" in a culture that uses
        // commas.
        m_RankLabel.text = rank.ToString("#,##0");
        // The default photo is set first, so an earlier player's photo is never visible while the
        // new one loads.
        m_PhotoTexture.mainTexture = m_defultPhoto;

        // user_id must not be null, because CompareTo is called on it; a result of 0 means the
        // strings are equal.
        if (user_id.CompareTo(GameData.userID.ToString()) == 0)
        {
            // The player's own row shows the TextManager entry with id 99 instead of a name.
            m_nameLabel.text = TextManager.Instance.Find(t=>t.id == 99).text;

            m_scoreLabel.text = score.ToString("#,##0");

            m_centerBackSprite.spriteName = "ranking_list_b_center";
            m_leftBackSprite.spriteName = "ranking_list_b_left";
            m_rightBackSprite.spriteName = "ranking_list_b_right";

            // This download sets only the row texture and does not fill
            // AndroidBridge.PhotoTexture, so each Show repeats it until the cache is filled
            // elsewhere.
            if (AndroidBridge.Instance.PhotoTexture == null)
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
            // The name is chosen in this order: Facebook friend name, then strName, then empty.
            AndroidBridge.FacebookFriendInfo friend = AndroidBridge.Instance.GetFacebookFriendInfo(facebook_id);

            if (friend != null)
            {
                m_nameLabel.text = friend.name;
            }
            else if (strName != null)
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

            // The download runs when the friend is unknown or has no texture; its result is not
            // stored on the friend.
            if (friend == null || friend.texture == null)
            {
                string url = "http://graph.facebook.com/v2.5/" + facebook_id + "/picture";
                StartCoroutine(PhotoDown(url));
            }
            else
            {
                m_PhotoTexture.mainTexture = friend.texture;
            }
        }
    }

    private IEnumerator PhotoDown(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            Renderer renderer = GetComponent<Renderer>();
            m_PhotoTexture.mainTexture = www.texture;
        }
        else
        {
            m_PhotoTexture.mainTexture = m_defultPhoto;
        }
        // Releases the request once its texture has been read or the default has been restored.
        www.Dispose();
    }

    /// <summary>
    /// Unlike the URL overload, this one stores the downloaded texture on friend.texture, so later
    /// Show calls can reuse it.
    /// </summary>
    private IEnumerator PhotoDown(AndroidBridge.FacebookFriendInfo friend)
    {
        WWW www = new WWW(friend.potoUrl);

        yield return www;

        if (www.error == null)
        {
            Renderer renderer = GetComponent<Renderer>();
            m_PhotoTexture.mainTexture = www.texture;
            friend.texture = www.texture;
        }
        else
        {
            m_PhotoTexture.mainTexture = m_defultPhoto;
        }
        www.Dispose();
    }
}
