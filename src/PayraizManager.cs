/*
 * Connects an Android billing plugin to the game's ruby purchases. PayGoogle or PayCoupon stores
 * the pending request and calls into the plugin, which answers through onPurchaseResult; that
 * method picks a handler from the remembered pay kind. A Google result that carries price data is
 * checked with a hashed receipt request before rubies are added, and one without price data adds
 * them at once. On success GameData.ruby is raised, the lobby display is refreshed and
 * GameWebManager is told of the purchase; failures send OnPurchaseError to the object that started
 * the request. Only one request is tracked at a time, because each new call overwrites m_reObject,
 * m_ItemCode and m_payKind.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Xml.Schema;
using System;
using System.Security.Cryptography; 
using System.Text; 
using LitJson;

public class PayraizManager : MonoBehaviour 
{
	/// <summary>
	/// Set only by PayGoogle or PayCoupon, and read by onPurchaseResult to choose the result
	/// handler.
	/// </summary>
	enum PayKind {
		Google, Coupon
	}

	private string GoogleBase64Key = "YOUR_GOOGLE_PLAY_PUBLIC_KEY"; 
	
	static PayraizManager instance;
	AndroidJavaObject AndroidPlugin;
	string strLabelPayment = "";
	static string AppCode = "YOUR_APP_CODE";
	/// <summary>
	/// Item codes passed to the plugin. GetItemRuby and GetSKU map each one to its ruby amount and
	/// store SKU by exact string match.
	/// </summary>
	public static string Item_100_Ruby = "90E767F9024BD63D65C4F7084481B34503";
	public static string Item_300_Ruby = "9025E0BAF921F8B0F80F7CDA3D35CDC592";
	public static string Item_525_Ruby = "9083A1EDECC0B4B83092371B378A41EA85";
	public static string Item_1100_Ruby = "90FD1DDBD38D522BD0A0BF9E072ED60F00";
	public static string Item_3600_Ruby = "90F6DB20E3624B50706FBE10E9FBADFB58";
	public static string Item_6500_Ruby = "9012479BF08A79569BAA0C06CBA51F11E3";
	static int Item_100 = 100;
	static int Item_300 = 300;
	static int Item_525 = 525;
	static int Item_1100 = 1100;
	static int Item_3600 = 3600;
	static int Item_6500 = 6500;
	static string SKU_100_Ruby = "ruby01";
	static string SKU_300_Ruby = "ruby02";
	static string SKU_525_Ruby = "ruby03";
	static string SKU_1100_Ruby = "ruby04";
	static string SKU_3600_Ruby = "ruby05";
	static string SKU_6500_Ruby = "ruby06";
	static string CPSEQ = "YOUR_CP_SEQ";
	static string CPKEY = "YOUR_CP_KEY";
	/// <summary>
	/// State of the pending purchase, kept between the request and the plugin's later callback.
	/// </summary>
	string m_ItemCode;
	string m_googleOrderId;
	GameObject m_reObject;
	PayKind m_payKind;

	public static PayraizManager Instance
	{
		get	{
			return instance;
		}
	}
	
	/// <summary>
	/// The first instance survives scene loads, and any later copy destroys its own GameObject so
	/// only one receives plugin callbacks.
	/// </summary>
	void  Awake( )
	{
		if(instance!=null)
		{
			Destroy(gameObject);
			return;
		}
		
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	void Start()
	{
		// The return value of Initiate is ignored. On failure AndroidPlugin stays null, so
		// PayGoogle and PayCoupon answer with OnPurchaseError.
		AndroidJNI.AttachCurrentThread();
		Initiate();
	}
	
	void Destroy()
	{
		if(AndroidPlugin != null)
		{
			AndroidPlugin.Dispose();
		}
	}

	void Update()
	{
	
	}

	/// <summary>
	/// Returns 0 when the plugin's static "instance" object is obtained and -1 otherwise.
	/// </summary>
	int Initiate()
	{
		AndroidJavaClass cls_PGPlugin = new AndroidJavaClass("com.weltevex.toybeeplugin.MeldedorActivity");
		print(cls_PGPlugin);
		// Android Plugin of Payraiz 초기화
		if(cls_PGPlugin != null)
		{
			AndroidPlugin = cls_PGPlugin.GetStatic<AndroidJavaObject>("instance");
			// Only the class handle is released here; the fetched instance stays in AndroidPlugin
			// for later calls.
			cls_PGPlugin.Dispose();
			
			if(AndroidPlugin == null)
			{
				Debug.Log("PayraizManager - Initiate - fail");
				return -1;
			}

			Debug.Log("PayraizManager - Initiate - success");
			return 0;
		} else
		{	// Android Plugin 초기화 실패
			Debug.Log("PayraizManager - Initiate - fail");
			return -1;	// fail
		}
	}

	// 결제 결과
	public void onPurchaseResult(string strParam)
	{
		// Kept in a field so the handlers' log lines can include the raw plugin result.
		strLabelPayment = "Result of payment request = "+strParam;
		Debug.Log(strLabelPayment);

		if(m_payKind == PayKind.Google) {
			onGooglePurchaseResult(strParam);
		}
		else if(m_payKind == PayKind.Coupon) {
			onCouponPurchaseResult(strParam);
		}
	}	

	public void onCouponPurchaseResult(string strParam) {
		// RESULT_CODE arrives as a string and is parsed, so a non-numeric value throws; 100 is the
		// only success code.
		JsonData data = JsonMapper.ToObject(strParam);
	
		string strOrderResultCode = (string)data["RESULT_CODE"];
		int nResultCode = int.Parse(strOrderResultCode);
		if(nResultCode == 100) {
			Debug.Log("onCouponPurchaseResult success :" +strLabelPayment);
			
			string strOrderNo = (string)data["ORDER_NO"];
			string strAppParam = (string)data["APP_PARAM"];
			string strCoupon_Seq = (string)data["COUPON_SEQ"];
			string strItem_seq_enc	= (string)data["ITEM_SEQ_ENC"];
			string strItemName = (string)data["ITEM_NAME"];
		
			// The amount is always Item_300, which matches the Item_300_Ruby code that PayCoupon
			// sends.
			GameWebManager.Instance.RequestCoupon(Item_300, strOrderNo, m_reObject);
		}
		else {
			Debug.Log("onCouponPurchaseResult error :" +strLabelPayment);
			m_reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	// 결제 결과
	public void onGooglePurchaseResult(string strParam)
	{
		Debug.Log("onGooglePurchaseResult "+strParam);
		JsonData data = JsonMapper.ToObject(strParam);
	
		string strOrderResultCode = (string)data["RESULT_CODE"];
		int nResultCode = int.Parse(strOrderResultCode);
		if(nResultCode == 100) {
			string strOrderNo = (string)data["ORDER_NO"];
			// A non-null GOOGLE_PRICE selects the receipt-verification path; otherwise rubies are
			// added without a server check.
			if( JsonDataContainsKey(data, "GOOGLE_PRICE") && data["GOOGLE_PRICE"] != null ) {
				string strGooglePrice = (string)data["GOOGLE_PRICE"];
				string strGoogleSku = (string)data["GOOGLE_SKU"];
				string strGoogleReceiptData = (string)data["GOOGLE_RECEIPT_DATA"];
				string strGoogleHashData = (string)data["GOOGLE_HASH_DATA"];
				
				// GOOGLE_RECEIPT_DATA holds a nested JSON string, so it is parsed a second time.
				JsonData receiptData = JsonMapper.ToObject(strGoogleReceiptData);
				string strPackageName = (string)receiptData["PACKAGE_NAME"];
				string strProductID = (string)receiptData["PRODUCT_ID"];
				string strToken = (string)receiptData["TOKEN"];
				
				// The hash depends on the exact order of the joined fields, so that order must
				// stay as written.
				string strHashData = SHA256Hash(CPKEY + strPackageName + strProductID + strToken + strGooglePrice + strOrderNo);
				
				string requestUrl = "http://api.ttp.kr/Comm/GoogleReceiptVerification.aspx?";
				requestUrl = requestUrl + "CPKey=" + CPKEY;
				requestUrl = requestUrl + "&OrderNo=" + strOrderNo;
				requestUrl = requestUrl + "&ItemCode=" + m_ItemCode;
				requestUrl = requestUrl + "&PackageName=" + strPackageName;
				requestUrl = requestUrl + "&ProductID=" + strProductID;
				requestUrl = requestUrl + "&Token=" + strToken;
				requestUrl = requestUrl + "&Price=" + strGooglePrice;
				requestUrl = requestUrl + "&HashData=" + strHashData;
			
				// Saved so WaitForRequest can report the order after the coroutine resumes.
				m_googleOrderId = strOrderNo;

				LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
				WWW www = new WWW(requestUrl);
				StartCoroutine(WaitForRequest(www));             
			} else {
				m_googleOrderId = strOrderNo;
			
				// An unknown item code yields 0 rubies.
				int rubyAmount = GetItemRuby(m_ItemCode);
				GameData.ruby  += rubyAmount;
				LobbyGUIManager.SetRuby();

				LobbyGUIManager.Instance.EnableTouchBlockPanel(true);
				GameWebManager.Instance.RequestPurchaseItem(rubyAmount, m_googleOrderId, m_reObject);
			}
		}else {
			Debug.Log(strLabelPayment);
			m_reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
		}
	}

	// 구글 결제 
	public void PayGoogle(string itemCode, GameObject reObject)
	{
		m_reObject = reObject;
		// 제품 구입
		if(this.AndroidPlugin != null)
		{
			m_payKind = PayKind.Google;

			m_ItemCode = itemCode;
		
			// 제품 구입 요청
			this.AndroidPlugin.Call("PayGoogle", new object[]{itemCode,"PayGoogle", CPSEQ, "119", GetSKU(itemCode), GoogleBase64Key});
		}else {
			reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
		}
	}

	// 쿠폰
	public void PayCoupon(GameObject reObject)
	{
		m_reObject = reObject;
		if(this.AndroidPlugin != null)
		{
			m_payKind = PayKind.Coupon;
			this.AndroidPlugin.Call("PayCoupon", new object[]{Item_300_Ruby, "PayCoupon", CPSEQ, "119"});
		}else {
			reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Resumes when the download completes. It then reads the first Code element of the XML reply,
	/// and 100 means the receipt was accepted.
	/// </summary>
	IEnumerator WaitForRequest(WWW www)
	{
		yield return www;
		
		// check for errors
		if (www.error == null)
		{
			XmlDocument xmldoc = new XmlDocument();
			// A null resolver means the reply's external references are not fetched while it is
			// parsed.
			xmldoc.XmlResolver = null;
			
			xmldoc.LoadXml(www.text);
			XmlNodeList xmlCode = xmldoc.GetElementsByTagName("Code");
			
			// Throws if the reply has no Code element or its text is not an integer.
			int code = int.Parse(xmlCode[0].InnerText);
			
			if(code == 100) {
				Debug.Log("WWW Goolgle receipt Ok!: ");
				int amount = GetItemRuby(m_ItemCode);
				GameData.ruby += amount;
				LobbyGUIManager.SetRuby();
				
				GameWebManager.Instance.RequestPurchaseItem(amount, m_googleOrderId, m_reObject);
			}
			else {
				Debug.Log("WWW Goolgle receipt Error: " +code.ToString());
				Debug.Log("WWW Goolgle receipt Error: " +www.text);
				// The key is masked before the request URL is logged.
				Debug.Log("WWW Goolgle receipt Error: " +www.url.Replace(CPKEY, "***"));
				m_reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
			}
		}
		else {
			Debug.Log("WWW Goolgle receipt url Error: " +www.error);
			Debug.Log("WWW Goolgle receipt url Error: " +www.text);
			m_reObject.SendMessage("OnPurchaseError", SendMessageOptions.DontRequireReceiver);
		}    
	}     
	
	/// <summary>
	/// Matches the code against each known item code in turn. For example, Item_525_Ruby returns
	/// 525, and any other string returns 0.
	/// </summary>
	public int GetItemRuby(string itemCode) {
		if(itemCode.CompareTo(Item_100_Ruby) == 0)
			return Item_100;
		else if(itemCode.CompareTo(Item_300_Ruby) == 0)
			return Item_300;
		else if(itemCode.CompareTo(Item_525_Ruby) == 0)
			return Item_525;
		else if(itemCode.CompareTo(Item_1100_Ruby) == 0)
			return Item_1100;
		else if(itemCode.CompareTo(Item_3600_Ruby) == 0)
			return Item_3600;
		else if(itemCode.CompareTo(Item_6500_Ruby) == 0)
			return Item_6500;
		
		return 0;
	}
	
	public string GetSKU(string itemCode) {
		if(itemCode.CompareTo(Item_100_Ruby) == 0)
			return SKU_100_Ruby;
		else if(itemCode.CompareTo(Item_300_Ruby) == 0)
			return SKU_300_Ruby;
		else if(itemCode.CompareTo(Item_525_Ruby) == 0)
			return SKU_525_Ruby;
		else if(itemCode.CompareTo(Item_1100_Ruby) == 0)
			return SKU_1100_Ruby;
		else if(itemCode.CompareTo(Item_3600_Ruby) == 0)
			return SKU_3600_Ruby;
		else if(itemCode.CompareTo(Item_6500_Ruby) == 0)
			return SKU_6500_Ruby;
		
		return string.Empty;
	}
	
	/// <summary>
	/// Hashes the ASCII bytes of the input and writes two lowercase hex digits per byte, giving 64
	/// characters. Non-ASCII characters are encoded as '?' before hashing.
	/// </summary>
	public static string SHA256Hash(string Data) 
	{ 
		SHA256 Sha256 = new SHA256Managed();   
		byte[] Result = Sha256.ComputeHash(Encoding.ASCII.GetBytes(Data));  
		StringBuilder Code = new StringBuilder(); 
		foreach(byte b in Result) 
		{
			Code.AppendFormat("{0:x2}",b); 
		}
		
		
		return Code.ToString();
	} 
	
	/// <summary>
	/// Returns false for null or non-object data. Otherwise it looks the key up through JsonData's
	/// IDictionary view, which reports whether the key is present even when its value is null.
	/// </summary>
	public static bool JsonDataContainsKey(JsonData data, string key)  {
		bool res = false;
		if (data == null)
			return res;
		if (!data.IsObject)
			return res;
		System.Collections.IDictionary dictionary = data as System.Collections.IDictionary;
		if (dictionary == null)
			return res;
		if (dictionary.Contains(key))
			res = true;
		return res;
	}
}
