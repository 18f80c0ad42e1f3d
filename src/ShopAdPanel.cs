/*
 * Shows whether a rewarded video can be offered in the shop. On enable, every 20 seconds while
 * active, and on RefleshAds, it checks the ad zone and then Tapjoy, and switches the icon and the
 * yes/no video objects to match.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ShopAdPanel : MonoBehaviour {
	[SerializeField] UISprite m_videoIconSprite;
	[SerializeField] GameObject m_NoVideoObject;
	[SerializeField] GameObject m_YesVideoObject;
	[SerializeField] bool m_bTest;
	float m_checkTime;

	void OnEnable()
	{
		m_checkTime = 0f;
		checkAds();
	}

	void OnDisable()
	{
	}

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		m_checkTime += Time.deltaTime;
		// Example: at 60 fps the timer passes 20 after about 1200 frames, then resets to zero.
		if(m_checkTime >= 20.0f)
		{
			m_checkTime = 0f;
			checkAds();
		}
	}

	void checkAds()
	{
		if(Advertisement.IsReady("rewardedVideoZone") == true)
		{
			m_videoIconSprite.spriteName = "shop_view_icon";
			m_NoVideoObject.SetActive(false);
			m_YesVideoObject.SetActive(true);
		}
		else
		{
			if(TapjoyManager.Instance.isPlayable() == true)
			{
				m_videoIconSprite.spriteName = "shop_view_icon";
				m_NoVideoObject.SetActive(false);
				m_YesVideoObject.SetActive(true);
			}
			else
			{
				m_videoIconSprite.spriteName = "shop_view_icon_gray";
				m_NoVideoObject.SetActive(true);
				m_YesVideoObject.SetActive(false);
			}
		}
	}

	public void OnVedioAdButton()
	{
		// The button does anything only when the last check found a video.
		if(m_YesVideoObject.activeInHierarchy == false)
		{
			return;
		}
		LobbyGUIManager.Instance.ShowAdPopup(1);
	}

	public void OnOfferWallButton()
	{
		TapjoyManager.Instance.ShowOfferwall();
	}

	public void RefleshAds()
	{
		m_checkTime = 0f;
		checkAds();
	}
}
