/*
 * Shows a count badge: hidden for zero or less, otherwise the count capped at 99, so 150 reads
 * "99".
 */
using UnityEngine;

public class MailCount : MonoBehaviour
{
	[SerializeField] private UILabel m_countLabel;

	public void SetCount(int iCount)
	{
		if(iCount <= 0)
		{
			gameObject.SetActive(false);
		}
		else
		{
			gameObject.SetActive(true);
			if(iCount >99)
			{
				iCount = 99;
			}
			m_countLabel.text = iCount.ToString();
		}
	}
}
