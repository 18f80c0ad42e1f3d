/*
 * Common hound enemy driven by a state machine. ChangeState applies each state's entry effects and
 * Update dispatches to per-state handlers. In Idle it drifts with the scrolling map until the
 * player is within view, then Rush steers toward the player until within attack range. Attack is
 * phased by m_AttackKind: 0 runs to a point just short of the player, 1 waits for the animation,
 * and OnAttackEnd sets 2, which walks back to the saved start and calls Retreat. kickAss launches
 * it into Bounce, where UpdateBounce integrates a bouncing arc until it lands in Down; bullet hits
 * can kill it at once, and damage flashes the renderer red.
 */
using UnityEngine;

public class HoundOld : EnemyBase
{
    [SerializeField] private ParticleSystem m_deathParticle;
    [SerializeField] private GameObject m_shadow;

    [Header("돌격 스피드")]
    [SerializeField] private float m_RushSpeed = 0.5f;
    [SerializeField] [Header("시야 거리")]
    private float m_distanceOfView = 1f;
    [SerializeField] [Header("공격 거리")]
    private float m_distanceOfAttack = 0.2f;
    [SerializeField] [Header("공격 스피드")]
    private float m_AttackSpeed = 2f;
    [SerializeField] [Header("공격 데미지")]
    private int m_AttackDamage = 1;
    [SerializeField] [Header("후퇴 이동거리")]
        public float m_distanceOfRetreatMoving = 3f;
    [SerializeField] [Header("후퇴 대기 시간")]
    private float m_WaitTimeOfRetreat = 2f;
    [SerializeField] private ParticleSystem woundEffect;
    [SerializeField] private ParticleSystem skillDamageEffect;

    /// <summary>
    /// Launch tuning for kickAss: horizontal speed, vertical speed, and the gravity UpdateBounce
    /// applies; both speeds are divided by a random factor between 1 and 2.
    /// </summary>
    public float m_throwSpeedXZ;
    public float m_throwSpeedYConst;
    public float m_gravity;

    /// <summary>
    /// Unit horizontal flight direction with y zero; kickAss and ground collisions set it.
    /// </summary>
    private Vector3 m_throwXZVec;
    /// <summary>
    /// Current horizontal flight speed, reduced at each bounce or ground collision.
    /// </summary>
    private float m_throwSpeedXZApply;
    /// <summary>
    /// Vertical speed integrated each Bounce frame.
    /// </summary>
    private float m_throwSpeedY;
    /// <summary>
    /// Where the current hop began; UpdateBounce measures hop length from it.
    /// </summary>
    private Vector3 m_impactPoint;
    /// <summary>
    /// Attack phase: 0 approach, 1 swing, 2 return.
    /// </summary>
    private int m_AttackKind;
    /// <summary>
    /// Target of the approach phase, computed by SetAttackPosition.
    /// </summary>
    private Vector3 m_AttackPos;
    /// <summary>
    /// Position captured on entering Attack; phase 2 walks back to it.
    /// </summary>
    private Vector3 m_AttackReturnPos;
    /// <summary>
    /// Loaded from m_WaitTimeOfRetreat on entering Retreat.
    /// </summary>
    private float m_waitTimeOfReAttack;

	/// <summary>
	/// Only clears the re-attack wait.
	/// </summary>
	public void initAppearValue(Vector3 pos, float fAngle, float fWaitTime, float fDistance) {
		m_waitTimeOfReAttack = 0;
	}

    /// <summary>
    /// Every case zeroes velocity before m_state changes. AppearWait hides the renderer and shadow,
    /// and AppearMove shows them again.
    /// </summary>
    public override void ChangeState(EnemyState state)
    {
        switch (state)
        {
			case EnemyState.AppearWait:
				m_animator.SetBool("move", false);
				m_animator.SetBool("attack", false);
				m_animator.SetBool("kickdown", false);
				m_rb.velocity = Vector3.zero;
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

				m_rendererObject.SetActive(false);
				m_shadow.SetActive(false);

				m_CapsuleCollider.enabled = true;
				break;
			case EnemyState.AppearMove:
				m_animator.SetBool("move", true);
				m_animator.SetBool("attack", false);
				m_animator.SetBool("kickdown", false);
				m_rb.velocity = Vector3.zero;
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

				m_rendererObject.SetActive(true);
				m_shadow.SetActive(true);

				m_CapsuleCollider.enabled = true;
				break;
			case EnemyState.Death:
				m_animator.SetBool("move", false);
				m_animator.SetBool("attack", false);
				m_animator.SetBool("kickdown", false);
				m_rb.velocity = Vector3.zero;
				m_rb.constraints = RigidbodyConstraints.FreezeAll;
				break;
            case EnemyState.Idle:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                // Idle faces −z.
                m_MyTransForm.rotation = Quaternion.LookRotation(Vector3.back);
                break;
            case EnemyState.Retreat:
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
				m_waitTimeOfReAttack = m_WaitTimeOfRetreat;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;
            case EnemyState.Bounce:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;
            case EnemyState.Down:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                break;
            case EnemyState.Floating:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                break;
            case EnemyState.Rush:
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                m_CapsuleCollider.enabled = true;
                // The footstep sound plays on each entry into Rush.
                AudioManager.EffectAudioPlay("effect_footstep_hound_attack", 0.0f);
                break;
            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                // Order matters: the phase resets, the approach target is taken from the current
                // positions, and the return point is saved before any movement.
                m_AttackKind = 0;
                SetAttackPosition();
                m_AttackReturnPos = m_MyTransForm.position;
                break;
        }
        m_state = state;
    }
    private void Update()
    {
        switch (m_state)
        {

			case EnemyState.AppearWait:
				UpdateAppearWait();
				break;
			case EnemyState.AppearMove:
				UpdateAppearMove(Time.deltaTime);
				break;
			case EnemyState.Death:
                UpdateNoting();
                break;
            case EnemyState.Idle:
                UpdateIdle();
                break;
            case EnemyState.Retreat:
                UpdateRetreat();
                break;
            case EnemyState.Bounce:
                UpdateBounce();
                break;
            case EnemyState.Down:
                UpdateNoting();
                break;
            case EnemyState.Floating:
                UpdateNoting();
                break;
            case EnemyState.Rush:
                UpdateRush();
                break;
            case EnemyState.Attack:
                UpdateAttack();
                break;
            case EnemyState.Nothing:
                UpdateNoting();
                break;

        }
    }

    /// <summary>
    /// Moves along m_throwXZVec and applies the same constant-gravity vertical step as the boss
    /// fall. On reaching the ground it either bounces again or lands in Down.
    /// </summary>
    private void UpdateBounce()
    {
        
        Vector3 pos = m_MyTransForm.position;
        float move = Time.deltaTime * m_throwSpeedXZApply;
        Vector3 movevec = m_throwXZVec * move;
        pos = pos+movevec;

        float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;

        pos.y += moveY;
        if(pos.y <= 0f){
            pos.y = 0;
            // A hop longer than 1 unit lands in Down when z is below zero; otherwise it bounces
            // again with half the launch vertical speed and two thirds of its horizontal speed
            // (constant 4 gives 2; speed 3 becomes 2), starting a new hop there. A hop of 1 unit
            // or less ends in Down.
            if((m_impactPoint - pos).magnitude > 1f)
            {
                if(pos.z < 0f)
                {
                    m_animator.SetTrigger("kickdown");
                    ChangeState(EnemyState.Down);
                }
                else
                {
                    m_throwSpeedY = m_throwSpeedYConst / 2;
                    m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
                    m_impactPoint = pos;
                }
                
            }else{
                m_animator.SetBool("kickdown", true);
                ChangeState(EnemyState.Down);
                
            }
            
        }
        m_MyTransForm.position = pos;
    }

    private void UpdateLeave()
    {
        
    }

    private void UpdateRetreat()
    {
        
    }

    /// <summary>
    /// The player lookup keeps Rush and SetAttackPosition working after this state exits.
    /// </summary>
    private void UpdateAttack()
    {
        if (player == null)
            FindPlayer();
        if (m_AttackKind == 0)
        {
            Vector3 pos = m_MyTransForm.position;
            Vector3 movePos = m_AttackPos - pos;
            Vector3 toMove = Vector3.zero;
            toMove = movePos.normalized * m_AttackSpeed * Time.deltaTime;
            pos = pos + toMove;
            Vector3 remain = m_AttackPos - pos;
            // Overshoot test: if the remaining vector now points another way, the step passed the
            // target. For example, 0.05 away with a 0.1 step leaves a backward remainder, so the
            // hound snaps onto the target and starts the swing.
            if (movePos.normalized != remain.normalized)
            {
                pos = m_AttackPos;
                m_AttackKind = 1;
                m_animator.SetBool("attack", true);
            }
            m_MyTransForm.position =  pos;
            m_MyTransForm.rotation = Quaternion.LookRotation(movePos);
        }
        else if(m_AttackKind == 1)
        {
            
        }
        else if(m_AttackKind == 2)
        {
            Vector3 pos = m_MyTransForm.position;
            Vector3 movePos = m_AttackReturnPos - pos;
            Vector3 toMove = Vector3.zero;
            toMove = movePos.normalized * m_AttackSpeed * Time.deltaTime;
            pos = pos + toMove;
            Vector3 remain = m_AttackReturnPos - pos;
            // The same overshoot test on the way back; on arrival the hound snaps to the return
            // point and calls Retreat.
            if (movePos.normalized != remain.normalized)
            {
                pos = m_AttackReturnPos;
                
                m_MyTransForm.position =  pos;
                m_MyTransForm.rotation = Quaternion.LookRotation(movePos);
                Retreat();
            }
            else
            {
                m_MyTransForm.position =  pos;
                m_MyTransForm.rotation = Quaternion.LookRotation(movePos);
            }
        }
    }

    /// <summary>
    /// Velocity is the facing direction times m_RushSpeed, with the map speed subtracted from z.
    /// Facing +z with rush speed 0.5 and map speed 1 gives a z velocity of −0.5. Rotation uses the
    /// full vector to the player, height included.
    /// </summary>
    private void UpdateRush()
    {
        if (player == null)
            FindPlayer();
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        m_MyTransForm.rotation = Quaternion.LookRotation(lookAt);
        Vector3 forward = m_MyTransForm.forward;
        Vector3 toMove = forward.normalized * m_RushSpeed;
        toMove.z -= MapManager.Speed;
        m_rb.velocity = toMove;
        if (lookAt.magnitude <= m_distanceOfAttack)
        {
            ChangeState(EnemyState.Attack);
		}
    }
    /// <summary>
    /// Velocity is −MapManager.Speed along z. The view check uses 3D distance.
    /// </summary>
    private void UpdateIdle()
    {
        if (player == null)
            FindPlayer();
        Vector3 toMove = Vector3.zero;
        toMove.z -= MapManager.Speed;
        m_rb.velocity = toMove;
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        if (lookAt.magnitude <= m_distanceOfView)
        {
            ChangeState(EnemyState.Rush);
        }
	}
    /// <summary>
    /// Puts the target 90% of the capsule radius short of the player along the line to it. With the
    /// player 2 away and radius 0.5, the hound moves 1.55. If the player is nearer than that
    /// offset, the length goes negative and the point lies on the far side, away from the player.
    /// </summary>
    private void SetAttackPosition()
    {
        Vector3 lookAt = m_playerTransForm.position - m_MyTransForm.position;
        float radius = m_CapsuleCollider.radius * 0.9f;
        Vector3 toMove = lookAt.normalized * (lookAt.magnitude - radius);
        m_AttackPos = m_MyTransForm.position + toMove;
    }
    private void Retreat()
    {
        
        
    }

    /// <summary>
    /// Same HP rules as the boss. The flash cancels any running tween on the renderer object, tints
    /// it red over 0.03 seconds, then back to white over 0.03 seconds.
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

		LeanTween.cancel(m_rendererObject);
		LeanTween.color(m_rendererObject, Color.red, 0.03f).setOnComplete(() => {
			LeanTween.color(m_rendererObject, Color.white, 0.03f);
		});
	}
    public void DeathAct()
    {
        if (m_animator.GetBool("death"))
        {
        }
    }

    /// <summary>
    /// Ignored while down, airborne or dead, and only applied while HP is positive. Unlike the kick
    /// paths, reaching zero HP enters Death at once.
    /// </summary>
    public void hitBullet(int damage)
    {
        if (m_state == EnemyState.Down || m_state == EnemyState.Bounce || m_state == EnemyState.Death)
            return;
        if (m_Hp > 0)
        {
            Vector3 pos = m_MyTransForm.position;
            pos.y += 0.1f;

            m_animator.SetTrigger("dmage");
            this.Damage(damage);

            if (m_Hp <= 0)
            {
                ChangeState(EnemyState.Death);

            }
        }

    }

    /// <summary>
    /// The hit sound plays only when "kickkeep" was set by kickAss. Afterwards the hound always
    /// goes to Death or Down.
    /// </summary>
    public void OnMonsterDown()
    {
        if (m_animator.GetBool("kickkeep"))
        {
            AudioManager.EffectAudioPlay("effect_hit_normal_01", 0.0f);
            m_animator.SetBool("kickkeep", false);
        }
        if (m_animator.GetBool("death") && m_Hp <= 0)
        {
            ChangeState(EnemyState.Death);
        }
        else
        {
            ChangeState(EnemyState.Down);
        }
        
    }

    /// <summary>
    /// DeathAct runs only when the death flag, exhausted HP and the Death state all agree.
    /// </summary>
    public void OnDeath()
    {
        if (m_animator.GetBool("death") && m_Hp <= 0 && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }

    /// <summary>
    /// Clears "kickkeep" and returns to Idle, where the view check starts again.
    /// </summary>
    public void OnStandUp()
    {
        
        m_animator.SetBool("kickkeep", false);
        ChangeState(EnemyState.Idle);
    }

    /// <summary>
    /// Plays the attack voice and compares the player's distance with the capsule radius.
    /// </summary>
    public void OnAttack()
    {
        AudioManager.EffectAudioPlay("voice_hound_attack_01", 0.0f);

		float radius = m_CapsuleCollider.radius * 1.0f;
        float distance = Vector3.Distance(m_MyTransForm.position, m_playerTransForm.position);
        if (distance <= radius)
        {
		}
	}

    /// <summary>
    /// Switching to phase 2 makes UpdateAttack walk back.
    /// </summary>
    private void OnAttackEnd()
    {
        m_AttackKind = 2;
    }

    /// <summary>
    /// Unlike kickAss, this stays in place: it enters Floating (frozen, no Update motion), triggers
    /// "kick", applies damage and lifts the hound 0.1.
    /// </summary>
    public override void oneKick(int damage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Down || m_state == EnemyState.Death)
            return;
        ChangeState(EnemyState.Floating);
        m_animator.SetTrigger("kick");
        this.Damage(damage);

        Vector3 pos = transform.position;
        pos.y += 0.1f;// 좀더 공중으로
        transform.position = pos;
    }

    /// <summary>
    /// The flight direction runs from the kick position to the hound, flattened. X is divided by 8
    /// and z is forced to 0.1 when not positive, so the hound always flies toward +z. From a kick
    /// at the origin with the hound at (0.8, 0, 0.2), ptoe is (0.1, 0, 0.2), which normalizes to
    /// about (0.447, 0, 0.894).
    /// </summary>
    public void kickAss(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down)
            return;
        Vector3 ptoe = m_MyTransForm.position - kickAssMessage.position;
        ptoe.y = 0;
        ptoe.x = ptoe.x / 8;
        if(ptoe.z <= 0)
        {
            ptoe.z = 0.1f;
        }
        m_throwXZVec = ptoe.normalized;
        // Enter Bounce before setting the speeds, since its entry zeroes velocity and sets
        // constraints.
        ChangeState(EnemyState.Bounce);
        // A larger random factor gives a weaker launch; both speeds share it.
        float multiple = Random.Range(1f, 2f);
        m_throwSpeedXZApply = (m_throwSpeedXZ / multiple) * 1;
        m_throwSpeedY = m_throwSpeedYConst / multiple;
        // The hound faces back toward the kick source while it flies.
        m_MyTransForm.rotation = Quaternion.LookRotation(ptoe *-1.0f);

        // The hop starts at the launch point, so the first landing is measured from here.
        m_impactPoint = m_MyTransForm.position;
        Vector3 pos = m_MyTransForm.position;
        pos.y += 0.1f;// 좀더 공중으로
        m_animator.SetBool("kickkeep", true);
        this.Damage(kickAssMessage.damage);
        pos = m_MyTransForm.position;
        pos.y += 0.3f;// 좀더 공중으로
        pos.z -= 0.1f;// 조금 뒤로 이동
    }

    /// <summary>
    /// Same guard as kickAss, so either entry point works.
    /// </summary>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down)
            return;
        kickAss(kickAssMessage);
    }

    /// <summary>
    /// During Bounce, touching a "Ground object" turns the flight direction away from the first
    /// contact point and cuts horizontal speed to a tenth (2 becomes 0.2).
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Ground object") && m_state == EnemyState.Bounce)
        {
            Vector3 ptoe = m_MyTransForm.position - collision.contacts[0].point;
            ptoe.y = 0;
            m_throwXZVec = ptoe.normalized;
            m_throwSpeedXZApply = m_throwSpeedXZApply / 10f;
        }
    }
	public override void Disappear()
	{
	}
}
