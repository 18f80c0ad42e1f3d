/*
 * Polls a maintenance endpoint and reports the outcome through a "CompleteMaintenance" message to
 * an optional caller object. CheckMaintenace builds a language-tagged URL and starts
 * WaitForRequest, which parses the reply and stores Title and Contents when the server code is 0.
 * Setting Check to true makes Update repeat the check every 60 unscaled seconds with no caller. In
 * that case a maintenance reply sends the game back to the Title scene. One instance persists
 * across scene loads.
 */
using UnityEngine;
using System.Collections;
using LitJson;

public class MaintenanceManager : MonoBehaviour {
    #region define
    private const string MaintenaceServer = "http://check.maintenance.example";
    #endregion

    #region static
    private static MaintenanceManager instance = null;
    #endregion
    private GameObject m_retObject = null;
    private float m_checkTime = 0.0f;
    bool m_check = false;
    string m_Title = null;
    string m_Contents = null;

    public static MaintenanceManager Instance
    {
        get { return MaintenanceManager.instance; }
    }

    /// <summary>
    /// The first instance survives scene loads. Any later copy destroys its own GameObject and
    /// returns before touching shared state.
    /// </summary>
    void Awake() 
	{
		if( instance == null )
        {
			instance = this;
		}
        else
        {
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(transform.gameObject);
        m_retObject = null;
        m_checkTime = 0;
        m_check = false;
        Network.Connect("www.google.com");
        string ip = Network.player.externalIP;
        Debug.Log("IP Address " + ip);
	}

    public bool Check
    {
        get { return m_check; }
        // Turning Check on restarts the timer. Turning it off keeps the elapsed time, but Update
        // stops advancing it.
        set 
        {
            m_check = value;
            if (m_check) 
            {
                m_checkTime = 0;
            }
            
        }
    }

    public string Title
    {
        get { return m_Title; }
    }

    public string Contents
    {
        get { return m_Contents; }
    }

    public void CheckMaintenace(GameObject retObject = null)
    {
        string ip = Network.player.externalIP;
        Debug.Log("IP Address " + ip);
        // A matching external address skips the request and reports 1 straight away, the same
        // value a non-zero server code gives.
        if (ip.CompareTo("203.0.113.10") == 0)
        {
            if (retObject != null)
            {
                retObject.SendMessage("CompleteMaintenance", 1, SendMessageOptions.DontRequireReceiver);
            }

            return;
        }

        // Resetting the timer delays the next Update poll by a full 60 seconds. Storing retObject
        // replaces any earlier caller, and a call from Update stores null.
        m_checkTime = 0;
        m_retObject = retObject;
        string appcode = "EN";

        // Only Korean maps to KO; every other system language uses EN.
        if (Application.systemLanguage == SystemLanguage.Korean)
        {
            appcode = "KO";
        }

		string url = MaintenaceServer;
		url += "/maintenance/index.php?";
		url += "appcode=7&languagecode=" + appcode;
        
		WWW request = new WWW(url);
        
		StartCoroutine(WaitForRequest(request));
	}
    
    void Start()
    {
    }

    void Update()
    {
        if (Check == false)
        {
            return;
        }

        m_checkTime += Time.unscaledDeltaTime;

        // Unscaled time keeps the poll running when Time.timeScale is 0.
        if(m_checkTime >= 60.0f)
        {
            CheckMaintenace();
        }
    }

	IEnumerator WaitForRequest (WWW www)
	{
        // Yielding the WWW object suspends the coroutine until the download finishes.
        yield return www;
        
		if (www.error == null)
		{
			try
			{
				string text = www.text;
				// The first character of the response is dropped before parsing. Parse errors or
				// missing keys land in the catch and report 3.
				text = text.Remove(0, 1);
				
				JsonData jData = JsonMapper.ToObject(text);
				
				int code = int.Parse((string)jData["code"]);
				if(code == 0)
				{
					jData = jData["result"];
					
					string strTitle = (string)jData["Title"];
					string contents = ((string)jData["Contents"]);
					string start = ((string)jData["BeginDate"]);
					string EndDate = ((string)jData["BeginDate"]);
                    m_Title = strTitle;
                    m_Contents = contents;

                    // A caller receives 0. With no caller and a GameManager present, the login
                    // flag and polling are cleared and the Title scene loads.
                    if (m_retObject != null)
                    {
                        m_retObject.SendMessage("CompleteMaintenance", 0, SendMessageOptions.DontRequireReceiver);
                    }
                    else if(GameManager.Instance != null)
                    {
                        AndroidBridge.Instance.IsLogin = false;
                        Check = false;
                        Application.LoadLevel("Title");
                    }
                    
				}
				else if(m_retObject != null)
                {
                    m_retObject.SendMessage("CompleteMaintenance", 1, SendMessageOptions.DontRequireReceiver);
                }
			}
            catch(System.Exception e)
            {
                Debug.Log(e.ToString());
                if (m_retObject != null)
                {
                    m_retObject.SendMessage("CompleteMaintenance", 3, SendMessageOptions.DontRequireReceiver);
                }

            }
		}
		else
		{
            Debug.Log("Maintenance : Error");
            if (m_retObject != null)
            {
                m_retObject.SendMessage("CompleteMaintenance", 3, SendMessageOptions.DontRequireReceiver);
            }
			
		}

        // Clearing the caller means each reply is delivered at most once.
        m_retObject = null;
	}
}
