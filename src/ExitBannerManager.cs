using UnityEngine;

// Keeps the exit dialog's banners across openings, so that they are fetched once.
public class ExitBannerManager : MonoBehaviour
{
	static ExitBannerManager instance;

	public static ExitBannerManager Instance
	{
		get { return instance; }
	}

	public Texture2D BigBannerImage { get; set; }
	public Texture2D SmallBannerImage { get; set; }
	public string LinkUrl { get; set; }

	void Awake()
	{
		if (instance != null) {
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}
}
