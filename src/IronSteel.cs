/*
 * Runs one boss enemy as a state machine. ChangeState does the entry work for each state: it sets
 * animator triggers and cancels pending Invoke calls. Update then runs that state's per-frame
 * logic. Animation-event methods (OnAttackEnd, OnAngryEnd, OnComeOnEnd, OnGunUp and others) move
 * the boss to its next state. In Idle the boss walks toward the player until m_idleTime passes. It
 * then either swings in close or lets SelectAttack draw a weighted attack, and some attacks pass
 * through a wind-up animation whose target state is parked in m_nextState. Hits arrive through the
 * kick overrides, which call Damage, and the Death path ends in OnDownComplete.
 */
using UnityEngine;

public class IronSteel : Boss {
	/// <summary>
	/// Seconds the Init state spends turning toward the player before UpdateInit switches to Idle.
	/// </summary>
	const float BOSS_INIT_TIME = 2.0f;

	[SerializeField][Header("대쉬 이동 속도")] protected float		m_dashSpeed = 6.0f;

	[SerializeField][Header("총알 프리팹")] protected string 		m_bulletName;
	[SerializeField][Header("총알 시작 위치")] Transform 			m_muzzlePoint;
	[SerializeField][Header("발사 사운드")] string 					m_fireSoundName;

	[SerializeField][Header("광역 미사일 출구")] Transform[] 		m_wildMissileMuzzlePoints;
	[SerializeField][Header("일반 미사일")]	string 					m_attackMissileName;

	[SerializeField] ParticleSystem 								m_deathParticle 	= null;

	[SerializeField] ParticleSystem 								skillDamageEffect 	= null;
	[SerializeField][Header("대쉬 이펙트")] ParticleSystem[] m_dashEffects 	= null;
	[SerializeField] ParticleSystem angryEffect		= null;
	[SerializeField] ParticleSystem closeAttackEffect = null;

	[SerializeField] float m_distanceOfCloseAttack = 0.6f;
	[SerializeField] float m_distanceOfDash = 1.2f;
	[SerializeField] float m_distanceOfGroundAttack = 1.0f;

	/// <summary>
	/// Target state for after the AttackReady or ComeOn animation. SelectAttack sets it before
	/// changing state, and OnAngryEnd and OnComeOnEnd read it.
	/// </summary>
	Boss.BossState m_nextState;

	// 소환수 제어
	string[,] m_summonPrefap	={	{"SoldierBoss"	,null			,null},
									{"SoldierBoss"	,null			,null},
									{"SoldierBoss"	,null			,null},
									{"SoldierBoss"	,null			,null},
									{"SoldierBoss"	,null			,null}	};
	/// <summary>
	/// Summon weights: each row is a clamped boss level (0-4) and each column matches a name in
	/// m_summonPrefap. Each row here gives the whole weight to column 0.
	/// </summary>
	int[,] m_summonRate 		={	{100	,	0	,0},
									{100	,	0	,0},
									{100	,	0	,0},
									{100	,	0	,0},
									{100	,	0	,0}	};
	// 보스 레벨별 최대 소환수 증가값
	int[] m_summonMaxCount		= {	4, 6, 8, 10, 12 };

	// 보스 레벨별 패턴 제어
	int[,] m_skillRate 			= {	{10	,	0	,30	,	0	,	20	,	20	},
									{10	,	0	,30	,	10	,	20	,	30	},
									{10	,	20	,30	,	10	,	20	,	30	},
									{10	,	20	,30	,	10	,	20	,	30	},
									{10	,	20	,30	,	10	,	20	,	30	} };

	/// <summary>
	/// Time spent in Idle so far; UpdateIdle compares it with m_idleTime, and entering Idle resets
	/// it to zero.
	/// </summary>
	float m_fIdleTime;
	/// <summary>
	/// Player position taken when the dash starts, with y forced to 0, so the dash ends at ground
	/// height.
	/// </summary>
	Vector3 m_dashGoalPos;

	float			m_fInitTime;

	// 가로 미사일 발사 제어
	int				m_wildMissileCount;
	/// <summary>
	/// Missiles fired per MissileAttack volley; LaunchMissile counts up to it and then stops its
	/// own repeating invoke.
	/// </summary>
	int				m_missileAttackMaxCount = 5;

	#region Boss State
	void Awake() {
		base.Awake();
	}


	/// <summary>
	/// Scales HP and attack linearly from level 1. For example, level 3 with m_HpBase 100 and
	/// m_HpAdd 50 gives 100 + 2*50 = 200 HP. The boss then enters Init.
	/// </summary>
	public void initBoss(){
		m_level = GameData.Instance.getBossData(GameData.stageLevel).m_iBossLevel;
		m_HpMax = m_Hp = (int)( m_HpBase + ( m_level - 1) * m_HpAdd );
		
		GUIManager.SetBossHP(m_HpMax, m_Hp, true);

		m_Attack = (int)(m_AttackBase + ( m_level - 1 ) * m_AttackAdd );

		ChangeState(BossState.Init);
		FindPlayer();
	}
	void OnEnable() {
		
	}

	protected void OnDisable() {
	}

	/// <summary>
	/// m_state is assigned only after the switch, so the entry code here still sees the previous
	/// state. Almost every case calls CancelInvoke, which stops a running missile volley.
	/// </summary>
	public override void ChangeState(Boss.BossState state) {
		Debug.Log("Boss Log : " + state);



		switch (state) {
		case Boss.BossState.Init:
			m_fInitTime = BOSS_INIT_TIME;
			m_animator.SetBool("dash", false);
			CancelInvoke();
			break;
		case Boss.BossState.Idle:
			m_fIdleTime = 0.0f;
			m_animator.SetBool("dash", false);
			CancelInvoke();
			break;
		case Boss.BossState.AttackReady:
			m_animator.SetTrigger("attackready");
			CancelInvoke();
			break;
		case Boss.BossState.ComeOn:		// 부하 몬스터 할당
			m_animator.SetTrigger("common");
			CancelInvoke();
			break;
		case Boss.BossState.AttackClose:
			m_animator.SetTrigger("attack");
			CancelInvoke();
			break;
		case Boss.BossState.Dash:
			m_animator.SetBool("dash", true);
			CancelInvoke();
			// Dash() captures the goal and starts the effects before UpdateDash first runs.
			Dash();
			break;
		case Boss.BossState.GroundAttack:
			if(m_player == null){
				FindPlayer();
			}

			CancelInvoke();
			Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;
			relativeto.y = 0;

			m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);

			m_animator.SetTrigger("groundAttack");
			break;
		case Boss.BossState.GunAttack:
			CancelInvoke();
			m_animator.SetTrigger("gunAttack");
			break;
		case Boss.BossState.Death:
			// Stops the roar effect and any dash effects still playing, so none keep running
			// during death.
			angryEffect.Stop();
			for(int i=0;i<m_dashEffects.GetLength(0);i++) {
				if(m_dashEffects[i].isPlaying) {
					m_dashEffects[i].Stop();
				}
			}
			CancelInvoke();
			AudioManager.EffectAudioPlay("effect_boss_hovering");
			break;
		case Boss.BossState.Down:
			CancelInvoke();
			break;

		
		case Boss.BossState.MissileAttack:
			m_wildMissileCount = 0;
			m_animator.SetTrigger("idle");

			// The first missile fires 0.1 s after entry and then one every 0.4 s. With 5 missiles
			// the volley ends after about 0.1 + 4*0.4 = 1.7 s, unless another state's CancelInvoke
			// ends it sooner.
			InvokeRepeating("LaunchMissile", 0.1f, 0.4f);
			break;

		case Boss.BossState.MoveClose:
			CancelInvoke();
			break;

		case Boss.BossState.StandUp:
			CancelInvoke();
			break;
		case Boss.BossState.Damage:		// 손맛용 공격 맞음
			CancelInvoke();
			m_animator.SetTrigger("kickup");
			break;
		}

		m_state = state;
	}

	/// <summary>
	/// States without a case here (Death, Down, StandUp, Damage) have no per-frame logic and leave
	/// only through animation events or hit handlers.
	/// </summary>
	void Update() {
		switch (m_state) {
		case Boss.BossState.Init:
			UpdateInit();
			break;
		case Boss.BossState.Idle:
			UpdateIdle();
			break;
		case Boss.BossState.AttackClose:
			UpdateAttackClose();
			break;
		case Boss.BossState.AttackReady:
			UpdateAttackReady();
			break;
		case Boss.BossState.ComeOn:
			UpdateComeOn();
			break;
		case Boss.BossState.Dash:
			UpdateDash();
			break;
		case Boss.BossState.GroundAttack:
			UpdateGroundAttack();
			break;
		case Boss.BossState.GunAttack:
			UpdateGunAttack();
			break;
		case Boss.BossState.MoveClose:
			break;
		case Boss.BossState.MissileAttack:
			UpdateMissileAttack();
			break;
		}
	}

	void UpdateComeOn() {
		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);
	}

	/// <summary>
	/// Keeps the boss facing the player during the volley. If the player comes within close-attack
	/// range, the remaining missiles are cancelled and the boss returns to Idle.
	/// </summary>
	void UpdateMissileAttack() {
		if(m_player == null){
			FindPlayer();
		}

		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);

		if (relativeto.magnitude <= m_distanceOfCloseAttack ) {
			CancelInvoke();
			ChangeState(Boss.BossState.Idle);
		}
	}

	void UpdateGunAttack() {
		if(m_player == null){
			FindPlayer();
		}

		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);
	}

	void UpdateGroundAttack() {
		// 애니메이션 처리
	}

	/// <summary>
	/// Moves straight toward m_dashGoalPos on the horizontal plane at m_dashSpeed.
	/// </summary>
	void UpdateDash() {
		Vector3 dir = m_dashGoalPos - m_MyTransForm.position;
		dir.y = 0.0f;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(dir);

		Vector3 velocity = dir.normalized * m_dashSpeed * Time.deltaTime;
		Vector3 newPosition = m_MyTransForm.position + velocity;
		Vector3 moved = newPosition - m_MyTransForm.position;

		// Snaps to the goal when this frame's step would reach or pass it. For example, at speed 6
		// and deltaTime 0.02 the step is 0.12, so 0.1 left snaps. The snap also sets y to 0,
		// because the goal was stored with y zeroed.
		if(moved.magnitude >= dir.magnitude) {
			newPosition = m_dashGoalPos;
			m_MyTransForm.position = newPosition;
			for(int i=0;i<m_dashEffects.GetLength(0);i++) {
				if(m_dashEffects[i].isPlaying) {
					m_dashEffects[i].Stop();
				}
			}
			ChangeState(Boss.BossState.Idle);
		} else {
			m_MyTransForm.position = newPosition;
		}
	}

	void UpdateAttackReady() {
		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);
	}

	void UpdateAttackClose() {
		// 애니메이션 처리
	}

	/// <summary>
	/// Until m_idleTime is reached, walks horizontally toward the player at m_moveSpeed but stops
	/// inside m_distanceOfCloseAttack. After that the boss picks an action, and the state change
	/// resets the timer.
	/// </summary>
	void UpdateIdle() {
		if(m_player == null){
			FindPlayer();
		}

		// 플레이어 방향 그리고 회전
		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		relativeto.y = 0;
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);

		m_fIdleTime += Time.deltaTime;
		if (m_fIdleTime >= m_idleTime) {	// 다시 이동
			if(relativeto.magnitude <= m_distanceOfCloseAttack ) {
				// Inside close range there is a 30% chance of the close swing; otherwise
				// SelectAttack draws from the weighted table.
				float rate = UnityEngine.Random.Range(0.0f, 100.0f);	// 30%확률
				if(rate < 30.0f) {
					ChangeState(Boss.BossState.AttackClose);
				} else {
					SelectAttack();
				}
			} else {
				SelectAttack();
			}
		} else {
			if(relativeto.magnitude > m_distanceOfCloseAttack ) {
				Vector3 velocity = relativeto.normalized * m_moveSpeed * Time.deltaTime;
				Vector3 newPosition = m_MyTransForm.position + velocity;

				m_MyTransForm.position = newPosition;
			}
		}
	}

	/// <summary>
	/// Counts down m_fInitTime while facing the player, then hands control to Idle.
	/// </summary>
	void UpdateInit() {
		m_fInitTime -= Time.deltaTime;
		if(m_fInitTime <= 0) {
			ChangeState(Boss.BossState.Idle);
		} else {
			if(m_player == null){
				FindPlayer();
			}

			// 플레이어 방향 그리고 회전
			Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

			// ignore the height component
			relativeto.y = 0;

			// update the rotation
			m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);
		}

		
	}

	/// <summary>
	/// Plays every dash effect and fixes the dash target once at the player's current position, so
	/// the dash does not track later movement.
	/// </summary>
	void Dash() {
		if(m_player == null){
			FindPlayer();
		}

		for(int i=0;i<m_dashEffects.GetLength(0);i++) {
			m_dashEffects[i].Play();
		}

		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);
		m_dashGoalPos = m_playerTransForm.position;
		m_dashGoalPos.y = 0;
	}

	/// <summary>
	/// Runs on the InvokeRepeating timer set by MissileAttack. Each missile spawns pointing
	/// straight up and is given the player's ground position (y -0.01) as its target.
	/// </summary>
	protected void LaunchMissile() {

		if(m_player == null){
			FindPlayer();
		}

		Vector3 targetPosition = m_playerTransForm.position;
		targetPosition.y = -0.01f;

		// The muzzle cycles through indices 0-3, so m_wildMissileMuzzlePoints needs at least four
		// entries. Five missiles use muzzles 0, 1, 2, 3, 0.
		int muzzlePointIndex = m_wildMissileCount % 4;

		Quaternion rotation = Quaternion.LookRotation(Vector3.up);

		Transform missile = GameManager.Instance.BulletPool.Spawn(
					m_attackMissileName, m_wildMissileMuzzlePoints[muzzlePointIndex].position, rotation);

		missile.gameObject.SetActive(true);

		missile.GetComponent<RocketMovement>().Launcher(targetPosition);
		
		AudioManager.EffectAudioPlay("effect_boss_missile_1shot");


		m_wildMissileCount++;
		if(m_wildMissileCount >= m_missileAttackMaxCount) {
			CancelInvoke("LaunchMissile");
			ChangeState(Boss.BossState.Idle);
		}
	}
	#endregion
	#region OtherFunction
	/// <summary>
	/// Ignores hits once HP is 0, treats negative damage as 0 and floors HP at 0. For example, 30
	/// HP taking 50 ends at 0 and enters Death.
	/// </summary>
	void Damage(int damage) {
		if(m_Hp <= 0) return;
		if(damage < 0) damage = 0;
		m_Hp -= damage;
		if(m_Hp < 0) m_Hp = 0;
		
		GUIManager.SetBossHP(m_HpMax, m_Hp, true);

		if(m_Hp <= 0) {
			m_animator.SetBool("death", true);
			ChangeState(Boss.BossState.Death);
		}

		if(damage > 0)
		{
			Vector3 pos = m_MyTransForm.position;
			pos.y += 0.4f;
			GUIManager.Instance.AddDamageNumberUI(pos, damage.ToString());
		}

		// Cancels any running tween before the 0.03 s red-then-white flash, so quick repeated hits
		// restart the flash.
		LeanTween.cancel(m_rendererObject);
		LeanTween.color( m_rendererObject, Color.red,  0.03f).setOnComplete(() => {
			LeanTween.color( m_rendererObject, Color.white,  0.03f);
		});
	}

	/// <summary>
	/// Spawns summons 0.4 units from the boss toward the world origin, because dir is the negated
	/// boss position.
	/// </summary>
	void Summon() {

		// 몬스터 생성 위치
		Vector3 dir = -m_MyTransForm.position;
		dir.y = 0.0f;
		Vector3 createPos = dir.normalized * 0.4f + m_MyTransForm.position;
		// 레벨 관리
		int level = m_level;
		// Clamps the level to a row index: level 7 becomes index 4 and level 1 becomes index 0.
		// This expects m_level to be at least 1.
		if(level > 5)
			level = 5;
		level--;

		// 레벨 별 소환 몬스터 제어
		float rateAll = 0.0f;
		for(int index=0;index<m_summonRate.GetLength(1);index++) {
			rateAll += m_summonRate[level, index];
		}

		// The roll is a float in 0..total. The loop has no break, so every column whose running
		// sum reaches the roll is visited, and a null name spawns nothing.
		float roll = UnityEngine.Random.Range(0, rateAll);
		rateAll = 0.0f;
		for(int index=0;index<m_summonRate.GetLength(1);index++) {
			rateAll += m_summonRate[level, index];
			if(roll <= rateAll) {
				if(m_summonPrefap[level, index] != null) {
					// Each selected name spawns four units, each jittered up to ±0.4 in x and z,
					// with an entrance effect at each spot.
					for(int i=0; i<4; i++)
					{
						Vector3 tilePos = createPos;
						tilePos.x += Random.Range(-0.4f, 0.4f);
						tilePos.z += Random.Range(-0.4f, 0.4f);
						

						Transform instance = GameManager.Instance.EnemyPool.Spawn(m_summonPrefap[level, index], tilePos, Quaternion.identity);
						// The cast gives null for any component that is not a SoldierBoss, and
						// then initAppearValue is skipped.
						SoldierBoss enemyBase = instance.gameObject.GetComponent<EnemyBase>() as SoldierBoss;
						if (enemyBase) {
							enemyBase.initAppearValue(tilePos, m_level);
						}
						GameManager.Instance.EtcPool.Spawn("fx_boss_entrance",  tilePos, Quaternion.identity);					
					}
					AudioManager.EffectAudioPlay("effect_smoke");
				}
			}
		}
	}

	/// <summary>
	/// Picks the next attack by weighted random from the level's row of m_skillRate.
	/// </summary>
	void SelectAttack() {
		if(m_player == null){
			FindPlayer();
		}
		// 레벨 관리
		int level = m_level;
		if(level > 5)
			level = 5;
		level--;

		// 플레이어 방향 그리고 회전
		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// 레벨 별 스킬 제어
		int[] skillRate = new int[6];
		for(int i = 0; i < 6; i++) {
			skillRate[i] = m_skillRate[level, i];
		}

		// 소환수 체크 (최대수를 채우면 소환을 막음)
		if(GameManager.Instance.EnemyPool.Count >= m_summonMaxCount[level])
		{
			skillRate[5] = 0;
		}

		// Dash gets no weight when the player is already nearer than m_distanceOfDash.
		if(relativeto.magnitude < m_distanceOfDash) {
			skillRate[1] = 0;
		}

		float rateAll = 0.0f;
		for(int index=0;index<skillRate.GetLength(0);index++) {
			rateAll += skillRate[index];
		}

		// Example with row {10,0,30,0,20,20}: the total is 80. A roll of 35 gives running sums 10,
		// 10, 40, so index 2 (GroundAttack) is chosen.
		float roll = UnityEngine.Random.Range(0, rateAll);
		rateAll = 0.0f;
		for(int index=0;index<skillRate.GetLength(0);index++) {
			rateAll += skillRate[index];
			if(roll <= rateAll) {	// 공격 스킬 선정
				if(index == 0) { // 포탄 공격
					ChangeState(Boss.BossState.GunAttack);
				} else if(index == 1) { // 대쉬 공격
					m_nextState = BossState.Dash;
					ChangeState(Boss.BossState.AttackReady);
				} else if(index == 2) { //몬스터 공격3 - 땅굴림
					ChangeState(Boss.BossState.GroundAttack);
				} else if(index == 3) { //몬스터 공격4 - 미사일
					m_nextState = BossState.MissileAttack;
					ChangeState(Boss.BossState.AttackReady);
					ControlMonsters();
				} else if(index == 4) { // 부하 소환
					// With no other pooled enemy, the rally does nothing and the boss falls back
					// to Idle, which restarts the idle timer.
					if(GameManager.Instance.EnemyPool.Count > 1)
					{
						ControlMonsters();
						m_nextState = BossState.Idle;
						ChangeState(Boss.BossState.ComeOn);
					}
					else
					{
						ChangeState(Boss.BossState.Idle);
					}
				} else if(index == 5) {	// 몬스터 소환
					Summon();
					m_nextState = BossState.Idle;
					ChangeState(Boss.BossState.ComeOn);
				}
				break;
			}
		}
	}
	/// <summary>
	/// Sends the boss's position as a move target to every active pooled enemy except the boss.
	/// Objects without a SetMovePosition handler ignore it.
	/// </summary>
	void ControlMonsters()
	{
		if(GameManager.Instance.EnemyPool.Count <= 1)
			return;
		for(int i = 0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform trans = GameManager.Instance.EnemyPool[i];
			if(trans.gameObject.activeInHierarchy && trans != m_MyTransForm)
			{
				trans.gameObject.SendMessage("SetMovePosition", m_MyTransForm.position, SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	#endregion

	#region AnimationEvent
	public void OnAttackStart() {
		closeAttackEffect.Play();
		AudioManager.EffectAudioPlay("effect_boss_arm_swish");
	}

	/// <summary>
	/// Lands only when the player is within close range, counting height, and within 90 degrees of
	/// the boss's forward direction.
	/// </summary>
	public void OnAttack() {
	if(m_state == BossState.Death) return;

		Vector3 dir = m_playerTransForm.position - m_MyTransForm.position;
		float angle = Vector3.Angle(m_MyTransForm.forward, dir);

		if (dir.magnitude <= m_distanceOfCloseAttack && angle <= 90.0f && !m_animator.GetBool("death")) {
			GameManager.m_Character.SendMessage("SetDamage", m_Attack, SendMessageOptions.DontRequireReceiver);
			GameManager.m_Character.SendMessage("ImpactPosition", m_MyTransForm.position, SendMessageOptions.DontRequireReceiver);
		}
	}

	public void OnAttackEffectEnd() {
		closeAttackEffect.Stop();
	}

	public void OnAttackEnd() {
		ChangeState(Boss.BossState.Idle);
	}

	void OnAngry() {
		angryEffect.Play();
		AudioManager.EffectAudioPlay("effect_boss_roar");
	}

	// 고함
	public void OnAngryEnd() {
		if(m_player == null){
			FindPlayer();
		}

		// Only Idle needs the trigger set here; the other target states set their own animator
		// triggers in ChangeState.
		if(m_nextState == Boss.BossState.Idle) {
			m_animator.SetTrigger("idle");
		} 
		ChangeState(m_nextState);
	}

	// 부하 몬스터 소환
	public void OnComeOnEnd() {
		if(m_player == null){
			FindPlayer();
		}

		// MissileAttack is included because its volley plays over the idle animation.
		if(m_nextState == Boss.BossState.Idle || m_nextState == Boss.BossState.MissileAttack) {
			m_animator.SetTrigger("idle");
		} 
		ChangeState(m_nextState);
	}


	// 무릎 찍기 어택
	public void OnGroundAttack() {
		if(m_player == null){
			FindPlayer();
		}

		Vector3 dir = m_playerTransForm.position - m_MyTransForm.position;
		// Uses full 3D distance against m_distanceOfGroundAttack. The crack decal below spawns
		// whether or not the player was hit.
		if (dir.magnitude <= m_distanceOfGroundAttack && !m_animator.GetBool("death")) {
			GameManager.m_Character.SendMessage("SetDamage", m_Attack, SendMessageOptions.DontRequireReceiver);
			GameManager.m_Character.SendMessage("ImpactPosition", m_MyTransForm.position, SendMessageOptions.DontRequireReceiver);
			
		}

		Vector3 crackPos = m_MyTransForm.position;
		// Sets y to 0.01 rather than adding to it; the decal is rotated -90 about x so it lies on
		// the ground.
		crackPos.y = +0.01f;
		GameManager.Instance.EtcPool.Spawn("crack", crackPos, Quaternion.Euler(new Vector3(-90, 0, 0)));
	}

	public void OnGroundAttackSound() {
		AudioManager.EffectAudioPlay("effect_boss_hit_floor");
	}

	public void OnGroundAttackEnd() {
		ChangeState(Boss.BossState.Idle);
	}

	// 건쉬기
	public void OnGunUp() {
		if(m_player == null){
			FindPlayer();
		}

		Vector3 bossPos = m_MyTransForm.position; 
		Vector3 playerPos = m_playerTransForm.position;
		Vector3 relativePos = playerPos - bossPos;	///< 회전각도 계산 할 거리

		// 총구 사이각
		float agelFactor = 60;
		// 총구 절반
		agelFactor /= 2;

		Vector3 relativeto = m_playerTransForm.position - m_MyTransForm.position;

		// ignore the height component
		relativeto.y = 0;

		// update the rotation
		m_MyTransForm.rotation = Quaternion.LookRotation(relativeto);

		Quaternion rot = m_MyTransForm.rotation;
		Vector3 rotVector = rot.eulerAngles;
		// Pitch toward the player from the muzzle height less 0.05. For example, muzzle y 0.35 at
		// distance 1 gives atan(0.3), about 16.7 degrees.
		float degree = Mathf.Atan((m_muzzlePoint.position.y-0.05f)/relativePos.magnitude)*Mathf.Rad2Deg;
		
		for(int i = 0; i < 5; i++) {
			// The five bullets fan across yaw offsets of -30, -15, 0, +15 and +30 degrees around
			// the boss's facing.
			Quaternion rotation = Quaternion.Euler(new Vector3(rotVector.x + degree, rotVector.y - agelFactor + 15 * i , rotVector.z));
			Transform bulletInstance = GameManager.Instance.BulletPool.Spawn(m_bulletName, m_muzzlePoint.position, rotation);
			bulletInstance.gameObject.SetActive(true);
		}
		// Play Sound
		AudioManager.EffectAudioPlay("effect_boss_gunshot");

		ChangeState(BossState.Idle);
	}

	//==========================================

	// 총알 맞는 거
	protected override void hitBullet(int damage) {
		if(m_state == BossState.AppearWait || m_state == BossState.Down || m_state == BossState.Death || m_state == BossState.StandUp) return;
	}

	// 발차기
	public override void oneKick(int damage) {
		if(m_state == BossState.Down || m_state == BossState.Death) return;
		
		if(m_player == null){
			FindPlayer();
		}

		ChangeState(BossState.Damage);

		Vector3 dir = m_playerTransForm.position - m_MyTransForm.position;
		Vector3 effectPos = dir.normalized * dir.magnitude/2 + m_MyTransForm.position;
		effectPos.y = effectPos.y + 0.22f;
	}

	/// <summary>
	/// Applies the same Death/Down guard and then defers to kickAssmax.
	/// </summary>
	protected override void kickAss(KickAssMessage kickAssMessage) {
		if(m_state == BossState.Death || m_state == BossState.Down) return;

		kickAssmax(kickAssMessage);
	}

	/// <summary>
	/// Does nothing once the player character has no HP left. When the boss is already in Damage,
	/// the kickup and damageEnd triggers are fired before the damage is applied.
	/// </summary>
	protected override void kickAssmax(  KickAssMessage kickAssMessage ) {
		if(	m_state == BossState.Death || m_state == BossState.Down ) return;
		if(GameManager.m_Character.HP <= 0 ) return;

		if(m_state == BossState.Damage){
			m_animator.SetTrigger("kickup");
			m_animator.SetTrigger("damageEnd");
		}

		Damage(kickAssMessage.damage);

		
		//지형 계산
		Vector3 dir = kickAssMessage.position - m_MyTransForm.position;
		// This is the midpoint between the boss and the hit position, raised 0.22, where the hit
		// effect is shown.
		Vector3 effectPos = dir.normalized * dir.magnitude/2 + m_MyTransForm.position;
		effectPos.y = effectPos.y + 0.22f;
		
		ShowDamageEffect(effectPos);
	}
	
	/// <summary>
	/// Applies damage and then knocks the boss 1 unit horizontally away from the impact point.
	/// </summary>
	protected override void ImpactPosition( KickAssMessage kickAssMessage ) {
		if(	m_state == BossState.Death || m_state == BossState.Down ) return;
		if(GameManager.m_Character.HP <= 0 ) return;

		if(m_state == BossState.Damage){
			m_animator.SetTrigger("kickup");
			m_animator.SetTrigger("damageEnd");
		}

		Damage(kickAssMessage.damage);

		Vector3 pos = kickAssMessage.position;

		Vector3 direvtion = m_MyTransForm.position - pos;
		direvtion.y = 0;
		Vector3 newPosition = direvtion.normalized * 1.0f + m_MyTransForm.position;

		// 위치 제한 합니다. 
		if( newPosition.magnitude > 4.9f ) {
			newPosition = newPosition.normalized * 4.9f;
		}

		m_MyTransForm.position = newPosition;

		// Damage() may already have switched to Death, so this check stops the knockback from
		// reviving the boss into Idle.
		if( m_state != BossState.Death && m_state != BossState.Damage ) {
			ChangeState(BossState.Idle);
		}
	}

	// 쓰러짐
	void OnDownComplete() {
		if(m_state == BossState.Death || m_animator.GetBool("death")) {
			AudioManager.EffectAudioPlay("voice_boss_death");
			AudioManager.EffectAudioPlay("effect_boss_bodyfall");

			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
			
			GameManager.Instance.ShowVictoryAni();

			GameData.Instance.AddMissionComplete(MissionType.BossKill,1);
		}
	}
	#endregion

	/// <summary>
	/// Contact damage applies only while dashing. A hit ends the dash early in Idle instead of at
	/// the stored goal.
	/// </summary>
	void OnTriggerEnter(Collider collider) {
		if(m_state == BossState.Dash
				&& collider.CompareTag("Player") && !m_animator.GetBool("death")) {
			GameManager.m_Character.SendMessage("SetDamage", m_Attack, SendMessageOptions.DontRequireReceiver);
			GameManager.m_Character.SendMessage("ImpactPosition", m_MyTransForm.position, SendMessageOptions.DontRequireReceiver);
			for(int i=0;i<m_dashEffects.GetLength(0);i++) {
				if(m_dashEffects[i].isPlaying) {
					m_dashEffects[i].Stop();
				}
			}
			ChangeState(Boss.BossState.Idle);
		}
	}

	// 보스가 죽었는지 리턴
	public bool IsDeath() {
		if (m_Hp <= 0) {
			return true;
		}
		return false;
	}
}
