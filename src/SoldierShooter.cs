/*
 * Runs one shooting enemy as a per-frame state machine built on EnemyBase. ChangeState sets
 * animator flags, rigidbody velocity and constraints, and visibility for the state it is given,
 * and Update then calls the routine that matches m_state. The enemy drifts toward negative z with
 * the map, rushes when the player is inside view range, fires pooled bullets on a timer inside
 * attack range, and backs off in +z when the player is behind it. Kicks arrive through oneKick and
 * kickAssmax, which lead to a vertical fall (Damage) or a hand-integrated bouncing arc (Bounce).
 * Animation events then finish those sequences and, for a dead enemy, end in DeathAct despawning
 * it to the enemy pool.
 */
using UnityEngine;
using UnityEngine.UI;
using MadLevelManager;
using MyDefine;

/// <summary>
/// Members not declared here, such as m_animator, m_rb, m_state, m_Hp, the range and speed values
/// and FindPlayer, come from EnemyBase.
/// </summary>
public class SoldierShooter : EnemyBase {
	[SerializeField]
	[Header ("총알 프리펩")]
	public string bulletName;//총알 프리펩
	[SerializeField]
	[Header ("총알 시작 위치")]
	Transform muzzlePoint;//총알 시작 위치
	[SerializeField]
	[Header ("발사 사운드")]
	string fireSoundName;//발사사운드
	[SerializeField]
	[Header ("발사 이펙트")]
	ParticleSystem fireEffect;//발사 이펙트
	[SerializeField]
	GameObject m_weapon;
	[SerializeField]
	GameObject m_coverObject;
	[SerializeField]
	GameObject m_shadow;
	[SerializeField]
	ParticleSystem skillDamageEffect;//스킬 이펙트
	[SerializeField]
	TrailRenderer throwTrailEffect;
	/// <summary>
	/// Base horizontal launch speed for Bounce; KickMax divides it by a random value between 1 and
	/// 2.
	/// </summary>
	public float m_throwSpeedXZ;
	/// <summary>
	/// Vertical launch speed, divided by the same random value at launch; each rebound restarts
	/// from half of it.
	/// </summary>
	public float m_throwSpeedYConst;
	/// <summary>
	/// Subtracted from the vertical speed every second in Damage and Bounce.
	/// </summary>
	public float m_gravity;
	/// <summary>
	/// Unit horizontal direction of a Bounce flight, set by KickMax.
	/// </summary>
	Vector3 m_throwXZVec;
	/// <summary>
	/// Current horizontal Bounce speed, divided by 1.5 on every rebound.
	/// </summary>
	float m_throwSpeedXZApply;
	/// <summary>
	/// Current vertical speed, integrated frame by frame in UpdateDamage and UpdateBounce.
	/// </summary>
	float m_throwSpeedY;
	/// <summary>
	/// Ground point of the launch or of the last rebound; a landing within 1 unit of it ends the
	/// bounce.
	/// </summary>
	Vector3		m_impactPoint;
	/// <summary>
	/// Seconds since the last shot, compared against m_attackDelayTime in UpdateAttack.
	/// </summary>
	float m_attackTime;
	/// <summary>
	/// Target that Retreat and RetreatAttack walk toward; it is always set a fixed distance in +z
	/// from where the enemy stood.
	/// </summary>
	Vector3 m_reteatPos;
	// Use this for initialization
	public override void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level, int pathId){
		base.initAppearValue(pos, basePos, fAngle, appearZ, appearKind, appearChar, level, pathId);
		// Starting the timer at the full delay lets the first frame in Attack fire at once.
		m_attackTime = m_attackDelayTime;
	}

	/// <summary>
	/// Every branch zeroes the rigidbody velocity. Death, Down, Floating and Damage also freeze X
	/// and Z, so only the direct transform writes in UpdateDamage can move the enemy in those
	/// states.
	/// </summary>
	public override void ChangeState(EnemyState state){
		switch (state) {
		case EnemyState.AppearWait:
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_rb.velocity = Vector3.zero;
            // Freezing Y and all rotations keeps physics from lifting or tipping the body while it
            // walks.
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			// While waiting to appear, the enemy is invisible and, with the collider off, cannot
			// be hit.
			m_rendererObject.SetActive (false);
			m_weapon.SetActive (false);
			m_shadow.SetActive(false);
            if (m_coverObject)
            {
                m_coverObject.SetActive(false);
            }
            m_CapsuleCollider.enabled = false;
			break;
		case EnemyState.AppearMove:
			m_animator.SetBool("move", true);
			m_animator.SetBool("attack", false);
			m_rb.velocity = Vector3.zero;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			m_rendererObject.SetActive(true);
			m_weapon.SetActive (true);
			m_shadow.SetActive(true);
            if (m_coverObject)
            {
                m_coverObject.SetActive(true);
            }
            m_CapsuleCollider.enabled = true;
			// The smoke effect and sound play only for appear kinds above zero.
			if (m_appearKind > 0) {
				GameManager.Instance.EtcPool.Spawn ("fx_smoke", m_MyTransForm.position, Quaternion.identity);
				AudioManager.EffectAudioPlay ("effect_smoke");
			}
			break;
		case EnemyState.Death:
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_rb.velocity = Vector3.zero;
            m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
			throwTrailEffect.enabled = false;
			break;
		case EnemyState.Rush:
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool ("move", true);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EnemyState.Idle:
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EnemyState.Move:
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool ("move", true);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EnemyState.Attack:
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", true);
			m_rb.velocity = Vector3.zero;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EnemyState.Bounce:
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_rb.velocity = Vector3.zero;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			// The trail is shown only while the enemy flies through a Bounce arc.
			throwTrailEffect.enabled = true;
			break;
		case EnemyState.Down:
			m_animator.SetBool("kickkeep", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_animator.SetBool("kickdown", true);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
			throwTrailEffect.enabled = false;
			break;
		case EnemyState.Floating:
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool ("move", false);
			m_animator.SetBool ("attack", false);
			m_animator.SetBool ("kickkeep", false);
			// Floating and Damage both fire the kickup trigger; OnStandUp, reached from that
			// animation, returns the enemy to Idle.
			m_animator.SetTrigger ("kickup");
			m_rb.velocity = Vector3.zero;
            m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
			break;
		case EnemyState.Damage:
			m_animator.SetBool("move", false);
			m_animator.SetBool("attack", false);
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool ("kickkeep", false);
			m_animator.SetTrigger ("kickup");
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ | RigidbodyConstraints.FreezePositionZ;
			throwTrailEffect.enabled = false;
			break;
        // Nothing leaves the constraints and collider as the previous state set them.
        case EnemyState.Nothing:
            m_animator.SetBool("move", false);
            m_animator.SetBool("attack", false);
            m_rb.velocity = Vector3.zero;
			throwTrailEffect.enabled = false;
            break;
		case EnemyState.Retreat:
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool ("move", true);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
            m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		case EnemyState.RetreatAttack:
			m_animator.SetBool ("kickdown", false);
			m_animator.SetBool ("move", true);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
			break;
		}
		// The state is stored after its setup, so Update dispatches on it from the next frame.
		m_state = state;
	}
	// Update is called once per frame
	void Update () {
		// A boss warning despawns every living enemy unless the character is in Fever; Disappear
		// itself still skips enemies in Death or Nothing and those with no HP.
		if (GameManager.Instance.BossWarnning == true && m_animator.GetBool("death") == false && GameManager.m_Character.CharState != CharacterState.Fever) {
			Disappear ();
			return;
		}
		if (m_bDisappear) {
			Disappear ();
			return;
		}
		// Death and Down share one routine.
		switch (m_state) {
		case EnemyState.AppearWait:
			UpdateAppearWait ();
			break;
		case EnemyState.AppearMove:
			UpdateAppearMove (Time.deltaTime);
			break;
		case EnemyState.Idle:
			UpdateIdle ();
			break;
		case EnemyState.Move:
			UpdateMove ();
			break;
		case EnemyState.Rush:
			UpdateRush ();
			break;
		case EnemyState.Attack:
			UpdateAttack ();
			break;
		case EnemyState.Death:
			UpdateHoding ();
			break;
		case EnemyState.Bounce:
			UpdateBounce ();
			break;
		case EnemyState.Down:
			UpdateHoding ();
			break;
		case EnemyState.Floating:
			UpdateFloating ();
			break;
		case EnemyState.Damage:
			UpdateDamage ();
			break;
        case EnemyState.Nothing:
            UpdateNoting();
            break;
		case EnemyState.Retreat:
			UpdateRetreat ();
			break;
		case EnemyState.RetreatAttack:
			UpdateRetreatAttack ();
			break;
		}
		// Runs after the state routine, but only on frames that did not return early above.
		CheckDownOfZero ();
	}

	/// <summary>
	/// Walks back toward m_reteatPos at m_etcMoveSpeed and switches to Rush once it has passed that
	/// point in z, so the enemy resumes chasing right after stepping back.
	/// </summary>
	void UpdateRetreatAttack(){
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		// Skill and Fever states of the character put the enemy into Idle, which handles the drift
		// for those states.
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever) {
			ChangeState (EnemyState.Idle);
			return;
		}
		Vector3 vecTarget = m_reteatPos - m_MyTransForm.position;
		// A negative z difference means the target lies behind the enemy's current position.
		if (vecTarget.z < 0.0f) {
			ChangeState (EnemyState.Rush);
			return;
		}
		vecTarget.y = 0;
		m_MyTransForm.rotation = Quaternion.LookRotation (vecTarget);
		Vector3 moveVec = vecTarget.normalized * m_etcMoveSpeed;
		m_rb.velocity = moveVec;
	}

	/// <summary>
	/// Falls straight down from the current height. With m_throwSpeedY 0 (set by KickUP), m_gravity
	/// 10 and a 0.02 s frame, the first step drops 0.002 and the speed becomes -0.2. Landing clamps
	/// y to 0 and switches to Down.
	/// </summary>
	void UpdateDamage(){
		Vector3 nowPos = m_MyTransForm.position;
		// Distance covered this frame at constant acceleration: v·dt − ½·g·dt².
		float deltaY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
		nowPos.y += deltaY;
		if (nowPos.y <= 0.0f) {
			nowPos.y = 0.0f;
			m_animator.SetBool("kickdown", true);
			ChangeState (EnemyState.Down);
		}
		m_MyTransForm.position = nowPos;
		// The velocity is cleared so physics adds nothing to the manual movement.
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Only turns to face the player on the ground plane. Leaving Floating depends on the OnStandUp
	/// animation event.
	/// </summary>
	void UpdateFloating(){
		if (player == null) {
			FindPlayer ();
		}

		Vector3 vecTarget = m_playerTransForm.position - m_MyTransForm.position;
		vecTarget.y = 0;
		m_MyTransForm.rotation = Quaternion.LookRotation (vecTarget);
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Same walk as UpdateRetreatAttack, but passing m_reteatPos leads to Idle instead of Rush.
	/// </summary>
	void UpdateRetreat(){
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever) {
			ChangeState (EnemyState.Idle);
			return;
		}
		Vector3 vecTarget = m_reteatPos - m_MyTransForm.position;
		vecTarget.y = 0;
		if (vecTarget.z < 0.0f) {
			ChangeState (EnemyState.Idle);
			return;
		}
		m_MyTransForm.rotation = Quaternion.LookRotation (vecTarget);
		Vector3 moveVec =  vecTarget.normalized * m_etcMoveSpeed;
		m_rb.velocity = moveVec;
	}

	/// <summary>
	/// The checks run in a fixed order: stop, skill or Fever, past z 0, player behind, out of
	/// range. Only when none applies does the enemy turn toward the player and fire on the timer.
	/// </summary>
	void UpdateAttack(){
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever) {
			ChangeState (EnemyState.Idle);
			return;
		}
		if (player == null) {
			FindPlayer ();
		}
		// An enemy at or behind z 0 stops acting for good by entering Nothing.
		if (m_MyTransForm.position.z <= 0) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		Vector3 vecTarget = m_playerTransForm.position - m_MyTransForm.position;
		vecTarget.y = 0;
		//뒤에 플레이어가 있으면 어택
		if (vecTarget.z > 0) {
			m_reteatPos = m_MyTransForm.position;
			m_reteatPos.z += 0.5f;
			ChangeState (EnemyState.RetreatAttack);
			return;
		}
		//멀면 가까이 가기
		if (vecTarget.magnitude > m_attackRange) {
			ChangeState (EnemyState.Idle);
			return;
		}
		m_MyTransForm.rotation = Quaternion.LookRotation (vecTarget);
		// With m_attackDelayTime 1.5 at 60 frames per second, a shot fires about every 90 frames.
		// Attack resets the timer to 0.
		m_attackTime += Time.deltaTime;
		if (m_attackTime >= m_attackDelayTime) {
			Attack();
		}
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Moves along m_throwXZVec at constant speed while y follows the same integration as
	/// UpdateDamage. On landing more than 1 unit from the last impact at z ≥ 0, the enemy rebounds;
	/// otherwise it goes Down.
	/// </summary>
	void UpdateBounce(){
		Vector3 nowPos = m_MyTransForm.position;
		float xzSpeed = m_throwSpeedXZApply;
		float distanceXZ = Time.deltaTime * xzSpeed;
		Vector3 deltaXZ = m_throwXZVec * distanceXZ;

		nowPos += deltaXZ;

		float deltaY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		m_throwSpeedY = m_throwSpeedY - m_gravity * Time.deltaTime;
		nowPos.y += deltaY;
		if (nowPos.y <= 0.0f) {
			nowPos.y = 0.0f;
			if ((m_impactPoint - nowPos).magnitude > 1.0f) {
				// Landing at negative z always ends the bounce.
				if (nowPos.z < 0) {
					ChangeState (EnemyState.Down);
				} else {
					// Every rebound uses the same vertical speed, so the flight time stays fixed
					// while the horizontal speed shrinks. With YConst 4, gravity 10 and speed 4,
					// each hop lasts 0.4 s and covers 1.6, then about 1.07, then 0.71. The third
					// hop is within 1 unit, so the enemy goes Down.
					m_throwSpeedY = m_throwSpeedYConst / 2f;
					m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
					m_impactPoint = nowPos;
				}
			} else {
				ChangeState (EnemyState.Down);
			}
		}
		m_MyTransForm.position = nowPos;
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Chases the player through rigidbody velocity at m_normalMoveSpeed and switches to Attack
	/// once the player is within m_attackRange.
	/// </summary>
	void UpdateRush(){
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever) {
			ChangeState (EnemyState.Idle);
			return;
		}
		if (player == null) {
			FindPlayer ();
		}
		if (m_MyTransForm.position.z <= 0) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		Vector3 vecTarget = m_playerTransForm.position - m_MyTransForm.position;
		vecTarget.y = 0;
		//뒤에 플레이어가 있으면 어택
		if (vecTarget.z > 0) {
			m_reteatPos = m_MyTransForm.position;
			m_reteatPos.z += 0.5f;
			ChangeState (EnemyState.RetreatAttack);
			return;
		}
		if (vecTarget.magnitude <= m_attackRange) {
			ChangeState (EnemyState.Attack);
			return;
		}
		vecTarget.y = 0;
		Vector3 moveVec = Vector3.zero;
		moveVec = vecTarget.normalized * m_normalMoveSpeed;
		m_rb.velocity = moveVec;
		m_MyTransForm.rotation = Quaternion.LookRotation (vecTarget);
	}

	/// <summary>
	/// Follows m_wayPointPath one point at a time by moving the transform directly, then enters
	/// Idle after the last point. Only Fever, not the skill states, interrupts it here.
	/// </summary>
	void UpdateMove(){
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (GameManager.m_Character.CharState == CharacterState.Fever) {
			ChangeState (EnemyState.Idle);
			return;
		}
		
		// Y is not zeroed here, so the view-range test includes the height difference.
		Vector3 vecTarget = m_playerTransForm.position - m_MyTransForm.position;
		if (vecTarget.z > 0) {
			m_reteatPos = m_MyTransForm.position;
			m_reteatPos.z += 2.0f;
			ChangeState (EnemyState.Retreat);
			return;
		}
		//근처에 player가 있다면 돌진
		if (vecTarget.magnitude <= m_viewRange) {
			ChangeState (EnemyState.Rush);
			return;
		}
		if (m_MyTransForm.position.z <= 0) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		//경로따라 이동
		Vector3 nowPos = m_MyTransForm.position;
		// Path points are offsets from the appear base position.
		Vector3 pathPos = m_wayPointPath.m_points[m_wayCurrentPointIndex]+ m_appearBasePos;
		Vector3 moveVec = pathPos - nowPos;
		moveVec.y = 0;
		Vector3 xz_Vec = moveVec.normalized * m_normalMoveSpeed  * Time.deltaTime;
		m_MyTransForm.rotation = Quaternion.LookRotation (moveVec);
		// The step would reach or overshoot the point, so the enemy snaps onto it. For example,
		// speed 3 with dt 0.02 gives a step of 0.06; a remaining distance of 0.05 snaps.
		if (xz_Vec.magnitude >= moveVec.magnitude) {
			nowPos = pathPos;
			m_MyTransForm.position = nowPos;
			int pathLen = m_wayPointPath.m_points.GetLength (0);
			m_wayCurrentPointIndex++;
			if(m_wayCurrentPointIndex >= pathLen) {
                ChangeState(EnemyState.Idle);
				return;
			}
			// Re-entering Move only resets the animator flags and velocity; the next frame aims at
			// the new index.
			ChangeState (EnemyState.Move);
		} else {
			nowPos += xz_Vec;
			m_MyTransForm.position = nowPos;
			m_rb.velocity = Vector3.zero;
		}
	}

	/*------------------------------------------------
	UpdateIdle ()
	[설명]main에서 호출됨. 모든 적 유닛의 비활성화 상태 머신.
	주인공을 발견했는지 검사, 
	------------------------------------------------*/
	void UpdateIdle(){
		// In plain Idle the enemy scrolls with the map toward negative z at MapManager.Speed and
		// keeps testing for a player behind it or within view range.
		if (m_nothingtodo) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (player == null) {
			FindPlayer ();
		}
		
		if (m_MyTransForm.position.z <= 0) {
			ChangeState (EnemyState.Nothing);
			return;
		}
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever) {
			Vector3 vecFeverMove =  Vector3.zero;
			// During ActiveSkill the enemy stands still; the other skill states and Fever keep it
			// scrolling with the map.
			if (GameManager.m_Character.CharState != CharacterState.ActiveSkill) {
				vecFeverMove.z -= MapManager.Speed;
			}
			m_rb.velocity = vecFeverMove;
			return;
		}

		Vector3 vecTarget = m_playerTransForm.position - m_MyTransForm.position;
		vecTarget.y = 0;
		if (vecTarget.z > 0) {
			m_reteatPos = m_MyTransForm.position;
			m_reteatPos.z += 2.0f;
			ChangeState (EnemyState.Retreat);
			return;
		}

		//근처에 player가 있다면 돌진
		if (vecTarget.magnitude <= m_viewRange) {
			ChangeState (EnemyState.Rush);
			return;
		}

		Vector3 moveVec =  Vector3.zero;
		moveVec.z -= MapManager.Speed;
		m_rb.velocity = moveVec;
	}

	/// <summary>
	/// Spawns a bullet from the pool at the muzzle with the enemy's facing, passes it the position
	/// and damage, plays the effect and sound, and restarts the shot timer.
	/// </summary>
	void Attack(){
		if (player == null) {
			FindPlayer ();
		}

		Quaternion bulletAngle = Quaternion.LookRotation (m_MyTransForm.forward);
        Transform bullet = GameManager.Instance.BulletPool.Spawn(bulletName, muzzlePoint.position, bulletAngle);
        bullet.gameObject.SetActive(true);
        // This message uses the default option, which requires a receiver; the damage message
        // below does not.
        bullet.gameObject.SendMessage("SetPosition", muzzlePoint.position);
        bullet.gameObject.SendMessage("SetDamageValue", m_attackDamage, SendMessageOptions.DontRequireReceiver);

		float volume = 0.0f;
		fireEffect.Play ();

		AudioManager.EffectAudioPlay (fireSoundName, volume);
		m_attackTime = 0;
	}

	/// <summary>
	/// Ignored once HP is at or below 0, and negative damage counts as 0. For example, HP 5 and
	/// damage 8 leave HP at -3, set the death flag and show "8" just above the enemy.
	/// </summary>
	void Damage(int damage){
		if (m_Hp <= 0) {
			return;
		}
		if (damage < 0) {
			damage = 0;
		}
		m_Hp -= damage;
		if (m_Hp <= 0) {
			m_animator.SetBool ("death", true);
		}

		if (damage > 0) {
			Vector3 numberPos = m_MyTransForm.position; numberPos.y += 0.2f;
			GUIManager.Instance.AddDamageNumberUI (numberPos, damage.ToString ());
		}
	}

	/// <summary>
	/// Acts only when the death flag is set: it drops an item, spawns the death effect, plays the
	/// sounds and returns the object to the enemy pool.
	/// </summary>
	public void DeathAct(){
		if (m_animator.GetBool ("death")) {
			DropItem ();
			Transform fxDeath =  GameManager.Instance.EtcPool.Spawn ("fx_mon_dead", m_MyTransForm.position, Quaternion.Euler (new Vector3 (-90.0f, 0, 0)));
			AudioManager.EffectAudioPlay ("voice_soldier_dead_02");
			AudioManager.EffectAudioPlay ("effect_explosion_normal_02");
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}

	/// <summary>
	/// Pushes the enemy 0.2 units straight away from the player on the ground plane and zeroes the
	/// vertical speed. UpdateDamage then drops it from its current height.
	/// </summary>
	void KickUP(){
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death) {
			return; //공중에 있는 것은 무시 시킨다.
		}
		if (player == null) {
			FindPlayer ();
		}
		Vector3 myPos = m_MyTransForm.position;
		m_throwSpeedY = 0;
		Vector3 vecTarget = myPos - m_playerTransForm.position;
		vecTarget.y = 0;
		myPos += vecTarget.normalized * 0.20f;
		m_MyTransForm.position = myPos;
		myPos.y += 0.15f;
		ShowDamageEffect (myPos);
		ChangeState (EnemyState.Damage);
	}

	/// <summary>
	/// Launches the enemy away from the kick position. X is divided by 8, so the flight leans
	/// toward +z, and z is forced to at least 0.1 so the arc never heads toward negative z. For
	/// example, an offset of (2,0,1) becomes (0.25,0,1), which normalizes to about (0.24,0,0.97).
	/// </summary>
	void KickMax(KickAssMessage kickAssMessage){
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death) {
			return; //공중에 있는 것은 무시 시킨다.
		}
		m_animator.SetBool ("kickkeep", true);
		Vector3 vecTarget = m_MyTransForm.position - kickAssMessage.position;
		vecTarget.y = 0;
		vecTarget.x = vecTarget.x / 8.0f;
		if (vecTarget.z <= 0.0f) {
			vecTarget.z = 0.1f;
		}
		m_throwXZVec = vecTarget.normalized;
		float damageValue = 1.0f;
		// The same random divisor scales both launch speeds. A value of 2 halves both, giving a
		// shorter and lower throw.
		float randValue = UnityEngine.Random.Range (1.0f, 2.0f);
		m_throwSpeedXZApply = m_throwSpeedXZ / randValue; //던지는 거리느 ㅣ값
		damageValue = damageValue * 1f;
		m_throwSpeedXZApply = m_throwSpeedXZApply * damageValue;
		m_throwSpeedY = m_throwSpeedYConst / randValue;
		// While flying, the enemy faces back toward the kick position.
		Quaternion rotVec = Quaternion.LookRotation(vecTarget * -1.0f);
		m_MyTransForm.rotation = rotVec;
		m_impactPoint = m_MyTransForm.position;//던지는 시작 포인트
		Vector3 effectPos = m_MyTransForm.position;
		effectPos.y += 0.15f;
		ShowDamageEffect (effectPos);
		ChangeState (EnemyState.Bounce);
	}

	/// <summary>
	/// If the death flag is set, the enemy moves on to Death. Clearing kickdown either way lets the
	/// down animation end.
	/// </summary>
	void OnMonsterDown(){//다운된 애니메이션이 끝나는 시점 이벤트
		if (m_animator.GetBool ("death")) {
			ChangeState (EnemyState.Death); //죽음
		}
		m_animator.SetBool ("kickdown", false); //다운 애니 -> 클립 -> 루프 기능 끄기
	}

	/// <summary>
	/// Only a dead enemy already in Death is removed, so this event does nothing for a living
	/// enemy.
	/// </summary>
	void OnDeath(){//다운되서 튕겨나가는 애니메이션이 끝나는 시점 이벤트
		if (m_animator.GetBool ("death") && m_state == EnemyState.Death) {
			DeathAct ();
		}
	}

	void OnStandUp(){//kickup애니메이션에서 stand_up클립이 다았을때 발생.
		m_animator.SetBool ("kickkeep", false); //void OnMonsterDown으로 넘어가서 down애니메이션 클립의 무한 루프 체크 해제 해준다.
		m_animator.SetBool ("kickdown", false);
		ChangeState (EnemyState.Idle);
	}

	void OnAttackStart(){
		
	}

	/// <summary>
	/// Removes the enemy without dropping an item, placing the effect slightly below ground. It
	/// skips enemies that are dying, out of HP or in Nothing.
	/// </summary>
	public override void Disappear(){
		if (m_state == EnemyState.Death || m_Hp <= 0.0f || m_state == EnemyState.Nothing) {
			return;
		}

		Vector3 disPos = m_MyTransForm.position;
		disPos.y = -0.3f;
		Transform fxDeath =  GameManager.Instance.EtcPool.Spawn ("fx_mon_dead", disPos, Quaternion.Euler (new Vector3 (-90.0f, 0, 0)));

		AudioManager.EffectAudioPlay ("effect_explosion_normal_02");
		GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
	}

	/// <summary>
	/// The damage argument is not applied here. Enemies in the air, down or already falling ignore
	/// this kick; the rest enter Floating.
	/// </summary>
	public override void oneKick(int damage){
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death ||m_state == EnemyState.Down || m_state == EnemyState.Damage) {
			return; //공중에 있는 것은 무시 시킨다.
		}
		ChangeState(EnemyState.Floating);
		Vector3 numberPos = m_MyTransForm.position; numberPos.y += 0.15f;
	}

	/// <summary>
	/// Damage is applied before choosing the reaction. A ground kick on an enemy still alive lifts
	/// it with KickUP; any other kick, or a ground kick that killed it, throws it into Bounce with
	/// KickMax.
	/// </summary>
	public override void kickAssmax(KickAssMessage kickAssMessage){
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death) {
			return; //공중에 있는 것은 무시 시킨다.
		}
		Damage(kickAssMessage.damage);
		if (kickAssMessage.kind == DefineSkill.kick_ground && !m_animator.GetBool ("death")) {
			KickUP ();
		} else {
			KickMax (kickAssMessage);
		}
	}
}
