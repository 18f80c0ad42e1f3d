/*
 * Slides a portrait-and-text dialog panel up from y -120 to y 112, or to 280 when posType is 1,
 * and back down, using LeanTween over 0.3 seconds. m_bShow tracks whether the panel is up.
 * m_nextAble keeps OnNext from acting until the slide-in finishes; after that, OnNext advances
 * whichever tutorial or dialog event is active.
 */
using UnityEngine;

public class NPCDialog : MonoBehaviour
{
	public UISprite m_imageSprite;
	public UILabel m_textLabel;
	public UISprite m_nextSprite;


	private Transform m_myTransform;
	
	private bool m_bShow;
	private bool m_init;
	private bool m_nextAble;

	private void Awake()
	{
		m_bShow = false;
		m_init = true;
		m_nextAble = false;
		m_myTransform = transform;
		HideImmediate();
	}
	
	void Start()
	{
		m_init = true;
		HideImmediate();
	}
	
	void Update()
	{
		if(m_init)
		{
			m_init = false;
			HideImmediate();
		}
	}
	
	//공개 함수
	public void SetTextData(int textID, string imageName, int posType = 0, bool next = false)
	{
		// An id of 0 hides the panel; a negative id is ignored.
		if(textID == 0)
		{
			HideText();
			return ;
		}
		if(textID > 0)
		ShowText(TextManager.Instance.Find(p => p.id == textID).text, imageName, posType, next);
	}

	public void ShowText(string text, string imageName, int posType, bool next = false)
	{
		m_textLabel.text = text;
		m_imageSprite.spriteName = imageName;
		m_nextSprite.gameObject.SetActive(next);

		// When the panel is already showing, only the text, portrait and next marker change, with
		// no new slide.
		if(m_bShow == true)
			return ;
		
		LeanTween.cancel(gameObject);
		m_bShow = true;

		float ty = 112;
		if(posType == 1)
		{
			ty = 280;
		}

		float from_y = m_myTransform.localPosition.y;
		LeanTween.value(gameObject, (float fy) => {Vector3 v = m_myTransform.localPosition; v.y = fy; m_myTransform.localPosition = v;}, from_y, ty, 0.3f)
			.setOnComplete(() => {
			m_nextAble = true;
		});
	}

	public void HideImmediate()
	{
		m_nextAble = false;
		m_nextSprite.gameObject.SetActive(false);
		Vector3 v = m_myTransform.localPosition;
		v.y = -120;
		m_myTransform.localPosition = v;
		m_bShow = false;
	}

	public void HideText()
	{
		// Cleared first so taps are refused even when the panel is already hidden.
		m_nextAble = false;
		if(m_bShow == false)
			return ;

		m_nextSprite.gameObject.SetActive(false);
		LeanTween.cancel(gameObject);
		m_bShow = false;
		
		float from_y = m_myTransform.localPosition.y;
		LeanTween.value(gameObject, (float fy) => {Vector3 v = m_myTransform.localPosition; v.y = fy; m_myTransform.localPosition = v;}, from_y, -120, 0.3f);
	}

	public void OnNext()
	{
		if(m_nextAble == false)
			return ;

		// Both managers are checked, so each active one advances on the same tap.
		if(TutorialManager.Instance.IsTutorial)
		{
			TutorialManager.Instance.NextTutorial();
		}

		if(DialogEventManager.Instance.IsEventText)
		{
			DialogEventManager.Instance.NextTutorial();
		}
	}
}
