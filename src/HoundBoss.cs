/*
 * A boss enemy driven by a state machine. ChangeState applies each state's entry effects (animator
 * flags, zero velocity, rigidbody constraints, trail visibility) and then stores m_state, and
 * Update sends every frame to the handler for that state. Idle turns toward the player and
 * switches to Attack or Rush depending on horizontal distance. Attack times randomized attack
 * animations, and OnAttackEnd clears them again. Kicks subtract HP and either lift the boss into
 * Floating or, through KickUP, into Damage, where it falls under m_gravity until it lands in Down;
 * OnStandUp or OnMonsterDown later move it on to Idle or Death.
 */
using UnityEngine;

public class HoundBoss : EnemyBase
{
    [SerializeField] private ParticleSystem m_deathParticle;
    [SerializeField] private GameObject m_shadow;
    [SerializeField] private ParticleSystem skillDamageEffect;
    [SerializeField] private TrailRenderer throwTrailEffect;
    public float m_distanceofAttack = 1f;
    public float m_gravity = 3f;
    /// <summary>
    /// Set on entering Attack to the full 3D distance to the player, height included.
    /// </summary>
    private float m_currentAttackDistance = 0f;
    /// <summary>
    /// Vertical speed integrated by UpdateDamage; KickUP resets it to zero so each fall starts from
    /// rest.
    /// </summary>
    private float m_throwSpeedY = 0;
    /// <summary>
    /// Accumulates toward m_timeOfAttackDelay; entering Attack seeds it randomly, so with a delay
    /// of 1 and a seed of 0.7 the first swing comes after 0.3 seconds.
    /// </summary>
    private float m_attackTime = 0f;
    public float m_timeOfAttackDelay = 1f;

    /// <summary>
    /// Each time the object is enabled it gets full HP again and restarts in Idle.
    /// </summary>
    private void OnEnable()
    {
        m_Hp = m_MaxHp;
        ChangeState(EnemyState.Idle);
    }

    /// <summary>
    /// Entry effects run before m_state is written, so the next Update already sees the new
    /// velocity, constraints and timers. Every case zeroes velocity; the FreezeAll states are only
    /// moved by writing the transform directly.
    /// </summary>
    public override void ChangeState(EnemyState state)
    {
        switch (state)
        {
            case EnemyState.Death:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                throwTrailEffect.enabled = false;
                break;
            case EnemyState.Rush:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;
            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                throwTrailEffect.enabled = false;
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;
            case EnemyState.Bounce:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                throwTrailEffect.enabled = true;
                break;
            case EnemyState.Down:
                // Down clears "kickkeep" but not "kickdown", so the "kickdown" flag UpdateDamage
                // sets just before this call stays true.
                m_animator.SetBool("kickkeep", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                throwTrailEffect.enabled = false;
                break;
            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                // m_playerTransForm is read on the next line, so the player lookup has to happen
                // first.
                if (player == null)
                    FindPlayer();
                Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
                m_currentAttackDistance = lookAt.magnitude;
                // A random start makes the first attack come sooner than the full delay by a
                // random amount.
                m_attackTime = Random.Range(0f, m_timeOfAttackDelay);
                break;
            case EnemyState.Floating:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickkeep", false);
                // Both Floating and Damage clear every kick flag before firing the "kickup"
                // trigger.
                m_animator.SetTrigger("kickup");
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                break;
            case EnemyState.Damage:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("kickkeep", false);
                m_animator.SetTrigger("kickup");
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                throwTrailEffect.enabled = false;
                break;
        }
        m_state = state;
    }
    /// <summary>
    /// Down runs the base class's UpdateNoting.
    /// </summary>
    private void Update()
    {
        switch (m_state)
        {
            case EnemyState.Death:
                UpdateDeath();
                break;
            case EnemyState.Idle:
                UpdateIdle();
                break;
            case EnemyState.Rush:
                UpdateRush();
                break;
            case EnemyState.Bounce:
                UpdateBounce();
                break;
            case EnemyState.Down:
                UpdateNoting();
                break;
            case EnemyState.Attack:
                UpdateAttack();
                break;
            case EnemyState.Floating:
                UpdateFloating();
                break;
            case EnemyState.Damage:
                UpdateDamage();
                break;
        }
    }

    private void UpdateDamage()
    {
        Vector3 pos = m_MyTransForm.position;
        // Constant-gravity step: moveY = v·dt − ½·g·dt², then v −= g·dt. With v = 0, g = 3 and dt
        // = 0.02, moveY is −0.0006 and v becomes −0.06.
        float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
        pos.y += moveY;

        // Landing clamps height to the ground and sets "kickdown" before switching to Down, whose
        // entry leaves that flag alone.
        if (pos.y <= 0f)
        {
            pos.y = 0f;
            m_animator.SetBool("kickdown", true);
            ChangeState(EnemyState.Down);
        }
        m_MyTransForm.position = pos;
        m_rb.velocity = Vector3.zero;
    }

    private void UpdateFloating()
    {
        if (player == null)
            FindPlayer();
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        // Flattening the vector keeps the turn to yaw only.
        lookAt.y = 0f;
        m_MyTransForm.rotation = Quaternion.LookRotation(lookAt);
        m_rb.velocity = Vector3.zero;
    }

    private void UpdateDeath()
    {
        m_rb.velocity = Vector3.zero;
    }

    private void UpdateAttack()
    {
        if (player == null)
            FindPlayer();
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        lookAt.y = 0f;
        m_MyTransForm.rotation = Quaternion.LookRotation(lookAt);
        // Distance here is horizontal, unlike m_currentAttackDistance.
        if(lookAt.magnitude > m_distanceofAttack)
        {
            ChangeState(EnemyState.Rush);
            return;
        }
        // The "attack" flag works as a busy marker: the timer only runs between swings, and
        // OnAttackEnd clears both the flag and the timer.
        if(!m_animator.GetBool("attack"))
        {
            m_attackTime += Time.deltaTime;
            if(m_attackTime >= m_timeOfAttackDelay)
            {
                m_attackTime = 0f;
                // Random.Range with integers excludes the upper bound, so attackKind is 0 or 1.
                m_animator.SetInteger("attackKind", Random.Range(0,2));
                m_animator.SetBool("attack", true);
            }
        }
        m_rb.velocity = Vector3.zero;
    }

    private void UpdateBounce()
    {

        m_rb.velocity = Vector3.zero;
    }

    private void UpdateRush()
    {
    }
    private void UpdateIdle()
    {
        if (player == null)
            FindPlayer();
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        lookAt.y = 0f;
        m_MyTransForm.rotation = Quaternion.LookRotation(lookAt);
        // Idle lasts a single frame and always leaves to Attack or Rush.
        if (lookAt.magnitude <= m_distanceofAttack)
        {
            ChangeState(EnemyState.Attack);
        }
        else
        {
            ChangeState(EnemyState.Rush);
        }
    }

    /// <summary>
    /// Does nothing once HP is at or below zero, and negative damage counts as zero. With 3 HP and
    /// 5 damage, HP becomes −2 and "death" is set, but the state does not change here;
    /// OnMonsterDown enters Death later.
    /// </summary>
    private void Damage(int damage)
    {
        if (m_Hp <= 0)
            return;
        if (damage < 0)
            damage = 0;
        m_Hp -= damage;
        if (m_Hp <= 0)
        {
            m_animator.SetBool("death", true);
        }
    }
    public void DeathAct()
    {
        if (m_animator.GetBool("death"))
        {
        }
    }
    /// <summary>
    /// Lifts the boss by 0.1, capped at 0.5 (0.45 becomes 0.5), and starts the Damage fall from
    /// zero speed.
    /// </summary>
    private void KickUP()
    {
        if(m_state == EnemyState.Bounce || m_state == EnemyState.Death)
            return;
        
        Vector3 pos = m_MyTransForm.position;
        pos.y += 0.1f;
        if(pos.y>=0.5f)
            pos.y = 0.5f;
        m_throwSpeedY = 0f;
        m_MyTransForm.position = pos;
        pos = m_MyTransForm.position;
        pos.y += 0.1f;
        ChangeState(EnemyState.Damage);
    }
    /// <summary>
    /// Enters Death only when the death flag is set and HP is exhausted; "kickdown" is cleared
    /// either way.
    /// </summary>
    private void OnMonsterDown()
    {
        if(m_animator.GetBool("death") && m_Hp <= 0)
        {
            ChangeState(EnemyState.Death);
        }
        
        m_animator.SetBool("kickdown", false);
    }
    private void OnDeath()
    {
        if (m_animator.GetBool("death") && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }
    /// <summary>
    /// Clears both kick flags and returns to Idle, which then decides between Attack and Rush.
    /// </summary>
    private void OnStandUp()
    {
        
        m_animator.SetBool("kickkeep", false);
        m_animator.SetBool("kickdown", false);
        ChangeState(EnemyState.Idle);
    }
    private void OnAttack()
    {
        
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
    }

    /// <summary>
    /// Ends a swing; resetting the timer means the next one waits the full delay.
    /// </summary>
    private void OnAttackEnd()
    {
        m_attackTime = 0f;
        m_animator.SetBool("attack", false);
    }

    public override void Disappear()
    {
        if (m_state == EnemyState.Death)
            return;
        Vector3 v = m_MyTransForm.position;
        v.y = -0.3f;
    }
    /// <summary>
    /// Ignored while already airborne, down or dead. It enters Floating first, which freezes the
    /// rigidbody and fires "kickup", then applies damage and raises the boss 0.3 by writing the
    /// transform.
    /// </summary>
    public override void oneKick(int damage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down || m_state == EnemyState.Damage)
            return;
        ChangeState(EnemyState.Floating);
        Damage(damage);
        
        Vector3 pos = m_MyTransForm.position;
        pos.y += 0.1f;
        pos = m_MyTransForm.position;
        pos.y += 0.3f;// 좀더 공중으로
        m_MyTransForm.position = pos;
    }

    /// <summary>
    /// Forwards to kickAssmax, so it has the same state guards.
    /// </summary>
    public void kickAss(KickAssMessage kickAssMessage)
    {

        kickAssmax(kickAssMessage);
    }

    /// <summary>
    /// Unlike oneKick, this does not skip Damage, so a hit while falling runs KickUP again, lifting
    /// the boss and restarting the fall from zero speed.
    /// </summary>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down)
            return;
        this.Damage(kickAssMessage.damage);
        KickUP();
    }
}
