/*
 * Drives a level-scaled enemy through a per-frame state machine. ChangeState sets the animator
 * flags, rigidbody velocity and constraints for each state, and Update dispatches to one handler
 * per state. Idle picks Attack or Rush by the flat distance to the player, Rush runs at the player
 * until in range, and Attack fires pooled bullets on a countdown. Kicks come in through
 * kickAssmax, which applies damage and moves the body to Damage, then Down; animator event
 * handlers later return it to Idle or, if the death flag was set, to Death and despawning.
 * SetMovePosition starts a separate walk to a randomized point near a given position.
 */
using System;
using UnityEngine;

public class SoldierBoss : EnemyBase
{
	// 불렛 프리펩
	[Header("총알 프리펩")]
	[SerializeField]
	public string bulletName;
    
    // 총알 시작점
    [Header("총알 시작 위치")]
    [SerializeField]
	Transform muzzlePoint;
    
    [SerializeField]
    [Header("발사 사운드")]
    string fireSoundName;
    
    [SerializeField]
    [Header("발사 이펙트")]
    ParticleSystem fireEffect;

    [SerializeField]
    ParticleSystem m_deathParticle;

    [SerializeField]
    GameObject m_weapon;

    [SerializeField]
    GameObject m_shadow;

    [SerializeField]
    GameObject m_coverObject;

    [SerializeField]
    ParticleSystem skillDamageEffect;
    [SerializeField]
    TrailRenderer throwTrailEffect;
    /// <summary>
    /// Countdown in seconds to the next shot. It is reset to zero when Attack is entered, so the
    /// first update in that state fires at once.
    /// </summary>
    float m_attackTime;

	/// <summary>
	/// Target of the Move state, chosen by SetMovePosition and reached by UpdateMove.
	/// </summary>
	Vector3 m_moveGoalPos;

	float m_gravity = 3f;


    /// <summary>
    /// Places the body, turns it only around the vertical axis toward the player, derives its stats
    /// from the level and starts it in Idle. The player transform must be findable here because
    /// m_playerTransForm is read right away.
    /// </summary>
    public void initAppearValue(Vector3 pos, int level)
    {
		//플레이어 transform.
		if (player == null)
		{
		    FindPlayer();
		}
		m_MyTransForm.position = pos;
		Vector3 playerLookpos = m_playerTransForm.position - pos;
		playerLookpos.y = 0; //좌우만 회전해야하기 때문에 y는 0
		m_MyTransForm.rotation = Quaternion.LookRotation(playerLookpos);
		m_level = level;
		// Stats grow linearly from level 1. For example, a base of 100 and an add of 20 at level 3
		// give 100 + 2 * 20 = 140, and the int cast drops any fraction.
		m_MaxHp = (int)(m_hpBase + (m_level - 1) * m_hpAdd);
		m_attackDamage = m_attBase + (m_level - 1) * m_attAdd;
		m_Hp = m_MaxHp;
        ChangeState(EnemyState.Idle);
    }

    /// <summary>
    /// Each branch rewrites the move, attack and kickdown animator flags and zeroes velocity before
    /// the state is stored at the end.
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
                // Rush, Idle, Move, Attack and Bounce leave X and Z position free but lock height
                // and all rotation on the rigidbody, so turning is done only through the
                // transform.
                m_rb.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                break;
            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
            
                m_rb.velocity = Vector3.zero;
			    m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                break;
            // 이동
            case EnemyState.Move:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
			    m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                break;
            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", true);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                // Zero makes the first UpdateAttack tick fire immediately.
                m_attackTime = 0;
                break;
            case EnemyState.Bounce:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY |
                    RigidbodyConstraints.FreezeRotationY |
				RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezeRotationX;
                throwTrailEffect.enabled = true;
                break;
            case EnemyState.Down:
                m_animator.SetBool("kickkeep", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown" , true);
                m_rb.velocity = Vector3.zero;
                // Down, Death, Floating and Damage freeze the rigidbody entirely, so the body
                // stays where KickUP or UpdateDamage put it.
                m_rb.constraints = RigidbodyConstraints.FreezeAll;
                throwTrailEffect.enabled = false;
                break;
            case EnemyState.Floating:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickkeep", false);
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
    // Update is called once per frame
    void Update()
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
            UpdateDown();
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
            case EnemyState.Move:
                UpdateMove();
                break;
        }
    }
	void UpdateMove()
	{
		// Heads toward the goal on the flat plane at 1.3 times the normal speed. It moves the
		// transform directly, since the rigidbody velocity stays zero in Move.
		Vector3 vGoalDir = m_moveGoalPos - m_MyTransForm.position;
		vGoalDir.y = 0;
		Vector3 headPos = m_MyTransForm.position;
		
		headPos = 
			vGoalDir.normalized * m_normalMoveSpeed * 1.3f * Time.deltaTime
				+ headPos;
		
        m_MyTransForm.rotation = Quaternion.LookRotation(vGoalDir);
		
		// Arrival is taken as the step no longer bringing the body closer. When the remaining flat
		// vector is zero, the step is zero and both distances match, so the body snaps onto the
		// goal and goes Idle.
		if ((m_moveGoalPos - headPos).magnitude >= vGoalDir.magnitude)
		{
			headPos = m_moveGoalPos;
			m_MyTransForm.position = headPos;
			ChangeState(EnemyState.Idle);
		}
        else
		{
			m_MyTransForm.position = headPos;
		}
	}
    /// <summary>
    /// Lasts one frame: it drops the body to ground height and hands over to Down, whose animation
    /// later leads to OnMonsterDown and OnStandUp.
    /// </summary>
    void UpdateDamage()
    {
        Vector3 vPos = m_MyTransForm.position;
        vPos.y = 0;
        m_animator.SetBool("kickdown", true);
        ChangeState(EnemyState.Down);
        // The position is written after ChangeState, using the ground height captured before it.
        m_MyTransForm.position = vPos;
        m_rb.velocity = Vector3.zero;
    }

    void UpdateDown()
    {
        m_rb.velocity = Vector3.zero;
    }

    void UpdateFloating()
    {
        //플레이어 transform.
        if (player == null)
        {
            FindPlayer();
        }
        Vector3 playerLookpos = m_playerTransForm.position - m_MyTransForm.position;
        playerLookpos.y = 0; //좌우만 회전해야하기 때문에 y는 0
        m_MyTransForm.rotation = Quaternion.LookRotation(playerLookpos);
        m_rb.velocity = Vector3.zero;
    }

    void UpdateDeath()
    {
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Faces the player every frame. Once the flat distance exceeds the attack range, it leaves for
    /// Rush without touching the timer.
    /// </summary>
    void UpdateAttack()
    {
        //플레이어 transform.
        Vector3 playerLookpos = m_playerTransForm.position - m_MyTransForm.position;
        playerLookpos.y = 0; //좌우만 회전해야하기 때문에 y는 0
        m_MyTransForm.rotation = Quaternion.LookRotation(playerLookpos);
        
        // 거리 체크 공격 범위 벗어난 경우 RUSH 상태로 변경
        if (playerLookpos.magnitude > m_attackRange)
        {
            ChangeState(EnemyState.Rush);
            return;
        }
        
        // With a delay of 1.5 s, shots fire on the first tick and then roughly every 1.5 s while
        // the player stays in range. The timer is reset before Attack runs, so a shot that Attack
        // skips still costs a full delay.
        m_attackTime -= Time.deltaTime;
            
        if (m_attackTime <= 0)
        {
            m_attackTime = m_attackDelayTime;
            
            Attack();
        }
        
        m_rb.velocity = Vector3.zero;
    }

    void UpdateBounce()
    {
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Steers by rigidbody velocity at normal speed straight at the player, and switches to Attack
    /// as soon as the flat distance is within range.
    /// </summary>
    void UpdateRush()
    {
        //플레이어 transform.
        if (player == null)
        {
            FindPlayer();
        }
        Vector3 playerLookpos = m_playerTransForm.position - m_MyTransForm.position;
        playerLookpos.y = 0; //좌우만 회전해야하기 때문에 y는 0
        m_MyTransForm.rotation = Quaternion.LookRotation(playerLookpos);
            
        if (playerLookpos.magnitude <= m_attackRange)
        {
            ChangeState(EnemyState.Attack);
            return;
        }

        // 뛰어가는 방향
        Vector3 moveDir = playerLookpos.normalized;

        // 뛰어가는 속력
        Vector3 moveSpeed = moveDir * m_normalMoveSpeed;

        m_rb.velocity = moveSpeed;
    }

    /// <summary>
    /// Only decides the next state, so Idle never lasts more than one frame.
    /// </summary>
    void UpdateIdle()
    {
        if (player == null)
        {
            FindPlayer();
        }
        Vector3 playerLookpos = m_playerTransForm.position - m_MyTransForm.position;
        playerLookpos.y = 0; //좌우만 회전해야하기 때문에 y는 0
        //공격범위 안에있다면
        if (playerLookpos.magnitude <= m_attackRange)
        {
            ChangeState(EnemyState.Attack);
            return;
        }
        ChangeState(EnemyState.Rush);

    }

    void Attack()
    {
        if (player == null)
        {
            FindPlayer();
        }
        // Measures the angle between the player's facing and the line from the player to this
        // body. Beyond 60 degrees the player is not facing it, and no bullet is fired.
        float angle = Vector3.Angle(m_playerTransForm.forward, m_MyTransForm.position - m_playerTransForm.position);
        if (angle > 60)
            return;
        
        // The bullet takes this body's current facing, which UpdateAttack has just pointed at the
        // player.
        Quaternion TargetRotation = Quaternion.LookRotation(m_MyTransForm.forward);

        Transform bullet = GameManager.Instance.BulletPool.Spawn(bulletName,muzzlePoint.position,TargetRotation);
        bullet.gameObject.SetActive(true);
        // The muzzle position is also sent by name to any SetPosition method on the bullet's
        // components.
        bullet.gameObject.SendMessage("SetPosition",muzzlePoint.position);
        
        float delayTime = 0;
        
            fireEffect.Play();
            
        
		// 사운드
        AudioManager.EffectAudioPlay(fireSoundName, delayTime);
    }
    /// <summary>
    /// Ignores hits once health is zero or less, so death is flagged once. Negative damage is
    /// clamped to zero and shows no number.
    /// </summary>
    private void Damage(int damage)
	{
		if (m_Hp <= 0)
		{
			return;
		}
		else
		{
			if (damage < 0)
			{
				damage = 0;
			}

            m_Hp -= damage;

            // Only the animator flag is set here; the state change and despawn happen later
            // through OnMonsterDown, OnDeath and DeathAct.
            if (m_Hp <= 0)
            {
                m_animator.SetBool("death",true);
            }

			if (damage > 0)
			{
				Vector3 vDamagePos = m_MyTransForm.position;
				vDamagePos.y += 0.2f;
				GUIManager.Instance.AddDamageNumberUI(vDamagePos, damage.ToString());
			}
		}
	}
    
    /// <summary>
    /// Acts only when the death flag is set. It then awards a kill and the score, plays the effects
    /// and returns this body to the enemy pool.
    /// </summary>
    public void DeathAct()
    {
        if (m_animator.GetBool("death"))
        {
			// 몬스터 데스카운트
			GameManager.Instance.AddKill(true);
			GameManager.Instance.AddScore(this.GetScore());
            
		    Transform deathFx = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", m_MyTransForm.position, 
                       Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
            DeathEffect effect = deathFx.GetComponent<DeathEffect>();
            effect.SetItemKind(0);
		    AudioManager.EffectAudioPlay("voice_soldier_dead_02", 0f);
		    
		    AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0f);
		    GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
            
        }
    }

    /// <summary>
    /// Lifts the body by 0.1, capped at a height of 0.5, and shoves it 0.2 away from the player on
    /// the flat plane. For example, a height of 0.45 becomes 0.5 rather than 0.55.
    /// </summary>
    void KickUP()
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down) return;// 날아가거나 죽거나 눕는 상태인 경우 발로차는 판정 X

        Vector3 vPos = m_MyTransForm.position;
        vPos.y += 0.1f;

        if (vPos.y >= 0.5f)
        {
            vPos.y = 0.5f;
        }

        Vector3 vDir = vPos - m_playerTransForm.position;
        vDir.y = 0;
        vPos += vDir.normalized * 0.2f;
        
        m_MyTransForm.position = vPos;
        
        vPos = m_MyTransForm.position;
        vPos.y += 0.1f; // 이펙트가 발좀 위에서 생기도록 
        // The hit effect is shown 0.1 above the new position.
        ShowDamageEffect(vPos);
        ChangeState(EnemyState.Damage);
    }
    /// <summary>
    /// If the death flag is set, the body enters Death and stays there. Either way, kickdown is
    /// cleared so the Down animation can move on.
    /// </summary>
    private void OnMonsterDown()
    {
        if (m_animator.GetBool("death"))
        {
            ChangeState(EnemyState.Death);
        }
        m_animator.SetBool("kickdown",false);
        
    }
    private void OnDeath()
    {
        if(m_animator.GetBool("death"))
        DeathAct();
    }
    /// <summary>
    /// Clears the knockdown flags and returns to Idle, which immediately picks Attack or Rush.
    /// </summary>
    private void OnStandUp()
    {
        m_animator.SetBool("kickkeep" , false);
        m_animator.SetBool("kickdown" , false);
        ChangeState(EnemyState.Idle);
    }
    
    private void OnAttackStart()
    {
    }

    /// <summary>
    /// Does nothing while dying or in Death or Damage. The goal lies 0.5 from bossPos toward the
    /// player, jittered by up to 0.5 on X and Z.
    /// </summary>
    private void SetMovePosition(Vector3 bossPos)
    {
        if (m_animator.GetBool("death"))
            return;
        if (m_state == EnemyState.Death || m_state == EnemyState.Damage)
            return;
        if (player == null)
        {
            FindPlayer();
        }
        Vector3 vDir = m_playerTransForm.position - bossPos;
        vDir.y = 0;
        Vector3 distancePos = vDir.normalized * 0.5f;

        m_moveGoalPos = distancePos + bossPos;
        m_moveGoalPos.x += UnityEngine.Random.Range(-0.5f, 0.5f);
        m_moveGoalPos.z += UnityEngine.Random.Range(-0.5f, 0.5f);

        // The goal is kept within 4.9 of the world origin. For example, (4, 0, 4) has a length of
        // about 5.66 and is scaled to about (3.46, 0, 3.46).
        if (m_moveGoalPos.magnitude > 4.9f)
        {
            m_moveGoalPos = m_moveGoalPos.normalized * 4.9f;
        }
        
        
        ChangeState(EnemyState.Move);
    }
    /// <summary>
    /// Removes the body without a kill or score. In the Death state nothing happens here.
    /// </summary>
    public override void Disappear()
    {
        if (m_state != EnemyState.Death)
        {
            Vector3 vPos = m_MyTransForm.position;
            // The effect is placed at a fixed height of -0.3 rather than at the body's height.
            vPos.y = -0.3f;
            Transform deathFx = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", vPos, 
                Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
            AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0f);
            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
            
        }
    }

	/// <summary>
	/// Ignored in Bounce, Death, Down and Damage. Otherwise it only switches to Floating, where the
	/// body keeps facing the player while frozen.
	/// </summary>
	public override void oneKick(int damage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down || m_state == EnemyState.Damage) return;// 날아가거나 죽거나 눕는 상태인 경우 발로차는 판정 X
	    ChangeState(EnemyState.Floating);
	    Vector3 vPos = m_MyTransForm.position;
	    vPos.y += 0.1f;
	}
    public void kickAss(KickAssMessage kickAssMessage)
    {
        kickAssmax(kickAssMessage);
    }
	/// <summary>
	/// The guard leaves out Damage, so a hit in that state still applies damage and then calls
	/// KickUP, whose own guard has the same three states.
	/// </summary>
	public override void kickAssmax(KickAssMessage kickAssMessage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down) return;
		Damage(kickAssMessage.damage);
		KickUP();
	}
}
