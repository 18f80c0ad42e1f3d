/*
 * Moves a pickup that scrolls toward the player with the map and homes in once the player is
 * within 0.6 units. On touching the player's capsule it grants 20 fever gauge. It is removed at
 * once while a mid-boss is active.
 */
using UnityEngine;

public class CrazyOnField : ItemBaseOnField
{
    /// <summary>
    /// Set once the player is within 0.6 units; cleared on each enable so a pooled item starts
    /// scrolling again.
    /// </summary>
    protected bool m_mag;

    // Use this for initialization
    protected void OnEnable()
    {
        m_mag = false;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (GameManager.Instance.MidBossCount > 0)
        {
            GameManager.Instance.EtcPool.Spawn("fx_soul_get", myTransform.position, Quaternion.identity);
            GameManager.Instance.ItemPool.Despawn(myTransform);
            return;
        }

        if (!m_mag && GameManager.m_Character.CharState != CharacterState.Death)
        {
            // Scrolls at map speed, e.g. speed 10 at 0.02 s per frame moves the item 0.2 units in
            // -z.
            float speed = MapManager.Speed * Time.deltaTime;
            Vector3 pos = myTransform.position;
            pos.z -= speed;
            myTransform.position = pos;

            Vector3 dist = GameManager.m_Character.transform.position - myTransform.position;

            if (dist.magnitude <= 0.6f)
                m_mag = true;
        }
        else if (m_mag && GameManager.m_Character.CharState != CharacterState.Death)
        {
            Vector3 dist = GameManager.m_Character.transform.position - myTransform.position;
            // Flattening y keeps the homing on the ground plane, at 1.5 units per second.
            dist.y = 0.0f;

            Vector3 pos = dist.normalized * 1.5f * Time.deltaTime + myTransform.position;
            myTransform.position = pos;
        }


        if (myTransform.position.z < -1.0f)
            GameManager.Instance.ItemPool.Despawn(myTransform);
        return;
    }
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Player") && collider.GetType() == typeof(CapsuleCollider))
        {
            GameManager.m_Character.AddFeverGage(20);

            GameManager.Instance.ItemPool.Despawn(myTransform);
            return;
        }
    }
}
