// Stand-in for the game's Android plugin (com.weltevex.toybeeplugin.MeldedorActivity): the sign-in (Zepe account or
// guest, Facebook id and friends), the web views, push settings and the Payraiz billing. It answers the game through
// UnitySendMessage as the plugin would. Sign-in gives a guest, or the account that the SIGNIN_ACCOUNT setting names
// (with Facebook and three friends when SIGNIN_FACEBOOK=1), or is refused when SIGNIN_REFUSED=1; billing always
// answers unpaid, unless a test's own call sets it paid. Nothing leaves the machine: a web view prints the address it would open.
using System;
using System.Collections.Generic;
using UnityEngine;

[JavaClass("com.weltevex.toybeeplugin.MeldedorActivity")]
public class MeldedorActivity
{
	public static readonly MeldedorActivity instance = new MeldedorActivity();

	/// <summary>The account the player signs in with (null: none, so a title sign-in is a guest).</summary>
	public static string Account = Environment.GetEnvironmentVariable("SIGNIN_ACCOUNT");
	public static bool WithFacebook = Environment.GetEnvironmentVariable("SIGNIN_FACEBOOK") == "1";
	public static bool Refused = Environment.GetEnvironmentVariable("SIGNIN_REFUSED") == "1";
	/// <summary>Only a test's own call sets this; no setting or start does.</summary>
	public static bool PaidForTest;
	/// <summary>The player ticks "don't show today" on each event board (only a test's own call sets this).</summary>
	public static bool EventNotToday;
	/// <summary>Pages the web views opened, newest last.</summary>
	public static readonly List<string> Opened = new List<string>();
	const string Session = "android.signin.session";

	public void Login(string objectName, bool fromTitle)
	{
		if (Refused) { Debug.Log("Sign-in stand-in: refused"); AndroidJavaObject.UnitySendMessage(objectName, "OnLoginResult", "{\"result\":2}"); return; }
		string account = PlayerPrefs.GetString(Session, "");
		if (account == "" && !fromTitle) account = Account ?? "test-account";
		if (account == "" && fromTitle && Account != null) account = Account;
		if (account != "") PlayerPrefs.SetString(Session, account);
		Debug.Log("Sign-in stand-in: " + (account == "" ? "guest" : "account " + account));
		AndroidJavaObject.UnitySendMessage(objectName, "OnLoginResult", account == "" ? "{\"result\":0,\"guest\":1,\"uid\":\"\"}"
			: "{\"result\":0,\"guest\":0,\"uid\":\"" + account + "\"}");
	}

	public void LogOut(string objectName)
	{
		PlayerPrefs.DeleteKey(Session);
		AndroidJavaObject.UnitySendMessage(objectName, "OnLogOutResult", "");
	}

	string FacebookId { get { string a = PlayerPrefs.GetString(Session, ""); return a != "" && WithFacebook ? "fb-" + a : ""; } }

	public void GetFacebookID(string objectName)
	{
		string id = FacebookId;
		AndroidJavaObject.UnitySendMessage(objectName, "OnFacebookID", "{\"id\":\"" + id + "\",\"photo\":\"" + (id == "" ? "" : Photo(id)) + "\"}");
	}

	public void GetFacebookFriends(string objectName)
	{
		GetFacebookID(objectName);
		List<string> friends = new List<string>();
		if (FacebookId != "")
			for (int i = 1; i <= 3; i++) friends.Add("{\"id\":\"fb-friend-" + i + "\",\"name\":\"Friend " + i + "\",\"photo\":\"" + Photo("fb-friend-" + i) + "\"}");
		AndroidJavaObject.UnitySendMessage(objectName, "OnFacebookFriends", "[" + string.Join(",", friends) + "]");
	}
	static string Photo(string id) { return "http://graph.facebook.com/v2.5/" + id + "/picture"; }

	public void ShowWeb(string objectName, string url)
	{
		Debug.Log("Web view stand-in opens " + url);
		Opened.Add(url);
		AndroidJavaObject.UnitySendMessage(objectName, "OnWebClose", "");
	}

	public void ShowEventWeb(string objectName, string url, int id)
	{
		Debug.Log("Web view stand-in opens " + url);
		Opened.Add(url);
		AndroidJavaObject.UnitySendMessage(objectName, "OnEventWebClose", id + (EventNotToday ? ",1" : ",0"));
	}

	public void ShowZepe(string objectName)
	{
		Debug.Log("Zepe platform page stand-in opens");
		Opened.Add("zepe");
	}

	public bool IsPushNotificationDisabled() { return PlayerPrefs.GetInt("android.push.disabled", 0) == 1; }
	public void SetPushNotificationDisabled(bool disabled) { PlayerPrefs.SetInt("android.push.disabled", disabled ? 1 : 0); }

	// Payraiz billing: unpaid, as no payment can be made here.
	public void PayGoogle(string itemCode, string kind, string cpSeq, string pg, string sku, string key) { Pay(itemCode, sku); }
	public void PayCoupon(string itemCode, string kind, string cpSeq, string pg) { Pay(itemCode, null); }
	void Pay(string itemCode, string sku)
	{
		string order = "ORDER-" + Guid.NewGuid().ToString("N").Substring(0, 12);
		string json = !PaidForTest ? "{\"RESULT_CODE\":\"0\",\"ORDER_NO\":\"\"}"
			: sku == null ? "{\"RESULT_CODE\":\"100\",\"ORDER_NO\":\"" + order + "\",\"APP_PARAM\":\"\",\"COUPON_SEQ\":\"1\",\"ITEM_SEQ_ENC\":\"" + itemCode + "\",\"ITEM_NAME\":\"ruby\"}"
			: "{\"RESULT_CODE\":\"100\",\"ORDER_NO\":\"" + order + "\",\"GOOGLE_PRICE\":\"1000\",\"GOOGLE_SKU\":\"" + sku + "\",\"GOOGLE_RECEIPT_DATA\":\"{\\\"PACKAGE_NAME\\\":\\\"com.weltevex.toybee\\\",\\\"PRODUCT_ID\\\":\\\"" + sku + "\\\",\\\"TOKEN\\\":\\\"" + order + "\\\"}\",\"GOOGLE_HASH_DATA\":\"\"}";
		Debug.Log("Billing stand-in: " + (PaidForTest ? "paid (test)" : "unpaid"));
		AndroidJavaObject.UnitySendMessage("PayraizManager", "onPurchaseResult", json);
	}
}
