/*
 * Starts a coupon payment by passing its own GameObject to the payment manager, and shows a
 * message popup on completion, with the ruby count in text entry 94's format, or text entry 95 on
 * error.
 */
using UnityEngine;

public class CouponButton : MonoBehaviour
{	

    public void OnCoupon()
    {
        PayraizManager.Instance.PayCoupon(gameObject);
    }

    public void OnPurchaseComplete(int ruby)
    {
        string strFormat = TextManager.Instance.Find(t1 => t1.id == 94).text;

        string strMessage = string.Format(strFormat, ruby);

        LobbyGUIManager.SetMessageNormalPopup(strMessage);
    }


    public void OnPurchaseError()
    {
        LobbyGUIManager.SetMessageNormalPopup(TextManager.Instance.Find(t1=>t1.id == 95).text);
    }
}
