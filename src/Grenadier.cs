/*
 * Controls an enemy that follows a waypoint path, rushes the player once within view range, and
 * throws grenades from alternating hands while within attack range. It can also be kicked into a
 * short fall or a bouncing throw, and it can be knocked down. Update runs one per-frame routine
 * chosen by m_state. ChangeState sets the animator flags, rigidbody constraints, grenade props and
 * trail for the new state, then stores it. The On… methods are not called anywhere in this class;
 * they advance the throw loop and the fall, stand-up and death sequence. oneKick and kickAssmax
 * apply damage, then choose between a short drop (Damage state) and a ballistic throw (Bounce
 * state).
 */
using UnityEngine;
using MyDefine;

public class Grenadier : EnemyBase {
	/// <summary>
	/// Upper limit on grenades per volley, however high the level gets.
	/// </summary>
	protected const int GRENADIER_MAX_BULLET_COUNT = 4;
	
	[SerializeField,Header("총알 프리펩")]
	public string bulletName;	
	[SerializeField,Header("총알 시작 위치")]
	private Transform muzzlePointL;
	[SerializeField]
	private Transform muzzlePointR;
	[Header("폭탄")]
	[SerializeField]
	private GameObject m_boomL;
	[SerializeField]
	private GameObject m_boomR;

	[Header("이펙트")]
	[SerializeField]
	private ParticleSystem m_boomEffectL;
	[SerializeField]
	private ParticleSystem m_boomEffectR;
	
	[SerializeField]
	private GameObject m_shadow;
	[SerializeField]
	private TrailRenderer throwTrailEffect;
	/// <summary>
	/// Base horizontal throw speed; KickMax divides it by a random factor between 1 and 2.
	/// </summary>
	public float m_throwSpeedXZ;
	/// <summary>
	/// Base vertical launch speed; KickMax divides it by the same random factor, and each later
	/// bounce restarts at half of it.
	/// </summary>
	public float m_throwSpeedYConst;
	/// <summary>
	/// Downward acceleration used by UpdateDamage and UpdateBounce.
	/// </summary>
	public float m_gravity;
	
	/// <summary>
	/// Unit horizontal direction of the current throw, set by KickMax.
	/// </summary>
	private Vector3 m_throwXZVec;
	/// <summary>
	/// Current horizontal throw speed; each bounce divides it by 1.5.
	/// </summary>
	private float m_throwSpeedXZApply;
	/// <summary>
	/// Vertical velocity, integrated every frame while airborne and reduced by m_gravity·dt each
	/// frame.
	/// </summary>
	private float m_throwSpeedY;
	/// <summary>
	/// Landing point of the previous bounce, used to decide whether the enemy bounces again.
	/// </summary>
	private Vector3 m_impactPoint;
	
	/// <summary>
	/// Target point for the Retreat state. Update refreshes it while appearing or moving, Attack
	/// entry copies the current position, and UpdateAttack overwrites only its z.
	/// </summary>
	private Vector3 m_reteatPos;
	
	
	/// <summary>
	/// Bullets per volley, derived from level in initAppearValue.
	/// </summary>
	private int m_MaxBulletCount;
	/// <summary>
	/// Bullets thrown so far in the current volley; OnAttack increments it.
	/// </summary>
	private int m_BulletCount;
	/// <summary>
	/// Time accumulated toward m_attackDelayTime between volleys.
	/// </summary>
	private float m_attackTime;
	private bool m_attackWait;
	private bool m_attacking;
	
	public override void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level , int pathId ) {
		base.initAppearValue (pos, basePos,  fAngle, appearZ, appearKind, appearChar,  level,  pathId );
		// Starting the timer at the full delay makes the first volley begin on the first
		// UpdateAttack frame, because ChangeState(Attack) does not reset the timer.
		m_attackTime = m_attackDelayTime;
		m_attackWait = true;
		m_attacking = false;
		
		// Adds one bullet per four levels: level 0–3 gives 1, 4–7 gives 2, 8–11 gives 3, and 12 or
		// more gives 4 after the clamp below.
		m_MaxBulletCount  = (int)(1+(m_level/(float)4));
		if (m_MaxBulletCount > GRENADIER_MAX_BULLET_COUNT) {
			m_MaxBulletCount = GRENADIER_MAX_BULLET_COUNT;
		}
	}
	
	/// <summary>
	/// Applies each state's visuals and physics before storing it. Because m_state is assigned only
	/// after the switch, code inside a case still sees the previous state.
	/// </summary>
	public override void ChangeState (EnemyState state) {
		switch (state) {
		case EnemyState.AppearWait:
			m_animator.SetBool ("move", false);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			// Keeps the enemy on the ground plane and stops tipping while it walks; states that
			// are not airborne or held use this same mask.
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			// While waiting to appear, the model, grenades, their effects and the shadow are all
			// hidden.
			m_rendererObject.SetActive(false);
			m_boomL.SetActive(false);
			m_boomR.SetActive(false);
			m_boomEffectL.Stop ();
			m_boomEffectR.Stop ();
			m_shadow.SetActive(false);
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;
			break;
		case EnemyState.AppearMove:
			m_animator.SetBool("move", true);
			m_animator.SetBool ("attack", false);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			m_rendererObject.SetActive(true);
			m_shadow.SetActive(true);
			
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;
			
			// The smoke puff and sound play only for non-zero appearance kinds.
			if( m_appearKind > 0 ) {
				GameManager.Instance.EtcPool.Spawn("fx_smoke",m_MyTransForm.position,Quaternion.identity);
				AudioManager.EffectAudioPlay( "effect_smoke", 0);
			}
			break;
			
		case EnemyState.Death :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			// Freezing every position axis holds the body where it fell while the death animation
			// plays.
			m_rb.constraints = RigidbodyConstraints.FreezePosition |
				RigidbodyConstraints.FreezeRotation;
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;

			break;
			
		case EnemyState.Rush :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", true);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;
			
			break;

		case EnemyState.Idle :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;

			break;

		case EnemyState.Move :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", true);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			throwTrailEffect.enabled = false;
			m_CapsuleCollider.enabled = true;
			
			break;
		case EnemyState.Attack :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			// Entering Attack clears the volley counters and records the current spot as the
			// default retreat target. The attack timer keeps its accumulated value.
			m_BulletCount = 0;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			m_attackWait = true;
			m_attacking = false;
			
			m_reteatPos = m_MyTransForm.position;

			break;
		case EnemyState.Bounce :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
				RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			m_CapsuleCollider.enabled = true;
			// Bounce is the only state that turns the throw trail on.
			throwTrailEffect.enabled = true;

			break;
			
		case EnemyState.Down:
			m_animator.SetBool("kickkeep", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_animator.SetBool("kickdown", true);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			// Down pins the body in place while the kickdown animation plays; OnStandUp later
			// moves it to Idle.
			m_rb.constraints = RigidbodyConstraints.FreezePosition |
				RigidbodyConstraints.FreezeRotation;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			break;
			
		case EnemyState.Floating:
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", false);
			m_animator.SetBool ("attack", false);
			m_animator.SetBool("kickkeep", false);
			// Floating fires the kickup trigger and waits with no per-frame update until KickUP or
			// KickMax changes the state.
			m_animator.SetTrigger("kickup");
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePosition |
				RigidbodyConstraints.FreezeRotation;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
				break;
			
		// Damage leaves the collider as it is and freezes rigidbody position, because UpdateDamage
		// moves the transform directly.
		case EnemyState.Damage :
			m_animator.SetBool ("move", false);
			m_animator.SetBool ("attack", false);
			
			m_animator.SetBool ("kickdown", false );
			m_animator.SetBool("kickkeep",false );
			m_animator.SetTrigger("kickup");
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePosition |
				RigidbodyConstraints.FreezeRotation ;
			throwTrailEffect.enabled = false;
			break;

		case EnemyState.Nothing :
			m_animator.SetBool ("move", false);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			throwTrailEffect.enabled = false;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
					RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			break;
			
			
		case EnemyState.Retreat :
			m_animator.SetBool("kickdown", false);
			m_animator.SetBool("move", true);
			m_animator.SetBool ("attack", false);
			m_boomL.SetActive(true);
			m_boomR.SetActive(true);
			m_boomEffectL.Play ();
			m_boomEffectR.Play ();
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY |
					RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezeRotationZ;
			break;
		}
		
		// States with no case still get stored here, but their visuals and physics are left
		// unchanged.
		m_state = state;
	}
	
	protected void Update() {
		// A boss warning removes this enemy unless it is already dying or the character is in
		// Fever.
		if( GameManager.Instance.BossWarnning && !m_animator.GetBool("death") && GameManager.m_Character.CharState != CharacterState.Fever ) {
			Disappear();
			return;
		}
		if( m_bDisappear ) {
			Disappear();
			return;
		}
		
		switch (m_state) {
		case EnemyState.AppearWait :
			UpdateAppearWait();
			break;
		case EnemyState.AppearMove :
			// Keeps the retreat target tracking the enemy's position while it moves, so a later
			// Retreat has a current point to head for.
			m_reteatPos = m_MyTransForm.position;
			UpdateAppearMove(Time.deltaTime);
			break;

		case EnemyState.Move :
			m_reteatPos = m_MyTransForm.position;
			UpdateMove();
			break;
			
		case EnemyState.Idle :
			UpdateIdle();
			break;
			
		case EnemyState.Rush :
			UpdateRush();
			break;
			
		case EnemyState.Retreat :
			UpdateRetreat();
			break;
			
		case EnemyState.Nothing :
			UpdateNoting();
			break;

		case EnemyState.Death :
			UpdateHoding();
			break;
			
		case EnemyState.Attack :
			UpdateAttack();
			break;
			
		case EnemyState.Bounce :
			UpdateBounce();
			break;
			
		case EnemyState.Down:
			UpdateHoding();
			break;
			
		// Floating has no per-frame work; the enemy waits for a kick handler to move it on.
		case EnemyState.Floating:
			
			break;
			
		case EnemyState.Damage :
				UpdateDamage();
			break;
		}
		
		CheckDownOfZero();
	}
	
	/// <summary>
	/// Drops the enemy under gravity from its current height. With y += v·dt − ½·g·dt² and v = 0
	/// set by KickUP, g = 9.8 and dt = 0.02, the first frame lowers it by about 0.002.
	/// </summary>
	void UpdateDamage () {
		Vector3 position = m_MyTransForm.position;
		float yPos = (m_throwSpeedY * Time.deltaTime - (0.5f * m_gravity * Time.deltaTime*Time.deltaTime) );
		m_throwSpeedY = (m_throwSpeedY - m_gravity*Time.deltaTime);
		position.y += yPos;
		
		// Reaching the ground clamps y to 0 and hands over to Down.
		if (position.y <= 0f ) {
			position.y = 0;
			m_animator.SetBool ("kickdown", true);
			this.ChangeState (EnemyState.Down);
		}
		m_MyTransForm.position = position;
		m_rb.velocity = Vector3.zero;
	}
	

	
	/// <summary>
	/// Checks run in a fixed order: Fever goes to Idle, then the player within view range goes to
	/// Rush, then z ≤ 0 goes to Nothing. Only if none apply does the enemy step along the path.
	/// </summary>
	void UpdateMove () {
		if( GameManager.m_Character.CharState ==CharacterState.Fever )
		{
			this.ChangeState (EnemyState.Idle);
			return;
		}

		Vector3 diffPlayerVec = m_playerTransForm.position - m_MyTransForm.position;
		if(  diffPlayerVec.magnitude <= m_viewRange ) {
			this.ChangeState (EnemyState.Rush);
			return;
		}
		
		if( m_MyTransForm.position.z <=0 ) {
			this.ChangeState(EnemyState.Nothing);
			return;
		}
		
		Vector3 nowPosition = m_MyTransForm.position;
		// Path points are offsets from m_appearBasePos, and y is zeroed so movement stays
		// horizontal.
		Vector3 direction = (m_wayPointPath.m_points[m_wayCurrentPointIndex] + m_appearBasePos) - nowPosition;
		direction.y = 0;
		Vector3 moveVec = direction.normalized * m_normalMoveSpeed * Time.deltaTime;
		
		m_MyTransForm.rotation =  Quaternion.LookRotation( direction );
			
		// When this frame's step would reach or pass the waypoint, the enemy snaps onto it instead
		// of overshooting. For example, with speed 2 and dt 0.02 the step is 0.04, so a remaining
		// distance of 0.03 snaps.
		if( moveVec.magnitude >= direction.magnitude ) {
			
			nowPosition = m_wayPointPath.m_points[m_wayCurrentPointIndex]+ m_appearBasePos;
			
			m_MyTransForm.position = nowPosition;
			int nPointCount = m_wayPointPath.m_points.GetLength (0);
			m_wayCurrentPointIndex++;
			
			if ( m_wayCurrentPointIndex >= nPointCount) 
			{
				this.ChangeState (EnemyState.Idle);
			}
			else {
				// Re-entering Move resets velocity and animator flags before the enemy heads for
				// the next point.
				this.ChangeState (EnemyState.Move);
			}
		}
		else {
			nowPosition = nowPosition + moveVec;
			m_MyTransForm.position = nowPosition;
			m_rb.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// Leaves Attack when the player uses a skill or Fever, when the enemy reaches z ≤ 0, when the
	/// player's forward limit passes it, or when the player moves out of range. Otherwise it faces
	/// the player and times the next volley.
	/// </summary>
	void UpdateAttack () {
		if( GameManager.m_Character.CharState ==CharacterState.PBSkill ||
		   GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState ==CharacterState.Fever) {
			this.ChangeState (EnemyState.Idle);
			return;
		}
		if (player == null) {
			this.FindPlayer ();
		}
		
		if (m_MyTransForm.position.z <= 0) {
			this.ChangeState (EnemyState.Nothing);
			return;
		}
		
		Vector3 toPlayerVec = m_playerTransForm.position - m_MyTransForm.position;
		toPlayerVec.y = 0;
		
		// If the enemy is more than 0.8 behind the character's maximum z, the retreat target's z
		// becomes that line, so Retreat walks it forward to it.
		if( GameManager.m_Character.GetMoveMaxZ() -0.8f > m_MyTransForm.position.z ) {
			m_reteatPos.z = GameManager.m_Character.GetMoveMaxZ() -0.8f;
			this.ChangeState (EnemyState.Retreat);
			return;
		}
		if (toPlayerVec.magnitude > m_attackRange) {
			ChangeState (EnemyState.Idle);
			return;
		}
		
		m_rb.velocity = Vector3.zero;
		m_MyTransForm.rotation = Quaternion.LookRotation (toPlayerVec);
		
		// The timer runs only between volleys, while no throw sequence is active.
		if (m_attackWait && !m_attacking) {
			m_attackTime += Time.deltaTime;
			
			if (m_attackTime >= m_attackDelayTime) {
				
				m_attackTime = 0.0f;
				m_attacking = true;
				m_BulletCount = 0;
				m_animator.SetBool ("attack", true);
				
				// m_BulletCount was just reset to 0, so every volley starts from side 0, the left
				// hand.
				int nNextSide = m_BulletCount % 2;
				m_animator.SetInteger ("attackside", nNextSide);
			}
			
		}
	}
	
	/// <summary>
	/// While the player is in a skill or Fever, the enemy drifts backward at map speed; during
	/// ActiveSkill it stands still instead.
	/// </summary>
	void UpdateIdle () {
		if (player == null) {
			this.FindPlayer ();
		}
		
		if (m_MyTransForm.position.z <= 0) {
			this.ChangeState (EnemyState.Nothing);
			return;
		}
		
		if( GameManager.m_Character.CharState ==CharacterState.PBSkill ||
		   GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState ==CharacterState.Fever) {
			Vector3 moveVec = Vector3.zero;
			if (GameManager.m_Character.CharState !=CharacterState.ActiveSkill) {
				moveVec.z -= MapManager.Speed; 
			}
			m_rb.velocity = moveVec;
			return;
		}
		
		Vector3 toPlayerVec = m_playerTransForm.position - m_MyTransForm.position;
		toPlayerVec.y = 0;
		
		if( GameManager.m_Character.GetMoveMaxZ() -0.8f > m_MyTransForm.position.z ) {
			// Unlike UpdateAttack, this leaves m_reteatPos as last stored, so Retreat heads for
			// that stored point.
			this.ChangeState (EnemyState.Retreat);
			return;
		}
		
		if (toPlayerVec.magnitude <= m_viewRange) {
			ChangeState (EnemyState.Rush);
		} else {
			Vector3 moveVec = Vector3.zero;
			moveVec.z -= MapManager.Speed;
			m_rb.velocity = moveVec;
		}
	}
	
	void UpdateLeave() {
		
	}
	/// <summary>
	/// Moves toward m_reteatPos at m_etcMoveSpeed through the rigidbody. Once the target's z is
	/// behind the enemy, it returns to Idle.
	/// </summary>
	void UpdateRetreat () {
		if( GameManager.m_Character.CharState ==CharacterState.PBSkill ||
		   GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState ==CharacterState.Fever) {
			this.ChangeState (EnemyState.Idle);
			return;
		}
		Vector3 reteatVec = m_reteatPos - m_MyTransForm.position;
		reteatVec.y = 0;
		
		if( reteatVec.z < 0 ) {
			ChangeState (EnemyState.Idle);
			return;			
		}
		
		m_MyTransForm.rotation = Quaternion.LookRotation (reteatVec);
		
		Vector3 moveVec = reteatVec.normalized * m_etcMoveSpeed;
		m_rb.velocity = moveVec;
	}
	
	/// <summary>
	/// Moves along m_throwXZVec and falls under gravity. On landing more than 1 unit from the
	/// previous impact with z ≥ 0, it bounces again. Otherwise it goes to Down.
	/// </summary>
	void UpdateBounce () {
		Vector3 position = m_MyTransForm.position;
		float xzDelta = Time.deltaTime*m_throwSpeedXZApply;
		Vector3 xzPos = m_throwXZVec*xzDelta;
		position += xzPos;
		float yPos = (m_throwSpeedY * Time.deltaTime - (0.5f * m_gravity * Time.deltaTime*Time.deltaTime) );
		m_throwSpeedY = (m_throwSpeedY - m_gravity*Time.deltaTime);
		position.y += yPos;
		if (position.y <= 0f ) {
			position.y = 0;
			
			Vector3 posVec = m_impactPoint - position;
			if( posVec.magnitude > 1 ) {
				if( position.z < 0) {
					ChangeState (EnemyState.Down );
				}
				else {
					// Each bounce restarts vertical speed at half the base value and divides
					// horizontal speed by 1.5. For example, 4 becomes about 2.67, then 1.78, until
					// a hop covers 1 unit or less.
					m_throwSpeedY = (m_throwSpeedYConst/2);
					m_throwSpeedXZApply = m_throwSpeedXZApply/1.5f;
					m_impactPoint = position;
				}
			}
			else {
				ChangeState (EnemyState.Down );
			}
			
		}
		
		m_MyTransForm.position = position;
		m_rb.velocity = Vector3.zero;
	}
	

	/// <summary>
	/// Chases the player horizontally until within attack range, then switches to Attack. The same
	/// skill, z and forward-limit exits as Idle apply.
	/// </summary>
	void UpdateRush () {
		if( GameManager.m_Character.CharState ==CharacterState.PBSkill ||
		   GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState ==CharacterState.Fever) {
			this.ChangeState (EnemyState.Idle);
			return;
		}
		if (player == null) {
			this.FindPlayer ();
		}
		
		if (m_MyTransForm.position.z <= 0) {
			this.ChangeState (EnemyState.Nothing);
			return;
		}
		
		Vector3 toPlayerPos = m_playerTransForm.position - m_MyTransForm.position;
		toPlayerPos.y = 0;
		
		if( GameManager.m_Character.GetMoveMaxZ() -0.8f > m_MyTransForm.position.z ) {
			this.ChangeState (EnemyState.Retreat);
			return;
		}
		
		if (toPlayerPos.magnitude  <= m_attackRange ) {
			ChangeState (EnemyState.Attack); 
		} else {
			toPlayerPos.y = 0;
			Vector3 movePos = Vector3.zero;
			// The speed is not multiplied by deltaTime here because it is applied as rigidbody
			// velocity, not as a position step.
			movePos = toPlayerPos.normalized * m_normalMoveSpeed;
			
			m_rb.velocity = movePos;
			m_MyTransForm.rotation = Quaternion.LookRotation( toPlayerPos );
		}
	}
	
	/// <summary>
	/// Hits on an enemy already at 0 HP are ignored, and negative damage counts as 0. Reaching 0 HP
	/// only sets the animator's death flag; the Death state is entered later in OnMonsterDown.
	/// </summary>
	private void Damage(int  damage) {
		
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
			
			Vector3 tempPosition = m_MyTransForm.position;
			tempPosition.y +=0.36f;
			GUIManager.Instance.AddDamageNumberUI(  tempPosition , damage.ToString() );
		}
	}
	
	/// <summary>
	/// Runs only when the death flag is set: drops items, plays the explosion and voice, then
	/// returns this enemy to the pool.
	/// </summary>
	private void DeathAct () {
		if (m_animator.GetBool ("death")) {
			
			this.DropItem ();
			Transform death = GameManager.Instance.EtcPool.Spawn("fx_mon_dead",m_MyTransForm.position,Quaternion.Euler(new Vector3(-90,0,0)));
			
			AudioManager.EffectAudioPlay("voice_grenader_death");
			AudioManager.EffectAudioPlay("effect_explosion_normal_02",0);
			
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}
	
	
	/// <summary>
	/// Ignored while bouncing, down or dead. The enemy enters Floating before damage is applied, so
	/// even a killing kick starts the kickup animation.
	/// </summary>
	public override void oneKick (int damage) {
		if( m_state == EnemyState.Bounce || m_state == EnemyState.Down ||
		   m_state == EnemyState.Death) {
			return;
		}
		this.ChangeState (EnemyState.Floating);
		m_animator.SetTrigger("kick");
		
		Damage (damage);
		
		Vector3 effectPosition = this.transform.position;
		effectPosition.y +=0.2f;
		effectPosition.z -= 0.05f;
	}
	
	
	/// <summary>
	/// Pushes the enemy 0.2 units horizontally away from the player and zeroes vertical speed.
	/// UpdateDamage then only drops it back to the ground.
	/// </summary>
	void KickUP () {
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death ) {
			return;
		}
		if (player == null) {
			FindPlayer();
		}
		Vector3 myPos = m_MyTransForm.position;
		m_throwSpeedY = 0;
		Vector3 eVec = myPos - m_playerTransForm.position;
		eVec.y = 0;
		myPos += eVec.normalized * 0.2f;
		m_MyTransForm.position = myPos;
		myPos.y += 0.15f;
		EnemyBase.ShowDamageEffect(myPos);
		
		this.ChangeState (EnemyState.Damage);
	}
	
	void KickMax ( KickAssMessage kickAssMessage) {
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death ) {
			return;
		}
		
		m_animator.SetBool ("kickkeep",true);
		
		// The throw points away from the kicker, and x is divided by 8 so the enemy mostly flies
		// along z. For example, a difference of (0.8, 0, −0.5) becomes (0.1, 0, 0.1) after z is
		// forced to 0.1, then normalizes to about (0.71, 0, 0.71).
		Vector3 throwVec = (m_MyTransForm.position - kickAssMessage.position);
		throwVec.y = 0;
		throwVec.x = throwVec.x/8.0f;
		
		if( throwVec.z <= 0) {
			throwVec.z = 0.1f;
		}
		m_throwXZVec = throwVec.normalized;
		
		float addVec = 1.0f;
		
		// A single random divisor between 1 and 2 scales both horizontal and vertical speed, so
		// stronger throws are also higher.
		float throwNumber = UnityEngine.Random.Range(1.0f,2.0f);
		
		
		m_throwSpeedXZApply = (m_throwSpeedXZ/throwNumber)*addVec;
		m_throwSpeedY = (m_throwSpeedYConst/throwNumber);
		// The enemy faces back toward the kicker while flying away.
		m_MyTransForm.rotation = Quaternion.LookRotation (throwVec*-1);
		m_impactPoint = m_MyTransForm.position;
		
		Vector3 myPos = m_MyTransForm.position;
		myPos.y += 0.15f;
		EnemyBase.ShowDamageEffect(myPos);
		
		this.ChangeState (EnemyState.Bounce);
	}
	
	/// <summary>
	/// Damage is applied first. A ground kick on a living enemy causes a short drop; any other
	/// kick, or a ground kick that kills, throws the enemy into Bounce.
	/// </summary>
	public override void kickAssmax (KickAssMessage kickAssMessage) {
		if( m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down ) {
			return;
		}
		
		Damage (kickAssMessage.damage);
		
		if (kickAssMessage.kind == DefineSkill.kick_ground && !m_animator.GetBool("death")) {
			this.KickUP ();
		} else {
			this.KickMax (kickAssMessage);
		}
	}
	
	/// <summary>
	/// Enters Death only if the death flag is set, and clears kickdown either way.
	/// </summary>
	void OnMonsterDown () {
		if (m_animator.GetBool("death")) {
			
			this.ChangeState (EnemyState.Death);
		}
		
		m_animator.SetBool ("kickdown", false);
	}
	
	/// <summary>
	/// Requires both the death flag and the Death state, so DeathAct and the despawn run only after
	/// OnMonsterDown has switched states.
	/// </summary>
	void OnDeath () {
		if (m_animator.GetBool("death") && m_state == EnemyState.Death) {
			
			DeathAct();
		}
	}
	
	void OnStandUp () {
		m_animator.SetBool ("kickkeep", false);
		m_animator.SetBool ("kickdown", false);
		ChangeState (EnemyState.Idle);
	}
	
	/// <summary>
	/// Throws one grenade from the given hand during an active attack, then hides that hand's
	/// grenade and effect until OnAttackEnd restores them.
	/// </summary>
	protected void OnAttack ( int iSide ) {
		if( m_state != EnemyState.Attack || !m_animator.GetBool("attack") ) {
			return;
		}
		Vector3 muzzlePoint;
		
		if( iSide == 0 ) {
			m_boomL.SetActive( false );
			m_boomEffectL.Stop ();
			muzzlePoint = muzzlePointL.position; 
		}
		else {
			m_boomR.SetActive(false);
			muzzlePoint = muzzlePointR.position;
			m_boomEffectR.Stop();
		}
		
		Vector3 targetPoint = m_playerTransForm.position;
		// Random.Range(0, 0.5) − 0.25 spreads the aim point by up to ±0.25 on both x and z around
		// the player.
		float offsetx = Random.Range (0f,0.5f) - 0.25f;
		float offsetz = Random.Range (0f,0.5f) - 0.25f;
		
		targetPoint.x += offsetx;
		targetPoint.z += offsetz;
		targetPoint.y = -0.01f;
		
		// The bullet spawns facing the same way as the enemy.
		Quaternion rotate =  Quaternion.LookRotation (m_MyTransForm.forward);
		
		Transform bulletTransform = GameManager.Instance.BulletPool.Spawn (bulletName, muzzlePoint, rotate);
		
		bulletTransform.gameObject.SetActive(true);
		
		RocketMovement bullet = bulletTransform.GetComponent <RocketMovement>();
		bullet.Launcher (targetPoint);
		bullet.SetDamageValue (m_attackDamage);
		
		AudioManager.EffectAudioPlay("effect_grenader_hit_throw");
		
		m_BulletCount++;
	}
	
	/// <summary>
	/// Restores both hand grenades. When the volley is complete, the timer resets and attack turns
	/// off. Otherwise the next side alternates by parity; with a maximum of 3, the sides go 0, 1,
	/// 0.
	/// </summary>
	protected void OnAttackEnd ( int iSide ) {
		if( m_state != EnemyState.Attack || !m_animator.GetBool("attack") ) {
			return;
		}
		m_boomL.SetActive( true );
		m_boomR.SetActive( true );
		m_boomEffectL.Play();
		m_boomEffectR.Play();
		
		if( m_BulletCount >= m_MaxBulletCount ) {
			m_attacking = false;
			m_attackTime = 0;
			m_attackWait = true;
			m_animator.SetBool("attack", false);
		}
		else {
			int nextSide = m_BulletCount % 2;
			m_animator.SetInteger("attackside", nextSide);
		}
	}


	/// <summary>
	/// Enemies that are already dying or not yet shown are skipped. Any other enemy plays the death
	/// effect at ground level and is despawned immediately, with no item drop.
	/// </summary>
	public override void Disappear () {
		if( m_state != EnemyState.Death && m_state != EnemyState.AppearWait ) {
			Vector3 effectPosition = m_MyTransForm.position;
			effectPosition.y = -0.3f;
			Transform death = GameManager.Instance.EtcPool.Spawn("fx_mon_dead",effectPosition,Quaternion.Euler(new Vector3(-90,0,0)));
			AudioManager.EffectAudioPlay("effect_explosion_normal_02",0);
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}
}
