/*
 * Moves a pooled bullet forward each frame in a coroutine and stretches its box collider back over
 * the path covered since the last frame, so a fast step still triggers contacts. It explodes on
 * touching an Enemy-tagged collider or once it has travelled past its set distance. The explosion
 * messages every active, interactable enemy or boss within range, spawns an effect, hands the
 * bullet back to its pool and plays a sound. SetInit sets damage, range and distance, and OnEnable
 * resets the start point and restarts the coroutine on each reuse.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class BulletBoom : MonoBehaviour
{
    private const string enemy = "Enemy";

    private Transform myTransform = null;
    private BoxCollider myBoxCollider;

    private int piercing = 0;

    private Vector3 startPos;

    private float distance;
    private Vector3 beforePos;

    IEnumerator bulletUpdate;

    /// <summary>
    /// The collider's starting shape is kept so each frame's stretch is computed from it, rather
    /// than adding to last frame's stretch.
    /// </summary>
    private Vector3 originalCenter;
    private Vector3 originalSize;

    private float m_moveSpeed;
    private float m_damage;
    private float m_boomRange;
    private float m_moveDistance;
    
    private void Awake()
    {
        myTransform = transform;
        myBoxCollider = GetComponent<BoxCollider>();
        originalCenter = myBoxCollider.center;
        originalSize = myBoxCollider.size;

        // SetInit overwrites damage, range and distance but never speed, so every bullet moves at
        // 4 units per second.
        m_moveSpeed = 4f;
        m_moveDistance = 10f;
        m_boomRange = 0f;
    }

    private void OnEnable()
    {
        piercing = 0;

        // Both points start at the spawn position, so the first stretch covers one frame only and
        // the travel distance counts from this reuse.
        beforePos = startPos = myTransform.position;

        bulletUpdate = BulletUpdate();
        StartCoroutine(bulletUpdate);
    }
    
    private void OnDisable()
    {
        if(bulletUpdate != null)
        {
            // Clearing the reference lets the next OnEnable start a new coroutine.
            StopCoroutine(bulletUpdate);
            bulletUpdate = null;
        }
    }

    public void SetInit(int iDamage, float boomRange, float moveDistance)
    {
        m_damage = iDamage;
        m_boomRange = boomRange;
        m_moveDistance = moveDistance;
    }

    IEnumerator BulletUpdate()
    {
        while (true)
        {
            myTransform.Translate(Vector3.forward * m_moveSpeed * Time.deltaTime);

            float dis = Vector3.Distance(myTransform.position, beforePos);
            if(dis > 0)
            {
                Vector3 size = originalSize;
                Vector3 center = originalCenter;
                // Example: base size z 1, center z 0, moved 0.2 gives size z 1.2 and center z
                // -0.1, so the box reaches back along the path.
                size.z = originalSize.z + dis;
                center.z = -(originalCenter.z + dis * 0.5f);
                myBoxCollider.size = size;
                myBoxCollider.center = center;
            }
            beforePos = myTransform.position;

            distance = Vector3.Distance(myTransform.position, startPos);

            // At speed 4 and distance 10, this fires after about 2.5 seconds.
            if (distance > m_moveDistance)
            {
                BoomBullet();
            }

            yield return null;
        }
    }

    private void BoomBullet()
    {
        KickAssMessage message;
        message.position = myTransform.position;
        message.damage = (int)m_damage;
        message.kind = 0;
        for (int i = 0; i < GameManager.Instance.EnemyPool.Count; ++i)
        {
            Transform trans = GameManager.Instance.EnemyPool[i];

            if (!trans.gameObject.activeInHierarchy)
                continue;

            // The range check is inclusive and measured in 3D, height included.
            if (Vector3.Distance(trans.position, myTransform.position) > m_boomRange)
                continue;

            // Objects with neither an EnemyBase nor a Boss component, or whose interaction is
            // disabled, are skipped.
            EnemyBase enemyBase = trans.gameObject.GetComponent<EnemyBase>();
            Vector3 pos = Vector3.zero;
            if (enemyBase)
            {
                pos = enemyBase.MyTransForm.position;
                pos.y = 0;

                if (!enemyBase.IsEnableInteraction())
                    continue;
            }
            else
            {
                Boss boss = trans.gameObject.GetComponent<Boss>();
                if (boss)
                {
                    pos = trans.position;
                    pos.y = 0;

                    if (!boss.IsEnableInteraction())
                        continue;
                }
                else
                {
                    continue;
                }
            }

            trans.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
        }
        GameManager.Instance.EtcPool.Spawn("explosion_bullet", myTransform.position, Quaternion.identity);
        GameManager.Instance.CharacterBulletPool.Despawn(myTransform);
        AudioManager.EffectAudioPlay("effect_explosion_large_01", 0f);
    }

    void OnTriggerEnter(Collider other)
    {
        // The touched enemy takes damage only if it lies within the blast range.
        if (other.CompareTag(enemy))
        {
            BoomBullet();
        }
    }

    private void OnDestroy()
    {
        myTransform = null;
        bulletUpdate = null;
        myBoxCollider = null;
    }
}
