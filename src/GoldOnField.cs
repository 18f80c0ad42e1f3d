/*
 * Drives a coin pickup that scrolls toward the player at map speed and homes in on the ground
 * plane once the player is within 0.6 units. Touching the player's capsule collects it: it adds
 * addGold, plays the coin effect and pickup sound, and despawns the coin. In the Auto game stage,
 * a coin left on the field for over one second is collected automatically. A coin past z = -1 is
 * despawned without reward, and small coins also spin.
 */
using UnityEngine;

public class GoldOnField : ItemBaseOnField
{
    public enum CoinType
    {
        SmallCoin = 1, MediumCoin, LargeCoin
    }
    [SerializeField]
    CoinType coinType;
    [SerializeField]
    int addGold;

    [SerializeField]
    GameObject itemRendererObject;

    [SerializeField]
    ParticleSystem getPCParticle;

    protected Vector3 m_GoalPos;

    protected float m_SpeedTime;

    protected bool m_mag;
    /// <summary>
    /// Turns 360 degrees per second about the y axis; at 0.016 s per frame a small coin turns 5.76
    /// degrees.
    /// </summary>
    private Vector3 rotateSpeed = (Vector3.up * 360.0f * 1.0f);

    /// <summary>
    /// Counts down from the 1.0 set in OnEnable; auto collection waits until it drops below zero.
    /// </summary>
    protected float m_WaitTimeAtAuto;

    void OnSpawned()
    {
        m_mag = false;
    }

    protected void OnEnable()
    {
        m_GoalPos = myTransform.position;
        m_GoalPos.y += 0.3f;
        m_SpeedTime = 0.5f;
        m_WaitTimeAtAuto = 1.0f;
        m_mag = false;
    }

    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        m_WaitTimeAtAuto -= Time.deltaTime;

        // Only small coins spin; the movement below is the same for every coin type.
        if (coinType == CoinType.SmallCoin)
        {
            myTransform.Rotate(rotateSpeed * Time.deltaTime);

            // No movement at all while the character is dead.
            if (!m_mag && GameManager.m_Character.CharState != CharacterState.Death)
            {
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
                dist.y = 0.0f;

                Vector3 pos = dist.normalized * 1.5f * Time.deltaTime + myTransform.position;
                myTransform.position = pos;
            }
        }
        else
        {
            if (!m_mag && GameManager.m_Character.CharState != CharacterState.Death)
            {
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
                dist.y = 0.0f;

                Vector3 pos = dist.normalized * 1.5f * Time.deltaTime + myTransform.position;
                myTransform.position = pos;
            }

        }

        // The z check comes first, so a coin already behind the player is despawned without
        // granting gold, even in Auto.
        if (myTransform.position.z < -1.0f)
            GameManager.Instance.ItemPool.Despawn(myTransform);
        else if (m_WaitTimeAtAuto < 0.0f && GameManager.Instance.gameStage == GameState.Auto)
        {
            GameManager.Instance.AddGold(addGold);
            GameManager.m_Character.PlayCoinEffect();
            GameManager.Instance.ItemPool.Despawn(myTransform);
            AudioManager.EffectAudioPlay("effect_getitem");
        }
    }

    void OnTriggerEnter(Collider collider)
    {
        // Only the player's CapsuleCollider counts, matched by exact type, so other colliders on a
        // Player-tagged object do not collect.
        if (collider.CompareTag("Player") && collider.GetType() == typeof(CapsuleCollider))
        {
            GameManager.Instance.AddGold(addGold);

            GameManager.m_Character.PlayCoinEffect();

            GameManager.Instance.ItemPool.Despawn(myTransform);
            AudioManager.EffectAudioPlay("effect_getitem");
            return;
        }

    }
}
