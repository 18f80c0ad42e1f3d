/*
 * Floating damage label that stays pinned to the screen projection of a world point, rises and
 * fades over m_TotalTime, then hands itself back to GUIManager. InitData sets the text and
 * starting place. OnSpawned resets the fade state when the object is reused.
 */
using UnityEngine;

public class DamageNumber : MonoBehaviour
{
    public float m_UpDistance = 200f;
    public float m_TotalTime = 1f;


    private UILabel m_Label;

    private Transform m_myTransform;
    private Vector3 m_targetPos;

    private float m_yPosition;
    private float m_time;
    
    void Awake()
    {
        m_Label = GetComponent<UILabel>();
        m_myTransform = transform;

        m_yPosition = 0;
        m_targetPos = new Vector3();
    }

    void OnSpawned()
    {
        m_yPosition = 0;
        m_Label.alpha = 1.0f;
        m_time = 0;
    }

    public void InitData(string strDamage, Vector3 wPos)
    {
        m_Label.text = strDamage;
        m_targetPos = wPos;

        m_yPosition = 0;
        m_Label.alpha = 1.0f;
        m_time = 0;

        // Projects the world point through the game camera, then converts it back through the
        // UI-layer camera at depth 0 to place the label.
        Vector3 vScreen = CameraFollow.Camera.WorldToScreenPoint(m_targetPos);

        vScreen = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).ScreenToWorldPoint(
            new Vector3(vScreen.x, vScreen.y, 0.0f));

        m_myTransform.position = vScreen;
        m_myTransform.rotation = Quaternion.identity;
        m_myTransform.localScale = Vector3.one;

    }
    //이 게임 오브젝트는 풀링 시스템으로 관리됨.

    
    void Update()
    {
        m_time += Time.deltaTime;

        // Once m_TotalTime has passed, the label returns itself and skips the rest of the frame's
        // update.
        if (m_time > m_TotalTime)
        {
            GUIManager.Instance.RemoveDamageNumberUI(m_myTransform);            
            return;
        }


        // This is progress from 0 to 1; at 0.5 s of 1 s the label is 100 units up with alpha 0.5.
        float fAlpha = m_time / m_TotalTime;

        Vector3 vScreen = CameraFollow.Camera.WorldToScreenPoint(m_targetPos);

        vScreen = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).ScreenToWorldPoint(
            new Vector3(vScreen.x, vScreen.y, 0.0f));

        // The anchor is recomputed every frame so the label follows the world point as the camera
        // moves; the rise is then added in local space.
        m_myTransform.position = vScreen;


        vScreen = m_myTransform.localPosition;
        vScreen.y += fAlpha * m_UpDistance;
        m_myTransform.localPosition = vScreen;

        m_Label.alpha = 1.0f - fAlpha;
    }
}
