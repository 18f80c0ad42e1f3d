/*
 * Drives one enemy soldier as a state machine: ChangeState applies the animator flags, rigidbody
 * velocity and constraints, and visibility for a given EnemyState, and Update runs a per-state
 * routine chosen by m_state each frame. In Idle and Attack the soldier drifts along -z at
 * MapManager.Speed and turns to face the player, and in Attack a countdown fires pooled bullets at
 * a fixed period. Kicks go through kickAss, which sets a throw direction and speeds and enters
 * Bounce, where UpdateBounce moves the body along a hand-integrated arc until it lands and
 * switches to Down. Animation events (OnMonsterDown, OnStandUp, OnAttackStart, OnDeath) call back
 * into ChangeState, so state changes come from both gameplay calls and animation clips.
 */
using UnityEngine;

public sealed class Soldier : EnemyBase
{
    /// <summary>
    /// Pool key passed to GameManager.Instance.BulletPool.Spawn in Attack.
    /// </summary>
    [SerializeField]
    [Header("총알 프리펩")]
    public string bulletName; // 총알

    [Header("총알 시작 위치")]
    [SerializeField]
    private Transform muzzlePoint;

    [Header("발사 사운드")]
    [SerializeField]
    private string fireSoundName; // 발사 소리
    [SerializeField]
    [Header("발사 이펙트")]
    private ParticleSystem fireEffect; // 발사 이펙트

    [SerializeField]
    private ParticleSystem m_deathParticle;
    /// <summary>
    /// Shown and hidden together with the renderer object and the shadow when entering AppearWait
    /// or AppearMove.
    /// </summary>
    [SerializeField]
    private GameObject m_gun;
    [SerializeField]
    private GameObject m_shadow;
    [SerializeField]
    private ParticleSystem woundEffect;
    [SerializeField]
    private ParticleSystem skillDamageEffect;

    /// <summary>
    /// Y축 던지기 계산용
    /// </summary>
    public float m_throwSpeedXZ; // XZ방향 던지기 속력
    public float m_throwSpeedYConst; // Y축 던지기 속력의 초기값
    public float m_gravity; // 중력값
    public float m_distanceOfRetreat = 1f; // 퇴각 거리
    public float m_distanceOfRetreatMoving = 2f; // 퇴각 이동시 움직이는 거리
    public float m_distanceofAttack = 3f; // 몬스터가 가지는 공격 사거리
    public float m_waitTimeofAttack = 2f; // 몬스터가 공격하는 주기
    private float m_AttackWaitTime; // 공격대기 시간
    private bool m_AttackOn; // 공격애니메이션 온 되었는지
    /// <summary>
    /// Normalized flat direction set by kickAss, and turned away from the contact point when a
    /// Bounce touches a ground object.
    /// </summary>
    private Vector3 m_throwXZVec; // XZ축 던지는 벡터
    private float m_throwSpeedXZApply; // XZ방향 던지기 속력(m_throwSpeed로 초기화하고 speedmax나 벽에 부딪히면 속력값을 줄임)
    private float m_throwSpeedY; // y축 던지기 속력값(변해감)
    /// <summary>
    /// Landing spot of the last bounce; UpdateBounce measures the next landing against it, and
    /// kickAss starts it at the kick position.
    /// </summary>
    private Vector3 m_impactPoint; // 뒤로 넘어지기 대신 앞으로 넘어지게 하기 위한 것

    /// <summary>
    /// A zero timer makes the first Attack-state frame count below zero and fire at once.
    /// </summary>
    private void OnEnable()
    {
        m_AttackWaitTime = 0.0f;
        m_AttackOn = false;
    }
    /// <summary>
    /// Death, Down and Floating freeze position on every axis so the body stays where it is; the
    /// other handled states freeze only Y and keep the soldier on its plane. Retreat and unlisted
    /// states change nothing but m_state.
    /// </summary>
    public override void ChangeState(EnemyState state)
    {
        switch (state)
        {
            case EnemyState.AppearWait:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                // While waiting to appear, the renderer, gun, shadow and collider are all off, so
                // the soldier is neither seen nor touched.
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_rendererObject.SetActive(false);
                m_gun.SetActive(false);
                m_shadow.SetActive(false);
                m_CapsuleCollider.enabled = false;
                break;
            case EnemyState.AppearMove:
                m_animator.SetBool("move", true);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                m_rendererObject.SetActive(true);
                m_gun.SetActive(true);
                m_shadow.SetActive(true);
                m_CapsuleCollider.enabled = true;
                break;
            case EnemyState.Death:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX;
                break;
            case EnemyState.Idle:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;
            case EnemyState.Retreat:
                break;
            case EnemyState.Bounce:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;
            case EnemyState.Down:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX;
                break;
            case EnemyState.Floating:
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", false);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotationX;
                break;
            case EnemyState.Attack:
                m_animator.SetBool("kickdown", false);
                m_animator.SetBool("move", false);
                m_animator.SetBool("attack", true);
                m_AttackOn = false;
                m_rb.velocity = Vector3.zero;
                m_rb.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
                break;
            default:
                break;
        }
        // Assigned after the side effects; Update picks up the new state on the next frame.
        m_state = state;
    }

    /// <summary>
    /// Floating has no per-frame work, so a floating soldier stays frozen until another call
    /// changes its state.
    /// </summary>
    void Update()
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
                break;
            case EnemyState.Nothing:
                UpdateNoting();
                break;
            case EnemyState.Attack:
                UpdateAttack();
                break;
            default:
                break;
        }
    }
    private void UpdateBounce()
    {
        Vector3 newPosition;
        newPosition = m_MyTransForm.position;

        float speed;

        // Horizontal step is direction times speed times frame time, for example 0.8 along z at
        // speed 5 over 0.02 s gives 0.08.
        speed = Time.deltaTime * m_throwSpeedXZApply;
        Vector3 deltaPos;
        deltaPos = m_throwXZVec * speed;

        newPosition += deltaPos;

        // Displacement over the frame under constant gravity, v*dt - g*dt²/2, followed by the
        // speed update v - g*dt; with v 5, g 10, dt 0.02 the soldier rises 0.098 and v becomes
        // 4.8.
        float yV = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;

        m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;

        newPosition.y += yV;

        // Landing is detected on the ground plane y = 0, and the position is clamped there.
        if (newPosition.y <= 0f)
        {
            newPosition.y = 0f;

            // A landing more than 1 unit from the previous one counts as a real bounce: at world z
            // below 0 the soldier goes down, otherwise it rebounds with half the initial vertical
            // speed and two thirds of the current horizontal speed (6 becomes 4, then about 2.67),
            // so each rebound reaches the same height while covering less ground. A landing within
            // 1 unit ends the bounce.
            if((m_impactPoint - newPosition).magnitude > 1f)  // 한번 뒤로 넘어졌다가관 일어나는 상황
            {
                if (newPosition.z < 0f)
                {
                    m_animator.SetBool("kickdown", true);
                    ChangeState(EnemyState.Down);
                }
                else
                {
                    m_throwSpeedY = m_throwSpeedYConst / 2;
                    m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
                    m_impactPoint = newPosition;
                }

            }
            else // 경로가 짧은 적이 나올 경우(뒤로 바로 넘어지게)
            {
                m_animator.SetBool("kickdown", true);
                ChangeState(EnemyState.Down);
            }



        }

        // The position is written straight to the transform and not moved through the rigidbody.
        m_MyTransForm.position = newPosition;
    }
    private void UpdateLeave()
    {

    }

    private void UpdateRetreat()
    {

    }

    /// <summary>
    /// Same drift and facing as Idle, plus the countdown that triggers Attack.
    /// </summary>
    private void UpdateAttack()
    {
        // 공격
        if (player == null)
        {
            FindPlayer();
        }
        Vector3 v = Vector3.zero;
        v.z -= MapManager.Speed;
        m_rb.velocity = v;
        var dirToPlayer = m_playerTransForm.position - m_MyTransForm.position;
        m_MyTransForm.rotation = Quaternion.LookRotation(dirToPlayer);
        m_AttackWaitTime -= Time.deltaTime;
        if (m_AttackWaitTime <= 0f)
        {
            Attack();
        }
    }
    private void UpdateIdle()
    {
        if(player == null)
        {
            FindPlayer();
        }
        // 대기
        Vector3 v = Vector3.zero;
        v.z -= MapManager.Speed;
        m_rb.velocity = v;
        // 플레이어를 항상 바라보도록
        var dirToPlayer = m_playerTransForm.position - m_MyTransForm.position;
        m_MyTransForm.rotation = Quaternion.LookRotation(dirToPlayer);
    }

    private bool CheckRetreat()
    {
        return false;

    }

    /// <summary>
    /// The timer is reset before the facing test, so a shot skipped because the player looks away
    /// still waits a full period before the next try.
    /// </summary>
    private void Attack()
    {
        // 공격
        m_AttackWaitTime = m_waitTimeofAttack;
        // Angle between the player's forward and the line from the player to this soldier; above
        // 60 degrees the soldier is outside the cone in front of the player and does not fire.
        float viewAngle = Vector3.Angle(m_playerTransForm.forward, m_MyTransForm.position - m_playerTransForm.position);
        if (viewAngle > 60)
        {
            return;
        }
        var lookRot = Quaternion.LookRotation(m_MyTransForm.forward);
        Transform bullet = GameManager.Instance.BulletPool.Spawn(bulletName, muzzlePoint.position, lookRot);
        // DontRequireReceiver keeps a bullet without SetDamageValue from raising an error.
        bullet.SendMessage("SetDamageValue", m_attackDamage, SendMessageOptions.DontRequireReceiver);

        float effectVol = 0;

        // 발사 사운드
        fireEffect.Play();
        AudioManager.EffectAudioPlay(fireSoundName, effectVol);
    }
    /// <summary>
    /// Hits are ignored while down, bouncing or dead; otherwise the soldier is pushed 0.16 along
    /// +z, plays the hit trigger and takes damage, and enters Death once HP reaches zero.
    /// </summary>
    public void hitBullet(int damage) // 총알을 맞았을 때.
    {
        if (m_state == EnemyState.Down || m_state == EnemyState.Bounce || m_state == EnemyState.Death)
        {
            return;
        }
        if (m_Hp > 0f)
        {
            Vector3 newPos = m_MyTransForm.position;
            newPos.y += 0.1f;

            newPos = m_MyTransForm.position;
            newPos.z += 0.16f;
            m_MyTransForm.position = newPos;


            m_animator.SetTrigger("dmage");
            Damage(damage);


            if (m_Hp <= 0f)
            {
                ChangeState(EnemyState.Death);
            }
        }
    }
    /// <summary>
    /// Negative damage is clamped to 0, so the hit still flashes but changes no HP; for example HP
    /// 10 and damage 12 leaves -2 and sets the death flag. Cancelling running tweens first lets
    /// each hit restart the red-to-white flash, 0.03 s each way.
    /// </summary>
    private void Damage(int damage)
    {
        if (m_Hp <= 0f) // 중복 히트 방지
        {
            return;
        }
        if (damage < 0)
        {
            damage = 0;
        }
        m_Hp -= damage;
        if (m_Hp <= 0f)
        {
            m_animator.SetBool("death", true);
        }
        LeanTween.cancel(m_rendererObject);
        LeanTween.color(m_rendererObject, Color.red, 0.03f).setOnComplete(delegate ()
        {
            LeanTween.color(m_rendererObject, Color.white, 0.03f);
        });
        // UI 생성
        if (damage > 0)
        {
            Vector3 pos = m_MyTransForm.position;
            pos.y += 0.2f;
            GUIManager.Instance.AddDamageNumberUI(pos, damage.ToString());
        }
    }

    public void DeathAct() // 데스 애니메이션에서 사용
    {
        if (m_animator.GetBool("death"))
        {
        }
    }

    /// <summary>
    /// During Bounce, hitting a ground object turns the horizontal direction away from the first
    /// contact point and cuts horizontal speed to a tenth, for example 4 to 0.4.
    /// </summary>
    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Ground object")) // 땅에 닿을 경우
        {
            if (m_state == EnemyState.Bounce)
            {
            
                Vector3 vec = m_MyTransForm.position - collision.contacts[0].point;
                vec.y = 0;
                m_throwXZVec = vec.normalized;
                m_throwSpeedXZApply = m_throwSpeedXZApply / 10;
            }
        }
    }

    /// <summary>
    /// 애니메이션 함수
    /// </summary>

    private void OnMonsterDown()
    {
        if (m_animator.GetBool("kickkeep") == true)
            AudioManager.EffectAudioPlay("effect_hit_normal_01");
        if (m_animator.GetBool("death") && m_Hp <= 0f)
        {
            ChangeState(EnemyState.Death);
        }
        else
        {
            ChangeState(EnemyState.Down);
        }
    }
    private void OnDeath()
    {
        // Acts only when the death flag, zero HP and the Death state all agree.
        if (this.m_animator.GetBool("death") && m_Hp <= 0f && m_state == EnemyState.Death)
        {
            DeathAct();
        }
    }
    /// <summary>
    /// Clears both kick flags so the animator leaves the knockdown pose, and returns the soldier to
    /// Idle.
    /// </summary>
    private void OnStandUp()
    {
        m_animator.SetBool("kickkeep", false);
        m_animator.SetBool("kickdown", false);
        ChangeState(EnemyState.Idle);
    }
    /// <summary>
    /// A single kick freezes the soldier in Floating and plays the kick trigger; down, bouncing or
    /// dead soldiers ignore it.
    /// </summary>
    public override void oneKick(int damage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Down || m_state == EnemyState.Death)
        {
            return;
        }
        ChangeState(EnemyState.Floating);
        m_animator.SetTrigger("kick");

        Damage(damage);

        Vector3 newPos = transform.position;
        newPos.y += 0.1f;
    }

    public void kickAss(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down)
        {
            return;
        }
        // Flat direction from the kick point to the soldier, with x divided by 8 so the throw runs
        // mostly along z; a z at or below 0 becomes 0.1, so the soldier always flies toward +z.
        // Soldier at (1,0,2) and kick at (3,0,1) give (-0.25,0,1), about (-0.24,0,0.97) once
        // normalized.
        Vector3 vec = m_MyTransForm.position - kickAssMessage.position;
        vec.y = 0;
        vec.x = vec.x / 8f;
        if (vec.z <= 0)
        {
            vec.z = 0.1f;
        }
        m_throwXZVec = vec.normalized;  // 방향
        ChangeState(EnemyState.Bounce);
        float power = 1;
        float kickMinus;
        // One random divisor between 1 and 2 scales both speeds, so a weaker roll gives an arc
        // that is both shorter and lower.
        kickMinus = Random.Range(1f, 2f);
        m_throwSpeedXZApply = m_throwSpeedXZ / kickMinus * power;
        m_throwSpeedY = m_throwSpeedYConst / kickMinus;

        // 넘어지는 방향 정함
        // 플레이어가 바라보는 방향으로 각도를 돌림
        Quaternion bounceDirection = Quaternion.LookRotation(vec * -1.0f);
        // Faces back along the throw direction, so the fall plays the right way.
        m_MyTransForm.rotation = bounceDirection;
        m_impactPoint = m_MyTransForm.position;


        Vector3 newPos = m_MyTransForm.position;
        newPos.y += 0.1f;

        m_animator.SetBool("kickkeep", true);
        Damage(kickAssMessage.damage);

        newPos = m_MyTransForm.position;
        newPos.y += 0.3f;
        newPos.z -= 0.1f;
    }
    /// <summary>
    /// Same state guard as kickAss, then the same throw.
    /// </summary>
    public override void kickAssmax(KickAssMessage kickAssMessage)
    {
        if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down)
        {
            return;
        }
        kickAss(kickAssMessage);
    }

    /// <summary>
    /// Animation callback that marks the attack animation as started.
    /// </summary>
    private void OnAttackStart() // 공격 애니메이션에서 호출
    {
        m_AttackOn = true;
    }
    public override void Disappear()
    {

    }



}
