using UnityEngine;
using System.Collections;

// The HUD of a run: the in-game counterpart of LobbyGUIManager.
public class GUIManager : MonoBehaviour
{
	static GUIManager instance;

	public static GUIManager Instance
	{
		get { return instance; }
	}

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) {
			instance = null;
		}
	}

	public void ShowNetworkMessage()
	{
		throw new System.NotImplementedException("issue 7");
	}

	public void ShowBlockUser()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public void ShowLoginInvailid()
	{
		throw new System.NotImplementedException("issue 9");
	}

	public void ShowTutorialReward(int ruby)
	{
		throw new System.NotImplementedException("issue 6");
	}
}
