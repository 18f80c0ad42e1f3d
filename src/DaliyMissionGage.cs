/*
 * Sets a gauge sprite's fill fraction and a label's text together in one call.
 */
using UnityEngine;

public class DaliyMissionGage : MonoBehaviour
{
    [SerializeField]
    private UISprite m_gageSprite;
    [SerializeField]
    private UILabel m_valueLabel;

    public void SetData(float gage, string strValue)
    {
        m_gageSprite.fillAmount = gage;
        m_valueLabel.text = strValue;
    }
}
