/*
 * Moves a pooled bullet along its own forward axis at 4 units per second. It despawns to
 * CharacterBulletPool once it is more than 3 units from where it was enabled. On hitting an
 * Enemy-tagged collider, it sends kickAssmax with its position and damage. SetInit supplies the
 * damage and pierce values, and a non-piercing bullet despawns on its first hit.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class Bullet : MonoBehaviour
{
    private const string enemy = "Enemy";

    private Transform myTransform = null;
    private BoxCollider myBoxCollider;

    private Vector3 startPos;
    private float distance;
    private Vector3 beforePos;

    private Vector3 originalCenter;
    private Vector3 originalSize;
    
    private float m_moveSpeed;
    private float m_damage;
    private bool m_pierce;
    
    private void Awake()
    {
        myTransform = transform;
        myBoxCollider = GetComponent<BoxCollider>();
        originalCenter = myBoxCollider.center;
        originalSize = myBoxCollider.size;

        m_moveSpeed = 4f;
        m_pierce = false;
    }

    private void OnEnable()
    {
        // Resetting both positions on every enable keeps a reused pooled bullet from measuring
        // range or stretch from its previous flight.
        beforePos = startPos = myTransform.position;
    }
    
    private void OnDisable()
    {

    }

    public void SetInit(int iDamage, bool pierce = false)
    {
        m_damage = iDamage;
        m_pierce = pierce;
    }

    private void Update()
    {
        myTransform.Translate(Vector3.forward * m_moveSpeed * Time.deltaTime);

        float dis = Vector3.Distance(myTransform.position, beforePos);
        if (dis > 0)
        {
            Vector3 size = originalSize;
            Vector3 center = originalCenter;
            // The box grows by this frame's step and its center moves back by half of it. For
            // example, size.z 0.2 and center.z 0 with a 0.1 step become 0.3 and -0.05, so the
            // collider covers the path just travelled.
            size.z = originalSize.z + dis;
            center.z = -(originalCenter.z + dis * 0.5f);
            myBoxCollider.size = size;
            myBoxCollider.center = center;
        }
         beforePos = myTransform.position;

        distance = Vector3.Distance(myTransform.position, startPos);

        if (distance > 3)
        {
            GameManager.Instance.CharacterBulletPool.Despawn(myTransform);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag(enemy))
        {
      
            KickAssMessage message;
            message.position = myTransform.position;
            message.damage = (int)m_damage;
            message.kind = 0;
            other.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);

            if (!m_pierce)
            {
                GameManager.Instance.CharacterBulletPool.Despawn(myTransform);
            }
        }
    }

    private void OnDestroy()
    {
        myTransform = null;
        myBoxCollider = null;
    }
}
