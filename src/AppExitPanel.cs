/*
 * Shows two banner images and a click-through link on an exit panel, starting with whatever
 * ExitBannerManager already holds and then refreshing from the server. On enable it copies the
 * cached textures and link, then posts the system language to the banner endpoint. WaitForRequest
 * parses the JSON reply, and ResponeBannerInfo starts one download per image URL and updates the
 * link. Each finished download replaces the panel texture and writes it back to ExitBannerManager,
 * so the next opening starts from the latest images. Disabling the panel stops every pending
 * request and download.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class AppExitPanel : MonoBehaviour
{
    [SerializeField]
    private UITexture m_BigBannerTexture = null;
    [SerializeField]
    private UITexture m_SmallBannerTexture = null;

    private string m_BannerLinkUrl = null;

	void OnEnable()
	{
        // Cleared first so that, when no ExitBannerManager instance exists, a link from an earlier
        // opening is not kept.
        m_BannerLinkUrl = null;

        if(ExitBannerManager.Instance != null)
        {
            m_BigBannerTexture.mainTexture = ExitBannerManager.Instance.BigBannerImage;
            m_SmallBannerTexture.mainTexture = ExitBannerManager.Instance.SmallBannerImage;
            m_BannerLinkUrl = ExitBannerManager.Instance.LinkUrl;
        }

        // The request runs on every enable, even when cached images were found, so cached values
        // only show until the server answers.
        RequestBannerInfo();
	}

    void OnDisable()
    {
        // Stops the banner request and any image downloads, so a reply that arrives after the
        // panel closes is never applied.
        StopAllCoroutines();
    }

    public void SetBigImageUrl(string imageUrl)
    {
        WWW www = new WWW(imageUrl);
        StartCoroutine(SetBigImage(www));
    }

    public void SetSmallImageUrl(string imageUrl)
    {
        WWW www = new WWW(imageUrl);
        StartCoroutine(SetSmallImage(www));
    }

    public void SetBannerLink(string strBannerLink)
    {
        m_BannerLinkUrl = strBannerLink;
    }

    public void SetBigTexture(Texture2D texture)
    {
        m_BigBannerTexture.mainTexture = texture;
    }

    public void SetSmallTexture(Texture2D texture)
    {
        m_SmallBannerTexture.mainTexture = texture;
    }

    private IEnumerator SetBigImage(WWW www)
    {
        // Waits until the download finishes; on error the current texture and the cached one are
        // both left unchanged.
        yield return www;

        if (www.error == null)
        {
            m_BigBannerTexture.mainTexture = www.texture;
            if (ExitBannerManager.Instance != null) ExitBannerManager.Instance.BigBannerImage = www.texture;
        }
    }

    private IEnumerator SetSmallImage(WWW www)
    {
        yield return www;

        if (www.error == null)
        {
            m_SmallBannerTexture.mainTexture = www.texture;
            if (ExitBannerManager.Instance != null) ExitBannerManager.Instance.SmallBannerImage = www.texture;
        }
    }

    public void RequestBannerInfo()
    {
        // Only Korean maps to "KO"; every other system language falls back to "EN".
        string strLanguage = "EN";

        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            strLanguage = "KO";
        }

        WWWForm form = new WWWForm();

        form.AddField("language", strLanguage);

        byte[] postData = form.data;

        // The path is appended directly to WebAddressBase, so that base must already end with a
        // slash.
        string strURL = string.Format("{0}users/getbanner.json", GameWebManager.WebAddressBase);

        // Passing post data makes WWW send a POST rather than a GET.
        WWW www = new WWW(strURL, postData);

        StartCoroutine(WaitForRequest(www));
    }

    public void ResponeBannerInfo(JsonData jData)
    {
        int success = (int)jData["success"];

        // A success value of 0 means the reply is usable; any other value leaves the panel as it
        // is.
        if (success != 0)
        {
            return;
        }

        // The payload sits under the key "reponse", spelled that way, and the three fields below
        // are read from it.
        jData = jData["reponse"];

        if (jData["big_image"] != null)
        {
            string strBigImageUrl = (string)jData["big_image"];
            SetBigImageUrl(strBigImageUrl);
        }

        if (jData["small_image"] != null)
        {
            string strSmallImageUrl = (string)jData["small_image"];
            SetSmallImageUrl(strSmallImageUrl);
        }

        if (jData["banner_link"] != null)
        {
            string strBannerLink = (string)jData["banner_link"];
            m_BannerLinkUrl = strBannerLink;
            if (ExitBannerManager.Instance != null) ExitBannerManager.Instance.LinkUrl = m_BannerLinkUrl;
        }
        else
        {
            m_BannerLinkUrl = null;
            if (ExitBannerManager.Instance != null) ExitBannerManager.Instance.LinkUrl = null;
        }
    }

    private IEnumerator WaitForRequest(WWW www)
    {
        yield return www;

        
        // Network errors are ignored, which leaves the cached images on screen.
        if (www.error == null)
        {            
            try
            {
                JsonData jData = JsonMapper.ToObject(www.text);
                ResponeBannerInfo(jData);                
            }
            catch(JsonException e)
            { 
                // Only JSON parse failures are caught here and logged.
                Debug.Log(e.ToString());
            }
        }
    }

    public void OnClickBigImage()
    {
        if (null != m_BannerLinkUrl)
        {
            Application.OpenURL(m_BannerLinkUrl);
        }
    }

    public void OnClickSmallImage()
    {
        // The small image ignores the banner link and calls into AndroidBridge instead.
        AndroidBridge.Instance.showZepe();
    }
}
