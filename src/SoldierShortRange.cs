/*
 * Drives one pooled short-range soldier enemy through a state machine. ChangeState sets the
 * animator flags, rigidbody velocity and constraints, and visibility for each EnemyState. Update
 * then calls the matching Update* method every frame, and those methods call ChangeState to move
 * on. The normal path goes appear, waypoint Move, Idle drift toward -z, Rush toward the player
 * inside view range, then Attack inside attack range; Idle, Move, Rush and Attack switch to
 * Nothing once z <= 0. Kicks come in through oneKick and kickAssmax, which lead to Floating, a
 * short vertical drop (Damage) or a thrown arc with bounces (Bounce). The animator's "death" flag,
 * set in Damage, is read by Update, KickMax, OnMonsterDown, OnDeath and DeathAct to decide when
 * the soldier is removed and returned to the enemy pool.
 */
using UnityEngine;
using MyDefine;


//軍人
public class SoldierShortRange : EnemyBase
{
     [SerializeField]
     private GameObject[] m_hetObject; //編集する場合は必ず_外部から参照されています。
    [SerializeField]
    private ParticleSystem m_deathParticle;
    [SerializeField]
    private GameObject m_weapon;
    [SerializeField]
    private GameObject m_shadow;

     /// <summary>
     /// Base horizontal speed of the kick throw; KickMax divides it by a random factor in [1, 2]
     /// and stores the result in m_throwSpeedXZApply.
     /// </summary>
     public float m_throwSpeedXZ;
     /// <summary>
     /// Base upward speed for a kick throw and, halved, for every bounce in UpdateBounce.
     /// </summary>
     public float m_throwSpeedYConst;
     /// <summary>
     /// Downward acceleration used by both UpdateDamage and UpdateBounce in s = v*t - g*t*t/2.
     /// </summary>
     public float m_gravity;

    /// <summary>
    /// Unit horizontal direction of the current throw, with the sideways part shrunk in KickMax.
    /// </summary>
    private Vector3 m_throwXZVec;
    /// <summary>
    /// Current horizontal throw speed; each bounce divides it by 1.5, so a throw of 6 travels at 4
    /// after the first bounce and about 2.67 after the second.
    /// </summary>
    private float m_throwSpeedXZApply;
    /// <summary>
    /// Current vertical speed of a throw or drop, reduced by m_gravity*deltaTime each frame and
    /// reset on each bounce.
    /// </summary>
    private float m_throwSpeedY;
    /// <summary>
    /// Position where the throw started or last bounced; UpdateBounce measures the landing distance
    /// from it.
    /// </summary>
    private Vector3 m_impactPoint;

    [SerializeField]
    private ParticleSystem skillDamageEffect;

    /// <summary>
    /// Seconds spent in Attack since the last swing ended; reset by initAppearValue and OnAttackEnd
    /// but not on leaving Attack, so time already counted carries into the next Attack.
    /// </summary>
    private float m_attackTime;

    /// <summary>
    /// Target point that Retreat and RetreatAttack steer toward; it is not assigned anywhere in
    /// this class.
    /// </summary>
    private Vector3 m_reteatPos;

    [SerializeField]
    private TrailRenderer throwTrailEffect;

    /// <summary>
    /// 出現値の初期化
    /// </summary>
    /// <param name="basePos">Base position.</param>
    /// <param name="fAngle">F angle.</param>
    /// <param name="appearZ">Appear z.</param>
    public override void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level, int pathId)
    {
        // The base class sets up the appear values first; this class then clears the attack timer
        // so a soldier reused from the pool does not swing at once.
        base.initAppearValue(pos, basePos, fAngle, appearZ, appearKind, appearChar, level, pathId);
        m_attackTime = 0;
    }

    /// <summary>
    /// ステート変更
    /// </summary>
    /// <param name="state">State.</param>
    public override void ChangeState(EnemyState state)
    {
        // Each case first clears the animator bools of the previous state so flags don't leak
        // across transitions, and zeroes velocity. FreezePositionY keeps walking states on the
        // ground plane, while FreezePosition is used where the code moves the transform by hand or
        // the soldier must stay put. States with no case here only record the new m_state.
        switch (state)
        {
            case EnemyState.AppearWait:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;

                // While waiting to appear, the body, extra objects, weapon and shadow are hidden
                // and the collider is off, so the soldier can neither be seen nor hit.
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_rendererObject.SetActive(false);

                for (int i = 0; i < m_hetObject.Length; ++i)
                {
                    m_hetObject[i].SetActive(false);
                }
                m_weapon.SetActive(false);
                m_shadow.SetActive(false);
                m_CapsuleCollider.enabled = false;

                break;

            case EnemyState.AppearMove:
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                //出現の演出、今は表示するだけ
                m_rendererObject.SetActive(true);
                for (int i = 0; i < m_hetObject.Length; ++i)
                {
                    m_hetObject[i].SetActive(true);
                }
                m_weapon.SetActive(true);
                m_shadow.SetActive(true);
                m_CapsuleCollider.enabled = true;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;

                // Only non-zero appear kinds play the smoke effect and sound; kind 0 just shows
                // the soldier.
                if (m_appearKind > 0)
                {
                    GameManager.Instance.EtcPool.Spawn("fx_smoke", m_MyTransForm.position, Quaternion.identity);
                    AudioManager.EffectAudioPlay("effect_smoke", 0);
                }
                break;

            case EnemyState.Death:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                // Position is fully frozen so the body stays where it fell until OnDeath removes
                // it.
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
                throwTrailEffect.enabled = false;

                break;

            case EnemyState.Rush:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;

            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;

            case EnemyState.Move:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;

            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;

            case EnemyState.Bounce:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                throwTrailEffect.enabled = true;
                break;

            // Down turns on "kickdown" and clears "kickkeep" set by KickMax, and freezes position
            // so the soldier lies where the throw or drop ended.
            case EnemyState.Down:            
                m_animator.SetBool("kickkeep", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", true);
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;

                throwTrailEffect.enabled = false;
                break;

            case EnemyState.Floating:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);

                m_animator.SetBool("kickkeep", false);
                // Floating and Damage both fire the "kickup" trigger; they differ only in their
                // per-frame update, where Floating just faces the player and Damage applies
                // gravity.
                m_animator.SetTrigger("kickup");
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
                break;

            case EnemyState.Damage:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("kickkeep", false);
                m_animator.SetTrigger("kickup");

                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition;
                throwTrailEffect.enabled = false;
                break;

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
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;

            case EnemyState.RetreatAttack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_rb.velocity = Vector3.zero;
                m_CapsuleCollider.enabled = true;
                throwTrailEffect.enabled = false;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;
        }
        // The state is recorded after the switch, so the cases above still see the previous state
        // in m_state.
        m_state = state;
    }

    /// <summary>
    /// 更新処理
    /// </summary>
    private void Update()
    {
        //ボス出現警告が出たら消える
        if (GameManager.Instance.BossWarnning &&
            !m_animator.GetBool("death") &&
            GameManager.m_Character.CharState != CharacterState.Fever)
        {
            // On a boss warning every living soldier is removed and this frame does nothing else,
            // unless the player is in Fever.
            Disappear();
            return;
        }

        // Unlike the boss-warning branch this does not return, so the state update below still
        // runs this frame.
        if (m_bDisappear)
        {
            Disappear();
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

            case EnemyState.Rush:
                UpdateRush();
                break;

            case EnemyState.Attack:
                UpdateAttack();
                break;

            case EnemyState.Death:
                // Death and Down share the same per-frame handler.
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

            case EnemyState.RetreatAttack:
                UpdateRetreatAttack();
                break;
        }

        CheckDownOfZero();
    }

    /// <summary>
    /// 遠距離攻撃の後退処理
    /// </summary>
    private void UpdateRetreatAttack()
    {
        // The offset is taken before the checks, so it reflects the position at the start of the
        // frame.
        Vector3 reteatsa = m_reteatPos - m_MyTransForm.position;
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
        }
        else if (GameManager.m_Character.CharState == CharacterState.PBSkill ||
                GameManager.m_Character.CharState == CharacterState.PBSkillMove ||
                GameManager.m_Character.CharState == CharacterState.ActiveSkill ||
                GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
        }
        else
        {
            // A negative z offset means the retreat point lies toward -z; here the soldier gives
            // up retreating and rushes the player, where UpdateRetreat goes Idle instead.
            if (reteatsa.z < 0)
            {
                ChangeState(EnemyState.Rush);
                return;
            }
            reteatsa.y = 0;
            m_MyTransForm.rotation = Quaternion.LookRotation(reteatsa);
            // Speed is m_etcMoveSpeed whatever the distance, so the soldier moves at a steady
            // speed rather than slowing near the point.
            Vector3 moveVec = reteatsa.normalized * m_etcMoveSpeed;
            m_rb.velocity = moveVec;
        }
    }

    /// <summary>
    /// 遠距離攻撃の後退処理
    /// </summary>
    private void UpdateRetreat()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }
        if (GameManager.m_Character.CharState == CharacterState.PBSkill ||
            GameManager.m_Character.CharState == CharacterState.PBSkillMove ||
            GameManager.m_Character.CharState == CharacterState.ActiveSkill ||
            GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
        }
        else
        {
            Vector3 reteatsa = m_reteatPos - m_MyTransForm.position;
            if (reteatsa.z < 0)
            {
                // Same z test as UpdateRetreatAttack, but this variant ends in Idle rather than
                // Rush.
                ChangeState(EnemyState.Idle);
                return;
            }
            reteatsa.y = 0;
            m_MyTransForm.rotation = Quaternion.LookRotation(reteatsa);
            Vector3 moveVec = reteatsa.normalized * m_etcMoveSpeed;
            m_rb.velocity = moveVec;
        }
    }

    /// <summary>
    /// 更新処理Move
    /// </summary>
    private void UpdateMove()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }

        // Only Fever stops waypoint movement here; the other skill states are left for Idle and
        // the later states to handle.
        if (GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
            return;
        }

        Vector3 sa = m_playerTransForm.position - m_MyTransForm.position;//範囲敵知

        // The distance includes height, so a difference in y also counts toward the view range.
        if (sa.magnitude <= m_viewRange)
        {
            ChangeState(EnemyState.Rush);
            return;
        }

        if (m_MyTransForm.position.z <= 0f)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }
        else
        {
            Vector3 nowpos = m_MyTransForm.position;
            // Waypoints are stored relative to the appear base position, so the same path can be
            // reused from different spawn points.
            Vector3 destination = m_wayPointPath.m_points[m_wayCurrentPointIndex] + m_appearBasePos;

            Vector3 movesa = destination - nowpos;
            movesa.y = 0.0f;

            // The step is distance per frame; for example speed 2 and deltaTime 0.05 give a 0.1
            // step.
            float fFrameUpdateDist = m_normalMoveSpeed * Time.deltaTime;
            Vector3 moveVec = movesa.normalized * fFrameUpdateDist;

            //軍人は移動方向を向く
            m_MyTransForm.rotation = Quaternion.LookRotation(movesa);

            // If the step would reach or pass the waypoint, the soldier snaps onto it instead of
            // overshooting; with a 0.1 step and 0.08 left, it lands exactly on the point.
            if (moveVec.magnitude >= movesa.magnitude)
            {
                nowpos = destination;
                m_MyTransForm.position = nowpos;
                // After the last waypoint the soldier goes Idle; otherwise re-entering Move
                // through ChangeState clears velocity and keeps the move animation on.
                int max = m_wayPointPath.m_points.GetLength(0);
                ++m_wayCurrentPointIndex;
                if (m_wayCurrentPointIndex >= max)
                {
                    ChangeState(EnemyState.Idle);
                }
                else
                {
                    ChangeState(EnemyState.Move);
                }
            }
            else
            {
                nowpos += moveVec;
                m_MyTransForm.position = nowpos;
                // Movement here sets the transform directly, so the velocity is held at zero to
                // stop the rigidbody adding its own motion.
                m_rb.velocity = Vector3.zero;
            }
        }
    }

    /// <summary>
    /// 更新処理Idle
    /// </summary>
    private void UpdateIdle()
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

        // Reaching z <= 0 is checked before the skill states, so a soldier that far along always
        // goes to Nothing.
        if (m_MyTransForm.position.z <= 0)
        {
            ChangeState(EnemyState.Nothing);
        }
        else if (GameManager.m_Character.CharState == CharacterState.PBSkill ||
             GameManager.m_Character.CharState == CharacterState.PBSkillMove ||
            GameManager.m_Character.CharState == CharacterState.ActiveSkill ||
            GameManager.m_Character.CharState == CharacterState.Fever)
        {
            Vector3 feverMove = new Vector3(0, 0, 0);
            // During PBSkill, PBSkillMove or Fever the soldier scrolls toward -z at the map speed;
            // during ActiveSkill it stands still.
            if (GameManager.m_Character.CharState != CharacterState.ActiveSkill)
            {
                feverMove.z -= MapManager.Speed;
            }

            m_rb.velocity = feverMove;
        }
        else
        {
            Vector3 sa = m_playerTransForm.position - m_MyTransForm.position;//範囲敵知

            if (sa.magnitude <= m_viewRange)
            {
                ChangeState(EnemyState.Rush);
            }
            else
            {
                // Outside view range the soldier does not walk on its own; it only drifts toward
                // -z at the map speed.
                Vector3 move = new Vector3(0, 0, 0);
                move.z -= MapManager.Speed;
                m_rb.velocity = move;
            }
        }
    }

    /// <summary>
    /// 更新処理Rush
    /// </summary>
    private void UpdateRush()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
        }
        else if (GameManager.m_Character.CharState == CharacterState.PBSkill ||
             GameManager.m_Character.CharState == CharacterState.PBSkillMove ||
            GameManager.m_Character.CharState == CharacterState.ActiveSkill ||
                    GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
        }
        else
        {
            if (player == null)
            {
                FindPlayer();
            }

            if (m_MyTransForm.position.z <= 0f)
            {
                ChangeState(EnemyState.Nothing);
            }
            else
            {
                Vector3 sa = m_playerTransForm.position - m_MyTransForm.position;

                // This uses full 3D distance, while UpdateAttack checks only horizontal distance
                // to stay in attack.
                if (sa.magnitude <= m_attackRange)
                {
                    ChangeState(EnemyState.Attack);
                }
                else
                {
                    sa.y = 0;
                    Vector3 move = Vector3.zero;
                    // Unlike UpdateMove, Rush moves through the rigidbody's velocity, so the speed
                    // is per second and no deltaTime scaling is needed.
                    move = sa.normalized * m_normalMoveSpeed;
                    m_rb.velocity = move;
                    //軍人は移動方向を向く
                    m_MyTransForm.rotation = Quaternion.LookRotation(sa);
                }
            }
        }
    }

    /// <summary>
    /// Update attack
    /// </summary>
    private void UpdateAttack()
    {
        if (m_nothingtodo)
        {
            ChangeState(EnemyState.Nothing);
            return;
        }
        if (GameManager.m_Character.CharState == CharacterState.PBSkill ||
            GameManager.m_Character.CharState == CharacterState.PBSkillMove ||
            GameManager.m_Character.CharState == CharacterState.ActiveSkill ||
            GameManager.m_Character.CharState == CharacterState.Fever)
        {
            ChangeState(EnemyState.Idle);
        }
        else
        {
            if (player == null)
            {
                FindPlayer();
            }

            //ZValueが0以下になったら消えちゃう
            if (m_MyTransForm.position.z <= 0f)
            {
                ChangeState(EnemyState.Nothing);
                return;
            }
            {
                Vector3 sa = m_playerTransForm.position - m_MyTransForm.position;
                // Height is dropped so that only horizontal distance decides whether the player is
                // still in range and which way to face.
                sa.y = 0;

                //攻撃範囲を外れたらアイドルへ
                if (sa.magnitude > m_attackRange)
                {
                    ChangeState(EnemyState.Idle);
                    return;
                }
                else
                {
                    //進行方向にキャラクターを向かせる
                    m_MyTransForm.rotation = Quaternion.LookRotation(sa);

                    //攻撃タイマーを加算
                    m_attackTime += Time.deltaTime;

                    //アタックディレイタイムを超えてたらアタック
                    if (m_attackTime >= m_attackDelayTime && !m_animator.GetBool("attack"))
                    {
                        m_animator.SetBool("attack", true);
                    }
                    m_rb.velocity = Vector3.zero;
                }
            }
        }
    }

    /// <summary>
    /// ダメージ処理
    /// </summary>
    /// <param name="damage">Damage.</param>
    private void Damage(int damage)
    {
        // A soldier already at zero HP takes no further damage or damage number.
        if (m_Hp <= 0)
            return;

        //マックスドロップ、キック時はあたり判定を一時なし
        if (damage < 0)
            damage = 0;

        // For example 5 HP hit for 7 goes to -2, which sets "death"; a hit of 0 only leads to the
        // death check, and the damage number appears only when damage is above zero.
        m_Hp -= damage;
        //HPが0になったら死ぬ
        if (m_Hp <= 0)
        {
            m_animator.SetBool("death", true);
        }

        if (damage > 0)
        {
            Vector3 vec = m_MyTransForm.position;
            vec.y += 0.2f;
            GUIManager.Instance.AddDamageNumberUI(vec, damage.ToString());
        }
    }

    /// <summary>
    /// タイムなしで死ぬアクション
    /// </summary>
    public void DeathAct()
    {
        // Does nothing unless the "death" flag is already set; otherwise it plays the death effect
        // and sounds, drops items and returns the object to the enemy pool.
        if (m_animator.GetBool("death"))
        {
            Transform t = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", m_MyTransForm.position, Quaternion.Euler(new Vector3(-90f, 0, 0)));
            DropItem();
            AudioManager.EffectAudioPlay("voice_soldier_dead_02", 0);
            AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0);
            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
        }
    }

    /// <summary>
    /// キック吹き飛び1
    /// </summary>
    private void KickUP()
    {
        // A soldier in the middle of a throw or already dead ignores this kick.
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
            return;

        //プレイヤーがいない時は探索
        if (player == null)
        {
            FindPlayer();
        }

        Vector3 vec = m_MyTransForm.position;

        // Vertical speed starts at zero, so in Damage the soldier only falls from its current
        // height without rising first.
        m_throwSpeedY = 0.0f;
        Vector3 sa = vec - m_playerTransForm.position;
        sa.y = 0.0f;
        // The soldier is pushed 0.2 units horizontally directly away from the player.
        vec = vec + (sa.normalized * 0.2f);


        m_MyTransForm.position = vec;

        vec.y += 0.15f;
        ShowDamageEffect(vec);

        ChangeState(EnemyState.Damage);
    }

    /// <summary>
    /// キック吹き飛び2
    /// </summary>
    private void KickMax(KickAssMessage kickAssMessage)
    {
        // Also ignored when the soldier is dead and lying Down, so the death sequence already
        // under way is not restarted by a throw.
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || (m_animator.GetBool("death") && m_state == EnemyState.Down))
            return;

        m_animator.SetBool("kickkeep", true);

        Vector3 sa = m_MyTransForm.position - kickAssMessage.position;
        sa.y = 0.0f;
        // Dividing x by 8 keeps the throw mostly along z; a z at or below zero is forced to 0.10
        // so the soldier always flies toward +z. For example an offset of (4, 0, -1) becomes (0.5,
        // 0, 0.10), which normalizes to about (0.98, 0, 0.196).
        sa.x = sa.x / 8.0f;

        if (sa.z <= 0)
            sa.z = 0.10f;

        m_throwXZVec = sa.normalized;

        float increase = 1.0f;

        // One random divisor in [1, 2] scales both speeds, so every throw keeps the same launch
        // angle but lasts longer or shorter; a divisor of 2 halves both.
        float randvalue = UnityEngine.Random.Range(1.0f, 2.0f);
        m_throwSpeedXZApply = (m_throwSpeedXZ / randvalue) * increase;
        m_throwSpeedY = m_throwSpeedYConst / randvalue;

        // The soldier faces back along the throw, toward the kicker.
        Quaternion targetRotation = Quaternion.LookRotation(sa * -1.0f);
        m_MyTransForm.rotation = targetRotation;

        // The launch point becomes the first reference for the bounce distance check.
        m_impactPoint = m_MyTransForm.position;

        //ダメージエフェクト
        Vector3 effectPos = m_MyTransForm.position;
        effectPos.y += 0.15f;
        ShowDamageEffect(effectPos);

        ChangeState(EnemyState.Bounce);
    }

    /// <summary>
    /// Update damage
    /// </summary>
    private void UpdateDamage()
    {
        Vector3 vec = m_MyTransForm.position;

        // While the game is paused nothing moves and no landing check or state change happens.
        if (Time.timeScale == 0)
        {
            return;
        }

        // Uses s = v*t - g*t*t/2 and then v -= g*t; with v = 0, g = 20 and deltaTime 0.02 the
        // soldier drops 0.004 in the first frame, so one already on the ground reaches Down at
        // once.
        float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
        vec.y += moveY;

        // Reaching or passing the ground clamps y to zero and ends the drop in Down.
        if (vec.y <= 0)
        {
            vec.y = 0.0f;
            m_animator.SetBool("kickdown", true);
            ChangeState(EnemyState.Down);
        }

        m_MyTransForm.position = vec;
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// Update floating
    /// </summary>
    private void UpdateFloating()
    {
        //プレイヤーがいない時は探索
        if (player == null)
        {
            FindPlayer();
        }

        // The soldier keeps turning to face the player while it floats.
        Vector3 sa = m_playerTransForm.position - m_MyTransForm.position;
        sa.y = 0;
        m_MyTransForm.rotation = Quaternion.LookRotation(sa);

        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// 更新bounce
    /// </summary>
    private void UpdateBounce()
    {
        // As in UpdateDamage, a paused game freezes the throw and skips the landing check.
        if (Time.timeScale == 0)
        {
            return;
        }

        Vector3 vec = m_MyTransForm.position;

        // Horizontal movement is constant speed along m_throwXZVec; vertical movement follows the
        // same gravity step as UpdateDamage. For example v = 6, g = 20 and deltaTime 0.02 give a
        // rise of 0.116 and leave v at 5.6.
        float forward_level = Time.deltaTime * m_throwSpeedXZApply;
        Vector3 forward = m_throwXZVec * forward_level;
        vec = vec + forward;

        float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
        vec.y += moveY;

        if (vec.y <= 0)
        {
            vec.y = 0.0f;

            //落下した場所から1以上離れていたらmoveへ
            if ((m_impactPoint - vec).magnitude > 1f)
            {
                // Even after a long hop, landing at z below zero ends the throw in Down instead of
                // bouncing.
                if(vec.z < 0.0f)
                {
                    ChangeState(EnemyState.Down);
                }
                else
                {
                    //バウンド設定して移動
                    m_throwSpeedY = m_throwSpeedYConst / 2.0f;
                    m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
                    m_impactPoint = vec;
                }
            }
            //していなければanim制御へ
            else
            {
                ChangeState(EnemyState.Down);
            }
        }

        m_MyTransForm.position = vec;
        m_rb.velocity = Vector3.zero;
    }

    /// <summary>
    /// 空振りの時
    /// </summary>
    /// <param name="collisionInfo">Collision info.</param>
    private void OnCollisionEnter(Collision collisionInfo)
    {
    }


    /// <summary>
    /// 空振りの時
    /// </summary>
    /// <param name="collisionInfo">Collision info.</param>
    private void OnCollisionExit(Collision collisionInfo)
    {
    }

    /// <summary>
    /// モンスター落下処理
    /// </summary>
    private void OnMonsterDown()
    {
        // A soldier that was killed during a throw or drop moves to Death here; the kickdown flag
        // is cleared in every case.
        if (m_animator.GetBool("death"))
        {
            ChangeState(EnemyState.Death);
        }

        m_animator.SetBool("kickdown", false);

    }

    /// <summary>
    /// モンスター死亡
    /// </summary>
    private void OnDeath()
    {
        // Removal needs both the death flag and the Death state, so it cannot happen while the
        // soldier is still being thrown.
        if (m_animator.GetBool("death") && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }

    /// <summary>
    /// モンスター起き上がり処理
    /// </summary>
    private void OnStandUp()
    {
        // Clears both kick flags and returns the soldier to Idle, which checks range again before
        // it rushes.
        m_animator.SetBool("kickkeep", false);
        m_animator.SetBool("kickdown", false);
        ChangeState(EnemyState.Idle);
    }

    private void OnAttack()
    {
        // The hit lands only if the player is still within attack range, measured in 3D, when this
        // runs. DontRequireReceiver means no error is raised if nothing on the player handles
        // SetDamage.
        Vector3 vec = m_playerTransForm.position - m_MyTransForm.position;

        if (vec.magnitude <= m_attackRange)
            m_playerTransForm.gameObject.SendMessage("SetDamage", m_attackDamage, SendMessageOptions.DontRequireReceiver);
    }

    private void OnAttackEnd()
    {
        // Resets the timer so the next swing waits the full attack delay again.
        m_attackTime = 0.0f;

        m_animator.SetBool("attack", false);
    }

    public override void Disappear()
    {
        // Only a living soldier that has appeared and is not in Death is removed. A dead one is
        // left for DeathAct, and one still waiting to appear stays in place.
        if (m_state != EnemyState.Death && m_Hp > 0 && m_state != EnemyState.AppearWait)
        {
            Vector3 pos = m_MyTransForm.position;
            // The effect is spawned slightly below ground level, at y = -0.3.
            pos.y = -0.3f;
            Transform t = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", pos, Quaternion.Euler(new Vector3(-90f, 0, 0)));
            AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0);
            GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
        }
    }

    /// <summary>
    /// 通常キック
    /// </summary>
    /// <param name="damage"></param>
    public override void oneKick(int damage)
    {
        // A plain kick is ignored while the soldier is being thrown, dropping, lying down or dead;
        // otherwise it just switches to Floating and does no damage.
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down || m_state == EnemyState.Damage)
            return;

        ChangeState(EnemyState.Floating);


        Vector3 vec = m_MyTransForm.position;

        vec.y += 0.15f;
    }


    /// <summary>
    /// キックアス
    /// </summary>
    /// <param name="kickAssMessage"></param>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        // Damage is applied before the kick is chosen, so a fatal hit already sets "death" and
        // decides the branch below.
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
            return;

        //1カウントしかなかったら1ダメージ喰らうようにする
        this.Damage(kickAssMessage.damage);

        //連射型で、まだ生きてたら
        //とりあえずキックのみ
        if (kickAssMessage.kind == DefineSkill.kick_ground && !m_animator.GetBool("death"))
        {
            KickUP();
        }
        else
        {
            KickMax(kickAssMessage);
        }
    }

}
