/*
 * Shows the player's best score and profile photo. It uses AndroidBridge.PhotoTexture when cached.
 * Otherwise it downloads from the Facebook picture for the player's ID, or from
 * AndroidBridge.photo when there is no ID, and caches the result.
 */
using UnityEngine;
using System.Collections;

public class FacebookConnectPanel : MonoBehaviour
{
    [SerializeField]
    private UITexture m_MyPhoto = null;
    [SerializeField]
    private UILabel m_MyScore = null;

    [SerializeField]
    private Texture2D m_defultPhoto = null;

    public void Hide()
    {
        gameObject.SetActive(false);
        StopCoroutine("PhotoDown");
    }

    public void Show()
    {
        gameObject.SetActive(true);

        m_MyScore.text = GameData.bestScore.ToString("#,##0");

        // The default photo stays when the download fails.
        m_MyPhoto.mainTexture = m_defultPhoto;

        if (AndroidBridge.Instance.PhotoTexture == null)
        {
            if (AndroidBridge.Instance.HasFacebookID())
            {
                string url = "http://graph.facebook.com/v2.5/" + AndroidBridge.Instance.FacebookID + "/picture";
                StartCoroutine(PhotoDown(url));
            }
            else
            {
                // Without a Facebook ID, AndroidBridge.photo is used directly as the download URL.
                StartCoroutine(PhotoDown(AndroidBridge.Instance.photo));
            }
        }
        else
        {
            m_MyPhoto.mainTexture = AndroidBridge.Instance.PhotoTexture;
        }
    }

    private IEnumerator PhotoDown(string url)
    {
        WWW www = new WWW(url);

        yield return www;

        if (www.error == null)
        {
            Renderer renderer = GetComponent<Renderer>();
            m_MyPhoto.mainTexture = www.texture;
            // Caching here lets later Show calls, and the player's own ranking row, skip the
            // download.
            AndroidBridge.Instance.PhotoTexture = www.texture;
        }
        www.Dispose();
    }
}
