/*
 * Drops a box placed by InitAppear and hides it after 0.2 seconds. With even odds it then grants
 * either a full fever gauge or a maxed kept skill, each with a notice text.
 */
using UnityEngine;

public class DropBox : MonoBehaviour
{
    Transform m_MyTransform;

    public float m_DropSpeed = 0.2f;

    float m_fgetTime;

    /// <summary>
    /// Must run before the first Update, which reads the transform cached here; it also resets the
    /// timer.
    /// </summary>
    public void InitAppear(Vector3 pos)
    {
        m_MyTransform = transform;
        m_MyTransform.position = pos;
        m_MyTransform.rotation = Quaternion.Euler(new Vector3(0.0f, 180.0f, 0.0f));
        m_fgetTime = 0f;
        gameObject.SetActive(true);
    }

    void Update()
    {
        Vector3 pos = m_MyTransform.position;
        m_fgetTime += Time.deltaTime;
        pos.y -= m_DropSpeed * Time.deltaTime;
        m_MyTransform.position = pos;

        if (m_fgetTime > 0.2f)
        {
            gameObject.SetActive(false);
            Excute();
        }
    }

    void Excute()
    {
        float number = Random.Range(0f, 100f);

        // Draws below 50 out of 0–100 choose fever, about half the time.
        if (number < 50)
        {
            ExcuteFever();
        }
        else
        {
            ExcuteSkill();
        }
    }

    void ExcuteSkill()
    {
        GameManager.m_Character.SetKeepSkillMax();
        GUIManager.Instance.ShowNoticeMessage(
            TextManager.Instance.Find(
                                t => t.id == 112).text
                    );
    }

    void ExcuteFever()
    {
        // While a mid-boss is active no fever is granted, and the skill reward is given instead.
        if (GameManager.Instance.MidBossCount > 0)
        {
            ExcuteSkill();
        }
        else
        {
            GameManager.m_Character.SetFeverGageFull();
            GUIManager.Instance.ShowNoticeMessage(

                TextManager.Instance.Find(
                                    t => t.id == 111).text
                        );
        }
    }

}
