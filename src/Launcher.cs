/*
 * Drives a ranged enemy through a state machine. It walks in along a waypoint path, holds a spot
 * in front of the character's z limit and fires pooled bullets at the player. It reacts to kicks
 * by being knocked up, launched into a bouncing arc, knocked down, standing up or dying.
 * ChangeState applies each state's animator flags, rigidbody settings and trail toggle, then
 * stores m_state, and Update dispatches on m_state every frame. OnAttack, OnAttackEnd,
 * OnMonsterDown, OnDeath and OnStandUp are not called inside the class, so some transitions depend
 * on outside timing. Airborne motion is integrated by hand on the transform while the rigidbody
 * velocity is kept at zero.
 */
using UnityEngine;
using MyDefine;

/// <summary>
/// Members used but not declared here, such as m_animator, m_rb, m_state, m_MyTransForm and the
/// move speeds, are inherited from EnemyBase.
/// </summary>
public class Launcher : EnemyBase
{
    /// <summary>
    /// Pool key passed to BulletPool.Spawn in OnAttack; the spawned object must carry a
    /// RocketMovement component, because OnAttack calls it without a null check.
    /// </summary>
    [SerializeField]
    [Header("총알 프리펩")]
    public string bulletName;

    /// <summary>
    /// Only the spawn position of each bullet comes from here; its rotation comes from the enemy's
    /// forward instead.
    /// </summary>
    [SerializeField]
    [Header("총알 시작 위치")]
    private Transform muzzlePoint;

    /// <summary>
    /// Name handed to AudioManager.EffectAudioPlay once per shot.
    /// </summary>
    [SerializeField]
    [Header("발사 사운드")]
    private string fireSoundName;

    [SerializeField]
    [Header("발사 이펙트")]
    private ParticleSystem fireEffect;

    /// <summary>
    /// Hidden with the renderer during AppearWait and shown again on AppearMove; no other state
    /// toggles it.
    /// </summary>
    [SerializeField]
    GameObject m_weapon;

    /// <summary>
    /// Toggled together with m_weapon, and only by the two appear states.
    /// </summary>
    [SerializeField]
    GameObject m_shadow;

    /// <summary>
    /// Sampled by OnAnimatorMove at 0 to 2 seconds into the attack cycle; its value scales the
    /// forward z step taken while attacking.
    /// </summary>
    [SerializeField]
    AnimationCurve m_AttackMoveCurve;
    /// <summary>
    ///투척 이펙트
    /// </summary>
    [SerializeField]
    TrailRenderer throwTrailEffect;
    /// <summary>
    ///투척시 x,z축 속력
    /// </summary>
    public float m_throwSpeedXZ;
    /// <summary>
    ///투척시 y축 수평 속력
    /// </summary>
    public float m_throwSpeedYConst;
    /// <summary>
    ///투척시 중력
    /// </summary>
    public float m_gravity;

    /// <summary>
    ///투척시 x,z축 속력 계산된
    /// </summary>
    Vector3 m_throwXZVec;
    /// <summary>
    /// 투척시 x축 속력 계산된 값
    /// </summary>
    float m_throwSpeedXZApply;
    /// <summary>
    ///투척시 y축 수평 속력
    /// </summary>
    float m_throwSpeedY;
    /// <summary>
    ///투척시 y==0 지점 벡터
    /// </summary>
    Vector3 m_impactPoint;

    /// <summary>
    /// 공격 대기 시간
    /// </summary>
    float m_attackTime;

    /// <summary>
    /// Seconds into the current attack cycle for m_AttackMoveCurve; reset on entering Attack and
    /// wrapped back to 0 after 2 seconds.
    /// </summary>
    float m_AttackDeltaTime;
    Vector3 m_reteatPos;
    /// <summary>
    /// Retreat target, set to the current position on entering Attack; UpdateAttack replaces its z
    /// with the character's limit minus 0.8, and UpdateRetreat stops once the enemy's z passes it.
    /// A retreat started from Idle uses whatever value was last stored.
    /// </summary>
    Vector3 m_attackPos;
    public override void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level, int pathId)
    {
        base.initAppearValue(pos, basePos, fAngle, appearZ, appearKind, appearChar, level, pathId);
        m_attackTime = 0;
    }

    /// <summary>
    /// Every listed case zeroes the rigidbody velocity. m_state is assigned only after the switch,
    /// so inside a case it still holds the previous state. A state with no case only updates
    /// m_state.
    /// </summary>
    public override void ChangeState(EnemyState state)
    {
        switch (state)
        {
            case EnemyState.AppearWait:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                // Freezing only Y lets the rigidbody slide on the ground plane; states that stand
                // still or are moved by hand freeze all position axes instead.
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

                // While waiting to appear, the enemy is invisible and its collider is off, so
                // physics contacts can't reach it.
                m_rendererObject.SetActive(false);
                m_weapon.SetActive(false);
                m_shadow.SetActive(false);
                m_CapsuleCollider.enabled = false;
                break;

            case EnemyState.AppearMove:
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

                m_rendererObject.SetActive(true);
                m_weapon.SetActive(true);
                m_shadow.SetActive(true);
                m_CapsuleCollider.enabled = true;
                // Positive appear kinds announce the entrance with a pooled smoke effect and a
                // sound; zero or negative kinds appear silently.
                if (m_appearKind > 0) { 
                GameManager.Instance.EtcPool.Spawn("fx_smoke", m_MyTransForm.position, Quaternion.identity);
                AudioManager.EffectAudioPlay("effect_smoke");

                }
                break;

            case EnemyState.Death:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY;
                // The trail is enabled only on Bounce; the other states that touch it switch it
                // off.
                throwTrailEffect.enabled = false;
                break;

            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                throwTrailEffect.enabled = false;

                m_attackTime = 0;
                break;

            case EnemyState.Move:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;

            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", true);

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY;

                // Entering Attack restarts the attack-motion clock and anchors m_attackPos at the
                // current position, which UpdateAttack and UpdateRetreat later read.
                m_attackTime = 0;
                m_AttackDeltaTime = 0;
                m_attackPos =m_MyTransForm.position;
                break;

            case EnemyState.Bounce:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                throwTrailEffect.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;

                break;

            case EnemyState.Down:
                // Clearing kickkeep before raising kickdown ends the held flag that KickMax set.
                m_animator.SetBool("kickkeep", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", true);

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY;
                throwTrailEffect.enabled = false;
                break;

            case EnemyState.Floating:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickkeep", false);
                // Floating and Damage both fire the kickup trigger; they differ in how Update
                // moves them afterwards.
                m_animator.SetTrigger("kickup");

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY;
                break;

            case EnemyState.Damage:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("kickkeep", false);
                m_animator.SetTrigger("kickup");

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationY;
                throwTrailEffect.enabled = false;
                break;

            // Nothing leaves the constraints set by the previous state untouched.
            case EnemyState.Nothing:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                throwTrailEffect.enabled = false;
                break;

            case EnemyState.Retreat:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);

                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
                break;


        }
        m_state = state;
    }

    void Update()
    {
        // During a boss warning, this enemy is removed unless it is dying or the character is in
        // Fever. Disappear does nothing in AppearWait, so such an enemy returns here every frame.
        if (GameManager.Instance.BossWarnning)
        {
            if (!m_animator.GetBool("death") && GameManager.m_Character.CharState != CharacterState.Fever)
            {
                Disappear();
                return;
            }
        }

        // m_bDisappear is not set in this class; when it is true, it takes priority over the state
        // update each frame.
        if (m_bDisappear)
        {
            Disappear();
            return;
        }
        switch (m_state)
        {
            case EnemyState.AppearWait:
                UpdateAppearWait();
                break;

            case EnemyState.AppearMove:
                UpdateAppearMove(Time.deltaTime);
                break;

            case EnemyState.Idle:
                UpdateIdle();
                break;
            case EnemyState.Move:
                UpdateMove();
                break;

            case EnemyState.Attack:
                UpdateAttack();
                break;

            // Death and Down share the same update.
            case EnemyState.Death:
                UpdateHoding();
                break;
            case EnemyState.Bounce:
                UpdateBounce();
                break;

            case EnemyState.Down:
                UpdateHoding();
                break;

            case EnemyState.Floating:
                UpdateFloating();
                break;

            case EnemyState.Damage:
                UpdateDamage();
                break;

            case EnemyState.Nothing:
                UpdateNoting();
                break;

            case EnemyState.Retreat:
                UpdateRetreat();
                break;
        }

        // Runs after the state update on every frame that the disappear checks above don't cut
        // short.
        CheckDownOfZero();
    }

    /// <summary>
    /// Walks toward the first waypoint, offset by m_appearBasePos and flattened to the ground
    /// plane. An empty or missing path skips straight to Attack, and reaching z &lt;= 0 gives up
    /// into Nothing.
    /// </summary>
    protected void UpdateAppearMove(float fdelta)
    {

        if (m_wayPointPath.m_points == null || m_wayPointPath.m_points.GetLength(0) <= 0)
        {
            ChangeState(EnemyState.Attack);
            return;
        }

        if (m_MyTransForm.position.z <= 0)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        Vector3 pos = m_MyTransForm.position;
        Vector3 target = m_wayPointPath.m_points[0] + m_appearBasePos;
        Vector3 moveDir = target - pos;
        moveDir.y = 0;
        Vector3 moveDirNozmalize = moveDir.normalized * m_appearMoveSpeed * Time.deltaTime;
        m_MyTransForm.rotation = Quaternion.LookRotation(moveDir);


        // Snaps when this frame's step would overshoot: with 0.05 left, speed 3 and a 0.02 s
        // frame, the step is 0.06, so the enemy lands exactly on the point.
        if (moveDirNozmalize.magnitude >= moveDir.magnitude)
        {
            pos = target;

            m_MyTransForm.position = pos;
            // Index 1 is the next target because point 0 has just been reached; a single-point
            // path goes straight to Attack.
            if (m_wayPointPath.m_points.GetLength(0) > 1)
            {
                m_wayCurrentPointIndex = 1;
                ChangeState(EnemyState.Move);
            }
            else
            {
                ChangeState(EnemyState.Attack);
                return;
            }


        }
        else
        {
            pos += moveDirNozmalize;
            m_MyTransForm.position = pos;
        }

        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Moves back toward m_attackPos by rigidbody velocity until its z passes m_attackPos.z, then
    /// re-enters Attack, which re-anchors m_attackPos there. Skill and Fever states interrupt into
    /// Idle, as in UpdateAttack.
    /// </summary>
    void UpdateRetreat()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        if (GameManager.m_Character.CharState == CharacterState.PBSkill
                || GameManager.m_Character.CharState == CharacterState.PBSkillMove
                || GameManager.m_Character.CharState == CharacterState.ActiveSkill
                || GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
            return;
        }

        Vector3 Distance = m_attackPos - m_MyTransForm.position;
        Distance.y = 0;

        // Distance.z < 0 means the enemy's z is beyond the target's, e.g. a target at 4.2 and the
        // enemy at 4.25.
        if (Distance.z < 0)
        {
            m_attackTime = 0;
            ChangeState(EnemyState.Attack);
            return;
        }



        m_MyTransForm.rotation = Quaternion.LookRotation(Distance);
        // Only the direction comes from Distance; the speed is m_etcMoveSpeed however far is left.
        Vector3 velocity = Distance.normalized * m_etcMoveSpeed;
        m_rb.velocity = velocity;
    }

    /// <summary>
    /// Holds still while facing the player; the shot itself is fired in OnAttack, and movement
    /// happens in OnAnimatorMove.
    /// </summary>
    void UpdateAttack()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        if (GameManager.m_Character.CharState == CharacterState.PBSkill
                || GameManager.m_Character.CharState == CharacterState.PBSkillMove
                || GameManager.m_Character.CharState == CharacterState.ActiveSkill
                || GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
            return;
        }

        if (player == null)
        {
            FindPlayer();
        }

        Vector3 dir = m_playerTransForm.position - m_MyTransForm.position;
        dir.y = 0;

        // If the enemy's z is below the character's maximum z minus 0.8, it retreats. For example,
        // a max of 5 gives a limit of 4.2, so an enemy at 3.9 retreats toward z 4.2.
        if ((GameManager.m_Character.GetMoveMaxZ() - 0.8f) > m_MyTransForm.position.z)
        {
            m_attackPos.z = GameManager.m_Character.GetMoveMaxZ() - 0.8f;
            ChangeState(EnemyState.Retreat);
            return;
        }

        m_MyTransForm.rotation = Quaternion.LookRotation(dir);
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Follows the waypoints from m_wayCurrentPointIndex at m_normalMoveSpeed, with the same snap
    /// rule as UpdateAppearMove; unlike the attack states, only Fever interrupts it.
    /// </summary>
    void UpdateMove()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        if (GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
            return;
        }
        Vector3 distance = m_playerTransForm.position - m_MyTransForm.position;

        if (m_MyTransForm.position.z <= 0)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }



        Vector3 pos = m_MyTransForm.position;
        Vector3 target = m_wayPointPath.m_points[m_wayCurrentPointIndex] + m_appearBasePos;
        Vector3 moveDir = target - pos;

        moveDir.y = 0;
        Vector3 moveDirNozmalize = moveDir.normalized * m_normalMoveSpeed * Time.deltaTime;
        m_MyTransForm.rotation = Quaternion.LookRotation(moveDir);

        // On reaching a point, the index advances. Past the last point, Attack begins; otherwise
        // ChangeState(Move) is re-entered, which zeroes velocity and reapplies Move's flags for
        // the next leg.
        if (moveDirNozmalize.magnitude >= moveDir.magnitude)
        {
            pos = target;

            m_MyTransForm.position = pos;
            int nCount = m_wayPointPath.m_points.GetLength(0);
            m_wayCurrentPointIndex++;
            if (m_wayCurrentPointIndex >= nCount)
            {
                ChangeState(EnemyState.Attack);
                return;
            }
            else
            {
                ChangeState(EnemyState.Move);
            }
            return;
        }
        else
        {
            pos += moveDirNozmalize;
            m_MyTransForm.position = pos;
        }
        m_rb.velocity = Vector3.zero;
    }


    /// <summary>
    /// 킥 당할시
    /// </summary>
    void UpdateDamage()
    {
        // Vertical-only fall after KickUP. Each frame moves y by v*dt - g*dt*dt/2 and then lowers
        // v by g*dt; e.g. v 2, g 10 and dt 0.02 give a 0.038 rise and leave v at 1.8. KickUP sets
        // v to 0, so with positive gravity it only falls, and reaching y <= 0 clamps it to the
        // ground and enters Down.
        Vector3 pos = m_MyTransForm.position;
        float fparableY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
        pos.y += fparableY;
        if (pos.y <= 0)
        {
            pos.y = 0;
            m_animator.SetBool("kickdown", true);
            ChangeState(EnemyState.Down);
        }
        m_MyTransForm.position = pos;
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Keeps its position and only turns to face the player on the ground plane; nothing here
    /// leaves Floating.
    /// </summary>
    void UpdateFloating()
    {
        if (player == null)
        {
            FindPlayer();
        }

        Vector3 dir = m_playerTransForm.position - m_MyTransForm.position;
        dir.y = 0;
        m_MyTransForm.rotation = Quaternion.LookRotation(dir);
        m_rb.velocity = Vector3.zero;

    }

    /// <summary>
    /// Drifts along z or hands off to Retreat or Nothing; it never starts an attack itself.
    /// </summary>
    void UpdateIdle()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        if (player == null)
        {
            FindPlayer();
        }

        // While the character uses a skill or Fever, the enemy drifts at -MapManager.Speed along
        // z, except during ActiveSkill, when it stands still.
        if (GameManager.m_Character.CharState == CharacterState.PBSkill
                || GameManager.m_Character.CharState == CharacterState.PBSkillMove
                || GameManager.m_Character.CharState == CharacterState.ActiveSkill
                || GameManager.m_Character.CharState == CharacterState.Fever)
        {
            Vector3 vel = Vector3.zero;

            if (GameManager.m_Character.CharState != CharacterState.ActiveSkill)
            {
                vel.z -= MapManager.Speed;
            }

            m_rb.velocity = vel;
            return;
        }


        Vector3 toPlayer = m_playerTransForm.position - m_MyTransForm.position;
        toPlayer.y = 0;
        // Uses the same 0.8 margin as UpdateAttack, but m_attackPos is not updated here, so the
        // retreat aims at the last stored target.
        if ((GameManager.m_Character.GetMoveMaxZ() - 0.8f) > m_MyTransForm.position.z)
        {
            ChangeState(EnemyState.Retreat);
            return;
        }
        else if (m_MyTransForm.position.z <= 0)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }


        // Otherwise it drifts back along -z at the map speed.
        Vector3 _vel = Vector3.zero;
        _vel.z -= MapManager.Speed;
        m_rb.velocity = _vel;
    }

    /// <summary>
    /// Integrates the KickMax launch: horizontal travel along m_throwXZVec at m_throwSpeedXZApply,
    /// plus the same vertical formula as UpdateDamage.
    /// </summary>
    void UpdateBounce()
    {
        Vector3 pos = m_MyTransForm.position;

        float delta = Time.deltaTime * m_throwSpeedXZApply;
        Vector3 move = m_throwXZVec * delta;

        pos += move;


        float fparableY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
        pos.y += fparableY;

        // A landing more than 1 unit from the previous impact, with z >= 0, bounces again:
        // vertical speed resets to half m_throwSpeedYConst and horizontal speed is divided by 1.5,
        // e.g. 4 becomes about 2.67. Since only horizontal speed decays, hops cover ever less
        // ground until one lands within 1 unit and ends in Down. Landing at negative z also ends
        // in Down.
        if (pos.y <= 0)
        {
            pos.y = 0;
            float dis = (m_impactPoint - pos).magnitude;

            if (dis > 1)
            {
                if (pos.z < 0)
                {
                    ChangeState(EnemyState.Down);

                }
                else
                {
                    m_throwSpeedY = m_throwSpeedYConst / 2;

                    m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
                    m_impactPoint = pos;
                }



            }
            else
            {
                ChangeState(EnemyState.Down);
            }

        }


        m_MyTransForm.position = pos;
        m_rb.velocity = Vector3.zero;
    }

    void CheckPositionOnMap()
    {
        if (player == null)
        {
            FindPlayer();
        }
        float distance = (m_playerTransForm.position - m_MyTransForm.position).magnitude;

        if (distance >= 7)
        {
        }
    }

    /// <summary>
    /// Fires one bullet. It aims at the player's position lowered to y -0.01 and spawns the bullet
    /// from BulletPool at the muzzle, facing the enemy's forward. It then passes the target and
    /// m_attackDamage to its RocketMovement before playing the sound and effect.
    /// </summary>
    void OnAttack()
    {
        Vector3 targetpos = m_playerTransForm.position;
        targetpos.y = -0.01f;

        Quaternion rotq = Quaternion.LookRotation(m_MyTransForm.forward);

        Transform trans = GameManager.Instance.BulletPool.Spawn(bulletName, muzzlePoint.position, rotq);
        trans.gameObject.SetActive(true);
        RocketMovement rocket = trans.GetComponent<RocketMovement>();
        rocket.Launcher(targetpos);
        rocket.SetDamageValue(m_attackDamage);
        AudioManager.EffectAudioPlay(fireSoundName);
        fireEffect.Play();

    }

    /// <summary>
    /// Ignored while dying. The return to Idle happens only if the state is still Attack, so a kick
    /// that changed the state mid-animation is not overridden.
    /// </summary>
    void OnAttackEnd()
    {
        if (m_animator.GetBool("death") || m_state == EnemyState.Death)//죽는 중이면.. 무시하자.
        {
            return;
        }

        m_animator.SetBool("attack", false);
        m_attackTime = 0;

        if (m_state == EnemyState.Attack)
        {
            ChangeState(EnemyState.Idle);
        }
    }

    /// <summary>
    /// 킥 어썰트 아닌거
    /// </summary>
    /// <param name="damage"></param>
    void Damage(int damage)
    {
        if (m_Hp <= 0)
        {//이미 사망상태에서 몬스터가 이펙트 이미지에 잠시 보이는 문제로 추정함
            return;
        }

        // Negative damage becomes 0, so a hit can't raise m_Hp.
        if (damage < 0)
        {
            damage = 0;
        }

        m_Hp -= damage;
        // A drop to 0 or below raises the death flag, e.g. Hp 10 and damage 12 leave Hp at -2.
        // That flag, not m_Hp, is what kickAssmax, OnMonsterDown, OnDeath and Disappear check.
        if (m_Hp <= 0)
        {
            m_animator.SetBool("death", true);
        }

        // Zero-damage hits show no number; the number appears 0.28 above the enemy.
        if (damage > 0)
        {
            Vector3 v = m_MyTransForm.position;
            v.y += 0.28f;
            GUIManager.Instance.AddDamageNumberUI(v, damage.ToString());
        }
    }

    /// <summary>
    /// Acts only with the death flag set: it drops items, spawns the death effect, plays two sounds
    /// and returns the enemy to EnemyPool.
    /// </summary>
    void DeathAct()
    {
        if (m_animator.GetBool("death"))
        {
            DropItem();
            Transform trans = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", m_MyTransForm.position,
             Quaternion.Euler(new Vector3(-90, 0, 0)));

            AudioManager.EffectAudioPlay("voice_launcher_dead_01");
            AudioManager.EffectAudioPlay("effect_explosion_normal_02");

            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
        }
    }

    /// <summary>
    /// Ground kick, ignored in Bounce or Death. It pushes the enemy 0.2 units straight away from
    /// the player, shows the hit effect 0.15 above, and enters Damage with zero vertical speed for
    /// UpdateDamage.
    /// </summary>
    void KickUP()
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        if (player == null)
        {
            FindPlayer();
        }

        Vector3 myPos = m_MyTransForm.position;

        m_throwSpeedY = 0f;

        Vector3 dir = myPos - m_playerTransForm.position;
        dir.y = 0;

        myPos += dir.normalized * 0.2f;
        m_MyTransForm.position = myPos;

        myPos.y += 0.15f;
        ShowDamageEffect(myPos);
        ChangeState(EnemyState.Damage);

    }

    /// <summary>
    /// Launch kick, ignored in Bounce or Death. The direction runs from the kick position to the
    /// enemy, flattened. x is divided by 8 to narrow the sideways spread, and z is raised to 0.1
    /// when not positive, so the enemy never flies back along z.
    /// </summary>
    void KickMax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        m_animator.SetBool("kickkeep", true);

        Vector3 dir = m_MyTransForm.position - kickAssMessage.position;
        dir.y = 0;
        dir.x = (dir.x / 8);
        if (dir.z <= 0)
        {
            dir.z = 0.1f;
        }

        m_throwXZVec = dir.normalized;
        float fSpeedOffset = 1f;
        // A random divisor from 1 to 2 scales both speeds, e.g. 1.5 turns m_throwSpeedXZ 6 and
        // m_throwSpeedYConst 3 into 4 and 2.
        float fRandomAdd = Random.Range(1f, 2f);

        m_throwSpeedXZApply = m_throwSpeedXZ / fRandomAdd * fSpeedOffset;
        m_throwSpeedY = m_throwSpeedYConst / fRandomAdd;
        // The enemy turns to face the kick origin while flying, and m_impactPoint starts at the
        // launch spot for UpdateBounce's 1-unit check.
        Quaternion dirq = Quaternion.LookRotation(dir * -1);
        m_MyTransForm.rotation = dirq;
        m_impactPoint = m_MyTransForm.position;

        Vector3 v = m_MyTransForm.position;
        v.y += 0.1f;
        v.z -= 0.05f;

        ChangeState(EnemyState.Bounce);
    }

    /// <summary>
    /// kick.. 단순 타격
    /// </summary>
    /// <param name="damage"></param>
    public override void oneKick(int damage)
    {
        // A plain hit is ignored while already launched, down, dying or in Damage; otherwise the
        // enemy freezes in Floating.
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Down ||  m_state == EnemyState.Death || m_state == EnemyState.Damage)
        {
            return;
        }

        ChangeState(EnemyState.Floating);

        Vector3 v = m_MyTransForm.position;
        v.y += 0.1f;
        v.z -= 0.05f;
    }

    /// <summary>
    /// A dead enemy moves to Death here; either way, the kickdown flag is cleared.
    /// </summary>
    void OnMonsterDown()
    {
        if (m_animator.GetBool("death"))
        {
            ChangeState(EnemyState.Death);
        }

        m_animator.SetBool("kickdown", false);
    }

    void OnDeath()
    {
        // Both the flag and the Death state are required, and in this class Death is entered only
        // from OnMonsterDown, so despawning waits for that step.
        if (m_animator.GetBool("death") && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }

    /// <summary>
    /// Clears both kick flags and returns to Idle, from which the usual retreat or drift logic
    /// resumes.
    /// </summary>
    void OnStandUp()
    {
        m_animator.SetBool("kickkeep", false);
        m_animator.SetBool("kickdown", false);


        ChangeState(EnemyState.Idle);
    }

    /// <summary>
    /// Removes a living enemy at once, with an explosion effect at y -0.3; dying enemies are left
    /// to DeathAct, and those in AppearWait are skipped.
    /// </summary>
    public override void Disappear()
    {
        if (!m_animator.GetBool("death") && m_state != EnemyState.AppearWait)
        {
            Vector3 pos = m_MyTransForm.position;
            pos.y = -0.3f;
            Transform trans = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", pos,
             Quaternion.Euler(new Vector3(-90, 0, 0)));

            AudioManager.EffectAudioPlay("effect_explosion_normal_02");
            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
        }
    }


    /// <summary>
    /// Forwards every kick unchanged to kickAssmax.
    /// </summary>
    public void kickAss(KickAssMessage kickAssMessage)
    {
        kickAssmax(kickAssMessage);
    }


    /// <summary>
    /// Damage is applied first, so a lethal ground kick finds the death flag set and launches the
    /// body through KickMax instead of KickUP.
    /// </summary>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        Damage(kickAssMessage.damage);

        if (kickAssMessage.kind == DefineSkill.kick_ground && m_animator.GetBool("death") == false)
        {
            KickUP();
        }
        else
        {
            KickMax(kickAssMessage);
        }
    }

    /// <summary>
    /// Unity's root-motion callback. In Attack, it moves the transform along +z directly rather
    /// than through the rigidbody. Each frame adds dt * curve(t) * 0.3; e.g. a curve value of 1 at
    /// dt 0.02 moves 0.006 units, and t wraps to 0 past 2 seconds.
    /// </summary>
    void OnAnimatorMove()
    {
        if (m_state == EnemyState.Attack)
        {
            m_AttackDeltaTime += Time.deltaTime;
            Vector3 pos = m_MyTransForm.position;

            if (m_AttackDeltaTime > 2)
            {//(2초)
                m_AttackDeltaTime = 0;
            }

            if (m_AttackDeltaTime < 0)
            {
                m_AttackDeltaTime = 0;
            }
            float multipli = m_AttackMoveCurve.Evaluate(m_AttackDeltaTime);

            float distance = (Time.deltaTime * multipli) * 0.3f;
            pos.z += distance;
            m_MyTransForm.position = pos;
        }

    }



}
