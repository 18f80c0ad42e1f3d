/*
 * Shows a confirmation popup for a rewarded video and picks the provider when it opens: Unity Ads
 * if its "rewardedVideoZone" placement is ready, else Tapjoy if playable, else it closes at once.
 * The choice is kept in m_AdSupport for OnButtonOk, so ShowAdPopup must run first. A finished
 * Unity Ads view grants rubies locally and reports them to the server. A completed Tapjoy video
 * requests a balance instead. Both paths close through the lobby manager and refresh the lobby
 * video buttons while in the lobby stage.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class ConfirmAdPopup : MonoBehaviour
{
    [SerializeField]
    private UILabel m_TapjoyNoticeLabel;

    /// <summary>
    /// Set by ShowAdPopup; 0 selects request code 11 and the LobbyAd balance, any other value code
    /// 14 and ShopAd.
    /// </summary>
    private int m_Type;
    private int m_AdSupport;//0 unity 1 tapjoy
    /// <summary>
    /// Rubies granted for each finished Unity Ads view, also sent with the server request.
    /// </summary>
    private int m_RewardRuby = 2;

    /// <summary>
    /// Subscribing here and removing in OnDisable means Tapjoy video events reach this popup only
    /// while it is enabled.
    /// </summary>
    void OnEnable()
    {        
        TapjoyUnity.Tapjoy.OnVideoStart += HandleVideoStart;
        TapjoyUnity.Tapjoy.OnVideoError += HandleVideoError;
        TapjoyUnity.Tapjoy.OnVideoComplete += HandleVideoComplete;
    }

    void OnDisable()
    {        
        TapjoyUnity.Tapjoy.OnVideoStart -= HandleVideoStart;
        TapjoyUnity.Tapjoy.OnVideoError -= HandleVideoError;
        TapjoyUnity.Tapjoy.OnVideoComplete -= HandleVideoComplete;
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            OnButtonCancel();            
        }
    }

    public void ShowAdPopup(int type)
    {
        gameObject.SetActive(true);

        m_Type = type;

        // The notice label is hidden by default and shown again only on the Tapjoy path.
        m_TapjoyNoticeLabel.gameObject.SetActive(false);

        if (UnityEngine.Advertisements.Advertisement.IsReady("rewardedVideoZone") == true)
        {
            m_AdSupport = 0;
        }
        else if (TapjoyManager.Instance.isPlayable())
        {
            m_AdSupport = 1;
            m_TapjoyNoticeLabel.gameObject.SetActive(true);
        }
        else
        {
            // With neither provider ready, the popup refreshes the video buttons and hides itself
            // without playing anything.
            LobbyGUIManager.Instance.RefleashVideoButtons();

            LobbyGUIManager.SetPopup(false);
            gameObject.SetActive(false);
        }
    }

    public void OnButtonOk()
    {
        // Reads the provider chosen by the last ShowAdPopup call.
        if(m_AdSupport == 0)
        {
            ShowOptions options = new ShowOptions();
            // The result arrives in HandleUnityAdsShowResult, which grants the reward only for
            // Finished.
            options.resultCallback = HandleUnityAdsShowResult;
            UnityEngine.Advertisements.Advertisement.Show("rewardedVideoZone", options);
        }
        else if(m_AdSupport == 1)
        {
            // The outcome arrives through HandleVideoComplete or HandleVideoError.
            TapjoyManager.Instance.playAd();
        }
        else
        {
            LobbyGUIManager.Instance.RefleashVideoButtons();

            LobbyGUIManager.SetPopup(false);
            gameObject.SetActive(false);
        }
    }

    public void OnButtonCancel()
    {
        LobbyGUIManager.Instance.HiedAdPopup();
    }

   
    private void HandleUnityAdsShowResult(ShowResult result)
    {
        switch (result)
        {
            case ShowResult.Finished:
                Debug.Log("The ad was successfully shown.");

                Reward();

                break;
            case ShowResult.Skipped:
                Debug.Log("The ad was skipped before reaching the end.");
                break;
            case ShowResult.Failed:
                Debug.LogError("The ad failed to be shown.");
                break;
        }

        // Runs for every result, so skipped or failed views also close the popup.
        OnButtonCancel();
        
        if(GameManager.Instance != null && GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
        {
            LobbyGUIManager.Instance.RefleashVideoButtons();
        }
    }
   
    private void Reward()
    {
        string strFormat = TextManager.Instance.Find(t1 => t1.id == 94).text;

        // Text entry 94 is used as a format with {0} filled by the ruby amount, 2 by default.
        string strMessage = string.Format(strFormat, m_RewardRuby);

        LobbyGUIManager.SetMessageNormalPopup(strMessage);


        // The local ruby total and its label change before the server is told.
        GameData.ruby += m_RewardRuby;
        LobbyGUIManager.SetRuby();

        if (m_Type == 0)
        {
            GameWebManager.Instance.RequestVideoAdsReward(11, m_RewardRuby);
        }
        else
        {
            GameWebManager.Instance.RequestVideoAdsReward(14, m_RewardRuby);
        }
    }

    public void HandleVideoStart()
    {        
        Debug.Log("C#: HandleVideoStarted");
    }

    public void HandleVideoError(string status)
    {
        Debug.Log("C#: HandleVideoError, status: " + status);
        // An error closes the popup without any reward or balance request.
        OnButtonCancel();
    }

    public void HandleVideoComplete()
    {
        Debug.Log("C#: HandleVideoComplete");

        // No local ruby change on this path; only the balance type, chosen by m_Type, differs.
        if(m_Type == 0)
        {
            TapjoyManager.Instance.GetTapjoyBalance(TapjoyPlacement.BalanceType.LobbyAd);
        }
        else
        {
            TapjoyManager.Instance.GetTapjoyBalance(TapjoyPlacement.BalanceType.ShopAd);
        }

        OnButtonCancel();

        if (GameManager.Instance != null && GameManager.Instance.gameStage == GameManager.GameStage.Lobby)
        {
            LobbyGUIManager.Instance.RefleashVideoButtons();
        }
    }
}
