/*
 * Drives a mid-boss enemy through a per-frame state machine. It walks to a fixed waiting point,
 * idles, picks a flame, thrown-soldier or dash attack by weighted roll, then retreats to the
 * waiting point and repeats. ChangeState sets the animator flags, particle effects, held props and
 * rigidbody constraints for each EnemyState. For Attack it hands off to InitAttackKind, which
 * reads m_attackKind, so callers set m_attackKind first. Update sends each frame to one Update
 * method per state, while animation events (OnGunUpEnd, OnBoomSoliderThrow, OnCloseAttackEnd,
 * OnStandUp, OnMonsterDown) move attacks and recovery forward on animation timing. Kick hits come
 * in through kickAssmax, which either shows a hit effect in place or launches the enemy into a
 * hand-integrated Bounce that ends in Down.
 */
using UnityEngine;
using MyDefine;

public class Shooter : EnemyBase
{
    //***編集可能*************start***
    public GameObject m_fireAttackObject;

    /// <summary>
    /// Soldier props shown in the right and left hand between OnBoomSoliderAppear and
    /// OnBoomSoliderThrow; the shown prop's transform gives the spawn position and rotation of the
    /// thrown soldier.
    /// </summary>
    public GameObject m_soldierBoomBulletR;
    public GameObject m_soldierBoomBulletL;
    public GameObject m_dashEffectObject;
    /// <summary>
    /// Origin of the aim vector in UpdateFire, so the flame turns toward the player from the muzzle
    /// and not from the body centre.
    /// </summary>
    public Transform m_MuzzlePoint;

    public ParticleSystem m_dashReadyEffect;
    public ParticleSystem m_closeAttackEffect;

    /// <summary>
    /// Pool key passed to BulletPool.Spawn for each thrown soldier.
    /// </summary>
    public string m_soldierBoomName;

    /// <summary>
    /// Horizontal distance at which FireRush stops chasing and switches to Fire.
    /// </summary>
    public float m_fireAttackRange = 2.8f;
    /// <summary>
    /// Base launch speeds for Bounce; KickMax divides both by one random factor in [1, 2], and
    /// UpdateBounce applies m_gravity to the vertical one each frame.
    /// </summary>
    public float m_throwSpeedXZ;
    public float m_throwSpeedYConst;
    public float m_gravity;

    /// <summary>
    /// Units per second for Dash and Retreat, applied as a direct transform step scaled by
    /// Time.deltaTime.
    /// </summary>
    public float m_dashMoveSpeed = 5f;

    /// <summary>
    /// Percent weights checked against one roll in [0, 100] in UpdateIdle, tested in the order
    /// fire, boom, dash against running sums; if they sum below 100, the rest of the range means
    /// "stay idle".
    /// </summary>
    public float m_fireAttackRate;
    public float m_boomManAttackRate;
    public float m_dashAttackRate;

    /// <summary>
    /// Horizontal distance that preempts Idle, Boom and DashWait with a close attack, and the reach
    /// used by the OnCloseAttack hit test.
    /// </summary>
    public float m_closeAttackDistance = 0.47f;
    //***編集可能***********end***

    Vector3 m_throwXZVec;
    float m_throwSpeedXZApply;
    float m_throwSpeedY;
    /// <summary>
    /// Ground position at launch or at the last touchdown; a landing bounces again only if it is
    /// more than 1 unit away from this point.
    /// </summary>
    Vector3 m_impactPoint;
    /// <summary>
    /// Target of Move and Retreat, set to (0, 0, 2) by initAppearValue.
    /// </summary>
    Vector3 m_waittingPos;

    /// <summary>
    /// Idle timer; every path into Retreat clears it, so the next Idle waits the full m_idleMaxTime
    /// before rolling an attack.
    /// </summary>
    float m_idleTime;
    float m_idleMaxTime;

    /// <summary>
    /// Sub-state inside EnemyState.Attack. The chains are FireRush to Fire, Boom alone, DashWait to
    /// Dash to DashGoal, and CloseWait to Close, which is entered from Idle, Boom or DashWait when
    /// the player comes close.
    /// </summary>
    enum AttackKind
    {
        Fire,
        FireRush,
        Boom,
        Dash,
        DashWait,
        DashGoal,
        Close,
        CloseWait,
    };
    AttackKind m_attackKind;

    /// <summary>
    /// Set to 0, so the first UpdateCloseWait frame already reaches it and switches to Close;
    /// CloseWait only plays the effect and snaps the facing for one frame.
    /// </summary>
    float m_closeAttackWaitMaxTime;
    float m_closeAttackWaitTime;
    /// <summary>
    /// Close, fire and boom damage all use the same level formula as m_attackDamage; m_dashDamage
    /// is twice that.
    /// </summary>
    float m_cloaeAttackDamage;

    float m_fireAttackMaxTime;
    float m_fireAttackTime;
    float m_fireAttackDamage;
    float m_fireAttackRotationSpeed;

    /// <summary>
    /// Soldiers to throw per Boom attack; OnBoomSoliderEnd re-triggers the throw animation until
    /// m_boomAttackCount reaches this.
    /// </summary>
    int m_boomAttackMaxCount;
    int m_boomAttackCount;
    float m_boomAttackDamage;

    float m_dashWaitTime;
    /// <summary>
    /// How long the enemy holds at the dash end point before retreating; scaled by level in
    /// initAppearValue.
    /// </summary>
    float m_dashGoalWiatMaxTime;
    Vector3 m_dashGoalPos;
    float m_dashDamage;

    /// <summary>
    /// Passed to the dialog manager when the Move walk-in finishes.
    /// </summary>
    int m_MidbossIndex;

    /// <summary>
    /// Spawn-time setup; it must run before Update because it derives all level-scaled values and
    /// enters Move. At level 1: idle wait 1 s, 2 throws, dash hold 2 s. At level 5: idle 0.6 s, 2 +
    /// 5/4 = 3 throws (integer division), dash hold 1.6 s.
    /// </summary>
    public void initAppearValue(Quaternion rot, Vector3 pos, int lv, int midbossIndex)
    {
        m_MyTransForm.rotation = rot;
        m_MyTransForm.position = pos;


        m_level = lv;

        m_waittingPos = Vector3.zero;
        m_waittingPos.z = 2f;

        m_idleTime = 0f;
        // Idle wait drops 0.1 s per level and clamps at 0 from level 11 on, so from then on an
        // attack is rolled on the first Idle frame.
        m_idleMaxTime = 1f - (m_level - 1.0f) / 10f;
        if (m_idleMaxTime < 0f)
        {
            m_idleMaxTime = 0f;
        }


        // HP grows linearly with level; the int cast truncates any fraction from m_hpAdd.
        m_MaxHp = (int)(m_hpBase + ((m_level - 1) * m_hpAdd));
        m_attackDamage = m_attBase + ((m_level - 1f) * m_attAdd);

        m_Hp = m_MaxHp;


        m_closeAttackWaitMaxTime = 0f;
        m_cloaeAttackDamage = m_attBase + ((m_level - 1f) * m_attAdd);

        m_fireAttackMaxTime = 1f;
        m_fireAttackDamage = m_attBase + ((m_level - 1f) * m_attAdd);
        m_fireAttackRotationSpeed = 5f;

        // Adds one throw every 4 levels and caps at 8, reached at level 24.
        m_boomAttackMaxCount = 2 + (m_level / 4);
        if (m_boomAttackMaxCount > 8)
        {
            m_boomAttackMaxCount = 8;
        }
        m_boomAttackDamage = m_attBase + ((m_level - 1f) * m_attAdd);

        // Dash hold drops 0.1 s per level; level 16 gives exactly 0.5, and higher levels clamp to
        // 0.5.
        m_dashGoalWiatMaxTime = 2.0f - (m_level - 1.0f) / (10f);
        if (m_dashGoalWiatMaxTime < 0.5f)
        {
            m_dashGoalWiatMaxTime = 0.5f;
        }
        m_dashDamage = 2f * (m_attBase + ((m_level - 1f) * m_attAdd));

        m_bMidBoss = true;

        m_bDisappear = false;

        // Starts the walk toward m_waittingPos; UpdateMove switches to Idle on arrival.
        this.ChangeState(EnemyState.Move);

        m_MidbossIndex = midbossIndex;
    }


    /// <summary>
    /// Applies one EnemyState's animator flags, effects, props, collider and constraints, then
    /// records it in m_state. Because m_state is written after the switch, InitAttackKind still
    /// sees the previous state while it runs.
    /// </summary>
    public override void ChangeState(EnemyState state)
    {
        switch (state)
        {
            case EnemyState.Move:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("closeattack", false);

                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                // Freezing Y and rotation keeps the rigidbody on the ground plane; Down and Death
                // also freeze X and Z so the body cannot be pushed while it is lying down.
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_CapsuleCollider.enabled = true;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_dashEffectObject.SetActive(false);
                break;
            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("closeattack", false);

                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_CapsuleCollider.enabled = true;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_dashEffectObject.SetActive(false);
                break;
            // Only kickdown is cleared here; InitAttackKind sets the other flags per attack kind,
            // so m_attackKind must already name the attack to start.
            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                this.InitAttackKind();
                break;
            // Retreat reuses the dash animation and dash effect object while it moves back in
            // UpdateRetreat.
            case EnemyState.Retreat:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("closeattack", false);
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_CapsuleCollider.enabled = true;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_animator.SetBool("dash", true);
                m_dashEffectObject.SetActive(true);
                break;
            case EnemyState.Bounce:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("closeattack", false);
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                // Bounce position is written by UpdateBounce each frame, so leftover physics
                // velocity is cleared; the collider is not changed here.
                m_rb.velocity = new Vector3(0f, 0f, 0f);
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_dashEffectObject.SetActive(false);
                break;
            case EnemyState.Down:
                // Down clears kickkeep (set in KickMax) and raises kickdown; OnStandUp or
                // OnMonsterDown later leave this state.
                m_animator.SetBool("kickkeep", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("closeattack", false);
                m_animator.SetBool("kickdown", true);
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                m_rb.velocity = new Vector3(0f, 0f, 0f);
                m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_dashEffectObject.SetActive(false);
                break;
            case EnemyState.Death:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", false);
                m_animator.SetBool("boom", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("closeattack", false);
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                m_rb.velocity = new Vector3(0f, 0f, 0f);
                m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_dashEffectObject.SetActive(false);
                break;
        }

        m_state = state;

        Debug.Log(m_state);
        if (m_state == EnemyState.Attack)
        {
            Debug.Log(m_attackKind);
        }
    }

    /// <summary>
    /// Sets up the attack sub-state named by m_attackKind. Each case resets its own timer or
    /// counter and toggles the effects it needs, so re-entering the same kind restarts it.
    /// </summary>
    private void InitAttackKind()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        // Flat direction to the player, used only by CloseWait and Close to snap the facing at
        // once.
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        switch (m_attackKind)
        {
            // FireRush keeps the move animation; UpdateFireRush steers through rigidbody velocity
            // until within m_fireAttackRange.
            case AttackKind.FireRush:
                m_animator.SetBool("move", true);
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_CapsuleCollider.enabled = true;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                break;
            case AttackKind.Fire:
                m_animator.SetBool("move", false);
                m_animator.SetBool("shoot", true);
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_CapsuleCollider.enabled = true;
                // The flame stays off here; the gun-raise animation fires OnGunUpEnd, which turns
                // it on and lets UpdateFire start counting.
                m_fireAttackTime = 0f;
                m_fireAttackObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                AudioManager.EffectAudioPlay("effect_shooter_load");

                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                break;
            case AttackKind.Boom:
                m_animator.SetBool("move", false);
                m_animator.SetBool("boom", true);
                // Count reset plus trigger starts the first throw cycle; each cycle ends in
                // OnBoomSoliderEnd, which either re-triggers or retreats.
                m_animator.SetTrigger("boomattack");
                m_CapsuleCollider.enabled = true;
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_boomAttackCount = 0;
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }

                if (m_closeAttackEffect.isPlaying)
                {
                    m_closeAttackEffect.Stop();
                }

                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;
            case AttackKind.DashWait:
                {
                    m_animator.SetBool("move", false);
                    m_animator.SetBool("dash", true);
                    m_dashEffectObject.SetActive(true);
                    // The charge timer restarts; UpdateDashWait dashes after 2 s unless the player
                    // comes close first.
                    m_dashWaitTime = 0f;
                    m_CapsuleCollider.enabled = true;
                    m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                    m_dashReadyEffect.Play();
                    if (m_closeAttackEffect.isPlaying)
                    {
                        m_closeAttackEffect.Stop();
                    }
                    break;
                }
            case AttackKind.Dash:
                {
                    m_animator.SetBool("move", false);
                    m_animator.SetBool("dash", true);
                    m_dashEffectObject.SetActive(true);
                    m_CapsuleCollider.enabled = true;
                    m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                    if (player == null)
                    {
                        this.FindPlayer();
                    }
                    // The goal is captured once here, so the dash runs to where the player stood
                    // at its start and does not follow them.
                    m_dashGoalPos = m_playerTransForm.position;
                    m_dashGoalPos.y = 0f;

                    if (m_dashReadyEffect.isPlaying)
                    {
                        m_dashReadyEffect.Stop();
                    }

                    if (m_closeAttackEffect.isPlaying)
                    {
                        m_closeAttackEffect.Stop();
                    }
                    break;
                }
            case AttackKind.DashGoal:
                {
                    m_animator.SetBool("move", false);
                    m_animator.SetBool("dash", false);
                    m_dashEffectObject.SetActive(false);
                    m_CapsuleCollider.enabled = true;
                    m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                    // DashGoal reuses m_dashWaitTime as its hold timer against
                    // m_dashGoalWiatMaxTime.
                    m_dashWaitTime = 0f;
                    if (m_dashReadyEffect.isPlaying)
                    {
                        m_dashReadyEffect.Stop();
                    }

                    if (m_closeAttackEffect.isPlaying)
                    {
                        m_closeAttackEffect.Stop();
                    }

                    break;
                }
            case AttackKind.CloseWait:
                m_animator.SetBool("move", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("boom", false);
                m_fireAttackObject.SetActive(false);
                m_dashEffectObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_CapsuleCollider.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

                m_MyTransForm.rotation = Quaternion.LookRotation(vec);

                m_closeAttackWaitTime = 0f;
                if (m_dashReadyEffect.isPlaying)
                {
                    m_dashReadyEffect.Stop();
                }
                // Effect plays for the one-frame windup; Close then starts the swing animation,
                // whose events deal damage and end the attack.
                m_closeAttackEffect.Play();
                break;
            case AttackKind.Close:
                m_animator.SetBool("move", false);
                m_animator.SetBool("dash", false);
                m_animator.SetBool("boom", false);
                m_fireAttackObject.SetActive(false);
                m_dashEffectObject.SetActive(false);
                m_soldierBoomBulletR.SetActive(false);
                m_soldierBoomBulletL.SetActive(false);
                m_CapsuleCollider.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_MyTransForm.rotation = Quaternion.LookRotation(vec);
                m_animator.SetBool("closeattack", true);
                AudioManager.EffectAudioPlay("effect_boss_m_arm_swish");
                break;
        }
    }

    /// <summary>
    /// While a boss warning is up, a living mid-boss is removed unless the player character is in
    /// Fever; otherwise a pending m_bDisappear also removes it before any state update.
    /// </summary>
    void Update()
    {
        if (GameManager.Instance.BossWarnning == true && !m_animator.GetBool("death") && GameManager.m_Character.CharState != CharacterState.Fever)
        {
            this.Disappear();
        }
		else {
			if (m_bDisappear) {
				Disappear ();
				return;
			}

			switch (m_state) {
			case EnemyState.Move:
				this.UpdateMove ();
				break;
			case EnemyState.Idle:
				this.UpdateIdle ();
				break;
			case EnemyState.Attack:
				this.UpdateAttack ();
				break;
			case EnemyState.Retreat:
				this.UpdateRetreat ();
				break;
			case EnemyState.Bounce:
				this.UpdateBounce ();
				break;
			case EnemyState.Down:
				// Down and Death go to the same handler; the way out of Down comes from the
				// OnStandUp and OnMonsterDown animation events.
				this.UpdateHoding ();
				break;
			case EnemyState.Death:
				this.UpdateHoding ();
				break;
			}
		}

        
    }

    /// <summary>
    /// Integrates the kick launch by hand: horizontal step = speed × dt along m_throwXZVec,
    /// vertical step = v·dt − ½·g·dt², then v −= g·dt. With v = 4, g = 10, dt = 0.02, the rise is
    /// 0.078 and v becomes 3.8.
    /// </summary>
    private void UpdateBounce()
    {
        Vector3 nowPos = m_MyTransForm.position;

        float speedStep = Time.deltaTime * m_throwSpeedXZApply;
        Vector3 moveVec = m_throwXZVec * speedStep;

        nowPos += moveVec;

        float y = (m_throwSpeedY * Time.deltaTime) - (0.5f * m_gravity * Time.deltaTime * Time.deltaTime);
        m_throwSpeedY = m_throwSpeedY - (m_gravity * Time.deltaTime);

        nowPos.y += y;
        // On touching ground, a landing more than 1 unit from the last impact with z ≥ 0 bounces
        // again at half the base vertical speed and two-thirds of the current horizontal speed; a
        // short hop or z < 0 ends in Down.
        if (nowPos.y <= 0f)
        {
            nowPos.y = 0f;
            if ((m_impactPoint - nowPos).magnitude > 1f)
            {
                if (nowPos.z < 0f)
                {
                    this.ChangeState(EnemyState.Down);
                }
                else
                {
                    m_throwSpeedY = m_throwSpeedYConst / 2f;
                    m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;

                    m_impactPoint = nowPos;
                }
            }
            else
            {
                this.ChangeState(EnemyState.Down);
            }
        }
        m_MyTransForm.position = nowPos;
        // Clears physics velocity so only the hand-written position moves the body.
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }

    /// <summary>
    /// Sends Attack frames to the handler of the current sub-state; transitions are made by those
    /// handlers setting m_attackKind and calling ChangeState(Attack).
    /// </summary>
    private void UpdateAttack()
    {
        switch (m_attackKind)
        {
            case AttackKind.FireRush:
                this.UpdateFireRush();
                break;
            case AttackKind.Fire:
                this.UpdateFire();
                break;
            case AttackKind.Boom:
                this.UpdateBoom();
                break;
            case AttackKind.DashWait:
                this.UpdateDashWait();
                break;
            case AttackKind.Dash:
                this.UpdateDash();
                break;
            case AttackKind.DashGoal:
                this.UpdateDashGoal();
                break;
            case AttackKind.CloseWait:
                this.UpdateCloseWait();
                break;
            case AttackKind.Close:
                this.UpdateClose();
                break;
        }
    }
    /// <summary>
    /// Moves straight toward m_waittingPos at m_dashMoveSpeed and snaps onto it when the step would
    /// overshoot. With 0.05 left, speed 5 and dt 0.02, the step 0.1 ≥ 0.05, so it lands exactly and
    /// goes Idle.
    /// </summary>
    private void UpdateRetreat()
    {
        Vector3 vec = (m_waittingPos - m_MyTransForm.position);
        vec.y = 0f;

        Vector3 velo = vec.normalized * m_dashMoveSpeed * Time.deltaTime;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (velo.magnitude >= vec.magnitude)
        {
            velo = m_waittingPos;
            m_MyTransForm.position = velo;
            this.ChangeState(EnemyState.Idle);
        }
        else
        {
            velo += m_MyTransForm.position;
            m_MyTransForm.position = velo;
            m_rb.velocity = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// Only keeps facing the player while the swing plays; damage and exit come from OnCloseAttack
    /// and OnCloseAttackEnd.
    /// </summary>
    private void UpdateClose()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;
        m_MyTransForm.rotation = Quaternion.LookRotation(vec);
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    private void UpdateCloseWait()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);


        // With m_closeAttackWaitMaxTime at 0 this is met on the first frame.
        m_closeAttackWaitTime = m_closeAttackWaitTime + Time.deltaTime;

        if (m_closeAttackWaitTime >= m_closeAttackWaitMaxTime)
        {
            m_attackKind = AttackKind.Close;
            this.ChangeState(EnemyState.Attack);
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Throws are driven entirely by animation events; each frame here only turns toward the player
    /// and checks whether a close attack should cut the throw sequence short.
    /// </summary>
    private void UpdateBoom()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (vec.magnitude <= m_closeAttackDistance)
        {
            m_attackKind = AttackKind.CloseWait;
            this.ChangeState(EnemyState.Attack);
            return;
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Holds still at the dash end point, then retreats once the level-scaled hold time has passed.
    /// </summary>
    private void UpdateDashGoal()
    {
        m_dashWaitTime += Time.deltaTime;
        if (m_dashWaitTime >= m_dashGoalWiatMaxTime)
        {
            m_idleTime = 0f;
            this.ChangeState(EnemyState.Retreat);
            return;
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Same overshoot-snap stepping as UpdateRetreat, toward the stored dash goal; contact with the
    /// player is handled in the collision callbacks, which end the dash early.
    /// </summary>
    private void UpdateDash()
    {
        Vector3 vec = (m_dashGoalPos - m_MyTransForm.position);
        vec.y = 0f;

        Vector3 velo = vec.normalized * m_dashMoveSpeed * Time.deltaTime;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (velo.magnitude >= vec.magnitude)
        {
            velo = m_dashGoalPos;
            m_MyTransForm.position = velo;
            m_attackKind = AttackKind.DashGoal;
            this.ChangeState(EnemyState.Attack);
        }
        else
        {
            velo += m_MyTransForm.position;
            m_MyTransForm.position = velo;
            m_rb.velocity = new Vector3(0f, 0f, 0f);
        }
    }
    /// <summary>
    /// The charge before a dash is a fixed 2 s that does not scale with level; a player inside
    /// m_closeAttackDistance cancels it into CloseWait.
    /// </summary>
    private void UpdateDashWait()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);


        if (vec.magnitude <= m_closeAttackDistance)
        {
            m_attackKind = AttackKind.CloseWait;
            this.ChangeState(EnemyState.Attack);
            return;
        }


        m_dashWaitTime += Time.deltaTime;
       if (m_dashWaitTime >= 2f)
        {
            m_attackKind = AttackKind.Dash;
            this.ChangeState(EnemyState.Attack);
            return;
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Turns smoothly toward the player with a Lerp factor of dt × 5. The timer only runs once the
    /// flame is active, so the attack lasts the gun-raise animation plus m_fireAttackMaxTime (1 s).
    /// </summary>
    private void UpdateFire()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MuzzlePoint.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.Lerp(m_MyTransForm.rotation, Quaternion.LookRotation(vec), Time.deltaTime * m_fireAttackRotationSpeed);


        if (m_fireAttackObject.activeSelf == true)
        {
            m_fireAttackTime += Time.deltaTime;
            if (m_fireAttackTime >= m_fireAttackMaxTime)
            {
                AudioManager.EffectAudioPlay("effect_shooter_load");
                m_fireAttackObject.SetActive(false);
                m_idleTime = 0f;
                this.ChangeState(EnemyState.Retreat);
                return;
            }
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Chases with rigidbody velocity, so m_normalMoveSpeed is a per-second speed and is not scaled
    /// by deltaTime here, unlike in UpdateMove.
    /// </summary>
    private void UpdateFireRush()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (vec.magnitude <= m_fireAttackRange)
        {
            m_attackKind = AttackKind.Fire;
            m_rb.velocity = new Vector3(0f, 0f, 0f);
            this.ChangeState(EnemyState.Attack);
            return;
        }

        Vector3 velo = vec.normalized * m_normalMoveSpeed;
        m_rb.velocity = velo;
    }
    /// <summary>
    /// Faces the player, prefers a close attack when near, and otherwise rolls an attack each time
    /// m_idleTime reaches m_idleMaxTime.
    /// </summary>
    private void UpdateIdle()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        vec.y = 0f;

        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (vec.magnitude <= m_closeAttackDistance)
        {
            m_attackKind = AttackKind.CloseWait;
            this.ChangeState(EnemyState.Attack);
            return;
        }



        m_idleTime += Time.deltaTime;
        if (m_idleTime >= m_idleMaxTime)
        {
            float rate = 0;
            // Example with weights 30/30/40: a roll of 45 misses fire (≤ 30), hits boom (≤ 60) and
            // starts Boom; a roll of 95 falls to DashWait (≤ 100).
            float attackRand = Random.Range(0f, 100f);

            if (m_fireAttackRate > 0f)
            {
                if (attackRand <= m_fireAttackRate)
                {
                    m_attackKind = AttackKind.FireRush;
                    this.ChangeState(EnemyState.Attack);
                    return;
                }
            }
            rate += m_fireAttackRate;


            if (m_boomManAttackRate > 0f)
            {
                if (attackRand <= m_boomManAttackRate + rate)
                {
                    m_attackKind = AttackKind.Boom;
                    this.ChangeState(EnemyState.Attack);
                    return;
                }
            }
            rate += m_boomManAttackRate;


            if (m_dashAttackRate > 0f)
            {
                if (attackRand <= m_dashAttackRate + rate)
                {
                    m_attackKind = AttackKind.DashWait;
                    this.ChangeState(EnemyState.Attack);
                    return;
                }
            }
            // No attack was chosen, so the timer restarts and a new roll comes after another full
            // idle wait.
            m_idleTime = 0f;
        }
        m_rb.velocity = new Vector3(0f, 0f, 0f);
    }
    /// <summary>
    /// Walks in to m_waittingPos by direct transform steps; arrival snaps the position, enters Idle
    /// and asks the dialog manager for this mid-boss's stage event.
    /// </summary>
    private void UpdateMove()
    {
        Vector3 vec = (m_waittingPos - m_MyTransForm.position);
        vec.y = 0f;

        Vector3 velo = vec.normalized * m_normalMoveSpeed * Time.deltaTime;
        m_MyTransForm.rotation = Quaternion.LookRotation(vec);

        if (velo.magnitude >= vec.magnitude)
        {
            velo = m_waittingPos;
            m_MyTransForm.position = velo;
            m_idleTime = 0f;
            this.ChangeState(EnemyState.Idle);
            // ダイアログ呼出
            DialogEventManager.Instance.CheckDialogEventWithMidBoss(GameData.stageLevel,m_MidbossIndex);
        }
        else
        {
            velo += m_MyTransForm.position;
            m_MyTransForm.position = velo;
            m_rb.velocity = new Vector3(0f, 0f, 0f);
        }
    }


    /// <summary>
    /// Final removal of a killed mid-boss, run only while the death flag is set: drops items,
    /// spawns the death effect, plays sounds, returns this object to the enemy pool and lowers
    /// MidBossCount.
    /// </summary>
    public void DeathAct()
    {
        
        if (m_animator.GetBool("death"))
        {
            this.DropItem();
            Transform effect = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", m_MyTransForm.position, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));
            AudioManager.EffectAudioPlay("voice_death_midboss");
            AudioManager.EffectAudioPlay("effect_explosion_normal_02");

            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
            GameManager.Instance.MidBossCount = GameManager.Instance.MidBossCount - 1;
        }
    }

    /// <summary>
    /// Lowers HP only while the enemy is alive. Negative damage is clamped to 0, HP at or below 0
    /// raises the death flag, and only a positive hit shows a floating number 0.38 above the body.
    /// </summary>
    void Damage(int damage)
    {
        if (m_Hp > 0)
        {
            if (damage < 0)
            {
                damage = 0;
            }
            m_Hp -= damage;

            if (m_Hp <= 0)
            {
                m_animator.SetBool("death", true);
            }
            if (damage > 0)
            {
                Vector3 pos = m_MyTransForm.position;
                pos.y += 0.38f;
                GUIManager.Instance.AddDamageNumberUI(pos, damage.ToString());
            }
        }
    }

    /// <summary>
    /// Ground-kick reaction: no launch. Vertical speed is cleared and the hit effect shows halfway
    /// between enemy and player (vec.normalized × magnitude / 2 is vec / 2), 0.15 above the ground.
    /// </summary>
    void KickUP()
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 effectVec = m_MyTransForm.position;

        m_throwSpeedY = 0f;


        Vector3 vec = m_playerTransForm.position - effectVec;
        vec.y = 0f;

        effectVec += vec.normalized * vec.magnitude / 2f;
        effectVec.y += 0.15f;

        ShowDamageEffect(effectVec);
        
    }

    /// <summary>
    /// Launch reaction: builds the bounce direction and speeds, faces against the flight and enters
    /// Bounce. It is skipped while already bouncing, dead, or lying down with the death flag set.
    /// </summary>
    void KickMax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || (m_animator.GetBool("death") && m_state == EnemyState.Down))
        {
            return;
        }
        m_animator.SetBool("kickkeep", true);
        Vector3 vec = m_MyTransForm.position - kickAssMessage.position;
        vec.y = 0f;
        // Sideways motion is cut to an eighth and z is forced to at least 0.1, so the flight
        // always heads toward +z. An offset of (4, 0, −2) becomes (0.5, 0, 0.1), normalized to
        // about (0.98, 0, 0.2).
        vec.x = vec.x / 8f;
        if (vec.z <= 0f)
        {
            vec.z = 0.1f;
        }
        m_throwXZVec = vec.normalized;
        float fur = 1f;
        float ran = Random.Range(1, 2f);
        // A shared random divisor in [1, 2] scales both speeds together; with m_throwSpeedXZ 10
        // and a roll of 1.6, the horizontal speed is 6.25.
        m_throwSpeedXZApply = m_throwSpeedXZ / ran * fur;
        m_throwSpeedY = m_throwSpeedYConst / ran;
        Quaternion lookRot = Quaternion.LookRotation(vec * -1f);
        m_MyTransForm.rotation = lookRot;
        // The launch point counts as the first impact, so the first landing must be more than 1
        // unit away to bounce again.
        m_impactPoint = m_MyTransForm.position;
        Vector3 effectVec = m_MyTransForm.position;
        effectVec.y += 0.15f;

        ShowDamageEffect(effectVec);
        ChangeState(EnemyState.Bounce);
    }

    /// <summary>
    /// Animation event when the body hits the floor: a dead enemy moves to Death, whose OnDeath
    /// event then removes it; kickdown is cleared either way.
    /// </summary>
    void OnMonsterDown()
    {
        AudioManager.EffectAudioPlay("effect_grenader_death_fall");
        if (m_animator.GetBool("death"))
        {
            this.ChangeState(EnemyState.Death);
        }
        m_animator.SetBool("kickdown", false);
    }

    void OnDeath()
    {
        if (m_animator.GetBool("death") && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }

    /// <summary>
    /// Animation event that ends Down; the idle timer is cleared so the next attack waits a full
    /// idle period.
    /// </summary>
    void OnStandUp()
    {
        m_animator.SetBool("kickkeep", false);
        m_animator.SetBool("kickdown", false);
        m_idleTime = 0f;
        this.ChangeState(EnemyState.Idle);

    }
    /// <summary>
    /// Shows the soldier prop in the right hand for 0 and the left hand for 1; any other value
    /// hides both.
    /// </summary>
    void OnBoomSoliderAppear(int num)
    {
        m_soldierBoomBulletR.SetActive(false);
        m_soldierBoomBulletL.SetActive(false);

        if (num == 0)
        {
            m_soldierBoomBulletR.SetActive(true);
        }
        else if (num == 1)
        {
            m_soldierBoomBulletL.SetActive(true);
        }
    }

    /// <summary>
    /// Hides the held prop and spawns a pooled soldier from its transform, aimed at the player's
    /// position with an offset of Random.Range(0, 0.5) − 0.25, that is ±0.25 on x and z, and y
    /// −0.01. The throw count rises for every call, whatever num is.
    /// </summary>
    void OnBoomSoliderThrow(int num)
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        m_soldierBoomBulletR.SetActive(false);
        m_soldierBoomBulletL.SetActive(false);

        if (num == 0)
        {
            Vector3 pos = m_playerTransForm.position;

            float randX = Random.Range(0f, 0.5f) - (0.5f / 2f);
            float randZ = Random.Range(0f, 0.5f) - (0.5f / 2f);
            pos.x += randX;
            pos.z += randZ;
            pos.y = -0.01f;

            Transform heldBoom = m_soldierBoomBulletR.transform;
            Quaternion rot = heldBoom.rotation;
            Transform boomTrans = GameManager.Instance.BulletPool.Spawn(m_soldierBoomName, heldBoom.position, rot);
            boomTrans.gameObject.SetActive(true);

            BoomSoliderMovement boomSoliderMovement = boomTrans.GetComponent<BoomSoliderMovement>();
            boomSoliderMovement.Launcher(pos);
            boomSoliderMovement.SetDamageValue(this.m_boomAttackDamage);
        }
        else if (num == 1)
        {
            Vector3 pos = m_playerTransForm.position;

            float randX = Random.Range(0f, 0.5f) - (0.5f / 2f);
            float randZ = Random.Range(0f, 0.5f) - (0.5f / 2f);
            pos.x += randX;
            pos.z += randZ;
            pos.y = -0.01f;

            Transform heldBoom = m_soldierBoomBulletL.transform;
            Quaternion rot = heldBoom.rotation;
            Transform boomTrans = GameManager.Instance.BulletPool.Spawn(m_soldierBoomName, heldBoom.position, rot);
            boomTrans.gameObject.SetActive(true);

            BoomSoliderMovement boomSoliderMovement = boomTrans.GetComponent<BoomSoliderMovement>();
            boomSoliderMovement.Launcher(pos);
            boomSoliderMovement.SetDamageValue(this.m_boomAttackDamage);
        }
        m_boomAttackCount = m_boomAttackCount + 1;
    }

    /// <summary>
    /// End of one throw cycle. With m_boomAttackMaxCount 3, this re-triggers boomattack after the
    /// first and second throws and retreats after the third; a dead enemy stops the loop.
    /// </summary>
    void OnBoomSoliderEnd(int num)
    {
        m_soldierBoomBulletR.SetActive(false);
        m_soldierBoomBulletL.SetActive(false);

        if (m_animator.GetBool("death") || m_state == EnemyState.Death)
        {
            return;
        }

        if (m_boomAttackCount >= m_boomAttackMaxCount)
        {
            m_idleTime = 0f;
            this.ChangeState(EnemyState.Retreat);
        }
        else
        {
            m_animator.SetTrigger("boomattack");
        }
    }

    /// <summary>
    /// Animation event at the top of the gun raise: turns the flame on and passes its damage
    /// through SendMessage, which also starts the timer in UpdateFire.
    /// </summary>
    void OnGunUpEnd()
    {
        m_fireAttackObject.SetActive(true);
        m_fireAttackObject.SendMessage("InitAttack", m_fireAttackDamage, SendMessageOptions.DontRequireReceiver);
        AudioManager.EffectAudioPlay("effect_boss_m_flameshot");
    }

    void OnCloseAttack()
    {
        if (player == null)
        {
            this.FindPlayer();
        }
        Vector3 vec = (m_playerTransForm.position - m_MyTransForm.position);
        float angle = Vector3.Angle(m_MyTransForm.forward, vec);
        // The hit lands only inside m_closeAttackDistance and within 90° of the forward vector;
        // vec is not flattened, so height difference counts toward the distance.
        if ((vec.magnitude <= m_closeAttackDistance) && (angle <= (180f/2f)))
        { 
            GameManager.m_Character.SendMessage("SetDamage", (int)m_cloaeAttackDamage, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Animation event closing the swing: returns to Retreat unless the enemy died during it.
    /// </summary>
    void OnCloseAttackEnd()
    {
        if (m_animator.GetBool("death") || m_state == EnemyState.Death)
        {
            return;
        }
        m_animator.SetBool("closeattack", false);
        m_idleTime = 0f;
        this.ChangeState(EnemyState.Retreat);
    }

    public override void oneKick(int damage)
    {
    }

    /// <summary>
    /// Entry point for kick hits, ignored while bouncing or dead. Damage is applied first, so a
    /// lethal ground kick launches the enemy through KickMax and does not take the KickUP path.
    /// </summary>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        this.Damage(kickAssMessage.damage);
        if (kickAssMessage.kind == DefineSkill.kick_ground && m_animator.GetBool("death") == false)
        {
            this.KickUP();
        }
        else
        {
            this.KickMax(kickAssMessage);
        }
    }

    /// <summary>
    /// Removes the mid-boss at once: the explosion effect and sound play only outside Death and
    /// Idle, then MidBossCount is lowered and the object goes back to the enemy pool.
    /// </summary>
    public override void Disappear()
    {
        if (m_state != EnemyState.Death && m_state != EnemyState.Idle)
        {
            Vector3 effectPos = m_MyTransForm.position;
            effectPos.y = -0.3f;
            Transform effect = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", effectPos, Quaternion.Euler(new Vector3(-90f, 0f, 0f)));

            AudioManager.EffectAudioPlay("effect_explosion_normal_02");
        }

        GameManager.Instance.MidBossCount = GameManager.Instance.MidBossCount - 1;
        GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);

    }

    /// <summary>
    /// A dash that touches the player deals m_dashDamage once and switches to Retreat; the state
    /// change makes later contact frames fail the Dash check.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {

        if (m_state == EnemyState.Attack && m_attackKind == AttackKind.Dash &&
            collision.collider.CompareTag("Player") && m_animator.GetBool("death") == false)
        {
            if (m_animator.GetBool("death") || m_state == EnemyState.Death)
            {
                return;
            }
			collision.collider.SendMessage("SetDamage", m_dashDamage, SendMessageOptions.DontRequireReceiver);

            m_idleTime = 0f;
            this.ChangeState(EnemyState.Retreat);
        }
    }

    /// <summary>
    /// Same dash hit as OnCollisionEnter, for contact that began before the dash started and so
    /// raises no new Enter event.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (m_state == EnemyState.Attack && m_attackKind == AttackKind.Dash &&
            collision.collider.CompareTag("Player") && m_animator.GetBool("death") == false)
        {
            if (m_animator.GetBool("death") || m_state == EnemyState.Death)
            {
                return;
            }

            collision.collider.SendMessage("SetDamage", m_dashDamage, SendMessageOptions.DontRequireReceiver);

            m_idleTime = 0f;
            this.ChangeState(EnemyState.Retreat);
        }
    }
};
