/*
 * Runs one enemy as a state machine. ChangeState applies each EnemyState's animator flags,
 * rigidbody constraints, collider and trail, then records m_state, and Update calls that state's
 * per-frame handler. The enemy drifts with the map in Idle until the player is within view range,
 * charges in Rush, and attacks in Attack; animation events then deal the hit and send it into
 * Retreat, which walks back and returns to Idle. A kick first applies damage, then either drops
 * the enemy in place through Damage or throws it in a bouncing arc through Bounce; both end in
 * Down, and later animation events lead to Death or back to Idle. The throw fields are written by
 * KickMax and KickUP and advanced each frame by UpdateBounce and UpdateDamage.
 */
using UnityEngine;
using MyDefine;

/// <summary>
/// AttackAnimationイベントで攻撃
/// </summary>
public class Hound : EnemyBase
{
	[SerializeField]
	private ParticleSystem m_deathParticle;

	/// <summary>
	/// Hidden in AppearWait and shown again in AppearMove, together with the renderer object.
	/// </summary>
	[SerializeField]
	private GameObject m_shadow;

	[SerializeField]
	private ParticleSystem skillDamageEffect;

	/// <summary>
	/// Enabled only on entering Bounce; Death, Idle, Move, Down, Damage and RetreatAttack switch it
	/// off.
	/// </summary>
	[SerializeField]
	private TrailRenderer throwTrailEffect;

	/// <summary>
	/// Base horizontal throw speed; KickMax divides it by a random factor from 1 to 2.
	/// </summary>
	public float m_throwSpeedXZ;
	/// <summary>
	/// Upward speed for a throw; each bounce relaunches at half this value.
	/// </summary>
	public float m_throwSpeedYConst;
	/// <summary>
	/// Downward acceleration subtracted from m_throwSpeedY every frame while airborne.
	/// </summary>
	public float m_gravity;

	/// <summary>
	/// Unit XZ direction of the current throw, set in KickMax.
	/// </summary>
	private Vector3 m_throwXZVec;
	/// <summary>
	/// Current horizontal throw speed, divided by 1.5 at each bounce.
	/// </summary>
	private float m_throwSpeedXZApply;
	/// <summary>
	/// Current vertical speed, advanced by UpdateBounce and UpdateDamage.
	/// </summary>
	private float m_throwSpeedY;
	/// <summary>
	/// Ground point of the launch or last landing; a landing within 1 unit of it ends the bouncing.
	/// </summary>
	private Vector3 m_impactPoint;
	private Vector3 m_reteatPos;
	private float m_attackTime;

	public override void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level, int pathId)
	{
		base.initAppearValue(pos, basePos, fAngle, appearZ, appearKind, appearChar, level,pathId);
		// The attack timer is also reset on entering Attack and in OnAttackEnd.
		m_attackTime = 0;
	}

	//ステート変更
	public override void ChangeState(EnemyState state)
	{
		// Every listed case zeroes the velocity. States without a case, such as Nothing, only
		// update m_state.
		switch (state)
		{
			case EnemyState.AppearWait:
				m_animator.SetBool("move", false);
				m_animator.SetBool("attack", false);
				m_rb.velocity = Vector3.zero;
				// FreezeAll is used in Death, Down, Floating and Damage, where the handlers set
				// the transform position directly.
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
				m_rendererObject.SetActive(false);
				m_shadow.SetActive(false);
				m_CapsuleCollider.enabled = false;
				break;
			case EnemyState.AppearMove:
				m_animator.SetBool("move", true);
				m_animator.SetBool("attack", false);
				m_rb.velocity = Vector3.zero;
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
				m_rendererObject.SetActive(true);
				m_shadow.SetActive(true);
				m_CapsuleCollider.enabled = true;

				// The smoke effect and sound play only when appearKind is positive.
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
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
				m_attackTime = 0;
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
				// Clears kickkeep, which KickMax sets at the start of a throw.
				m_animator.SetBool("kickkeep", false);
				m_animator.SetBool("move", false);
				m_animator.SetBool("attack", false);
				m_animator.SetBool("kickdown", true);
				m_rb.velocity = Vector3.zero;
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
			case EnemyState.Retreat:
				m_animator.SetBool("kickdown", false);
				m_animator.SetBool("move", true);
				m_animator.SetBool("attack", false);
				m_rb.velocity = Vector3.zero;
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
				// Apart from AppearWait, Retreat is the only state that disables the collider.
				m_CapsuleCollider.enabled = false;
				break;
			case EnemyState.RetreatAttack:
				m_animator.SetBool("kickdown", false);
				m_animator.SetBool("move", true);
				m_animator.SetBool("attack", false);
				m_rb.velocity = Vector3.zero;
				m_CapsuleCollider.enabled = true;
				throwTrailEffect.enabled = false;
				m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
				break;
		}
		// m_state is assigned after the setup, so calling ChangeState again with the current state
		// reruns that setup.
		m_state = state;
	}

	//更新
	void Update()
	{
		// During the boss warning, every living enemy is removed unless the character is in Fever;
		// Disappear does nothing in the Death or Nothing state.
		if (GameManager.Instance.BossWarnning && !m_animator.GetBool("death") && GameManager.m_Character.CharState != CharacterState.Fever)
		{
			Disappear();
			return;
		}

		if (m_bDisappear)
		{
			Disappear();
			return;
		}

		// States without a case here, such as RetreatAttack, run no handler, but CheckDownOfZero
		// still runs every frame.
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

		CheckDownOfZero();
	}

	/// <summary>
	/// Walks toward the retreat point by moving the transform directly and keeping the rigidbody
	/// still, then idles on arrival.
	/// </summary>
	void UpdateRetreat()
	{
		if (m_nothingtodo)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}
		// If the player is using a skill or is in Fever, the retreat stops and the enemy idles.
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever)
		{
			var toEnemyNormalizedVec = Vector3.zero;
			ChangeState(EnemyState.Idle);
			return;
		}

		Vector3 toEnemyVec = m_playerTransForm.position - m_MyTransForm.position;

		// Once the enemy's z is 0 or below, the retreat ends in Nothing.
		if (m_MyTransForm.position.z <= 0)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}

		//退避位置
		Vector3 retreatPos = m_appearBasePos;

		//退避位置を移動経路の位置にしてみる。
		if (m_wayPointPath.m_points != null && m_wayPointPath.m_points.GetLength(0) > 0)
		{
			// Waypoints are offsets from m_appearBasePos, so the retreat target is the first point
			// of the path.
			retreatPos = retreatPos + m_wayPointPath.m_points[0];
		}

		Vector3 myPos = m_MyTransForm.position;
		Vector3 vec = retreatPos - myPos;
		vec.y = 0;
		Vector3 move = vec.normalized * m_normalMoveSpeed * Time.deltaTime;

		m_MyTransForm.rotation = Quaternion.LookRotation(vec);

		// When this frame's step is at least the remaining distance, the position snaps to the
		// target instead of overshooting. With a speed of 2 and a delta time of 0.02 the step is
		// 0.04, so a remaining distance of 0.03 snaps.
		if (move.magnitude >= vec.magnitude)
		{
			//到達
			myPos = retreatPos;
			m_MyTransForm.position = myPos;

			ChangeState(EnemyState.Idle);
			return;
		}

		myPos += move;
		m_MyTransForm.position = myPos;
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Follows the waypoint path one point at a time, using m_wayCurrentPointIndex into points
	/// given relative to m_appearBasePos.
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

		Vector3 toEnemyVec = m_playerTransForm.position - m_MyTransForm.position;

		if (m_MyTransForm.position.z <= 0)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}
		Vector3 myPos = m_MyTransForm.position;

		// The index stays below the point count, because it is only increased below and the enemy
		// leaves Move once it reaches the count.
		Vector3 nextPoint = m_wayPointPath.m_points[m_wayCurrentPointIndex] + m_appearBasePos;

		Vector3 vec = nextPoint - myPos;
		vec.y = 0;
		Vector3 move = vec.normalized * m_normalMoveSpeed * Time.deltaTime;

		m_MyTransForm.rotation = Quaternion.LookRotation(vec);

		if (move.magnitude >= vec.magnitude)
		{
			//次のポイントへ
			myPos = nextPoint;
			m_MyTransForm.position = myPos;

			int pointSize = m_wayPointPath.m_points.GetLength(0);
			// With 3 points, reaching index 2 raises the index to 3, which equals the count, so
			// the enemy idles.
			m_wayCurrentPointIndex++;

			//最後のポイントまで来たらアイドルへ
			if (m_wayCurrentPointIndex >= pointSize)
			{
				ChangeState(EnemyState.Idle);
				return;
			}
			//最初のステートに
			ChangeState(EnemyState.Move);
			return;
		}

		myPos += move;
		m_MyTransForm.position = myPos;
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Only vertical motion: y changes by v·dt − ½·g·dt², then v decreases by g·dt. KickUP sets v
	/// to 0, so the fall starts at once. With g = 9.8 and dt = 0.02, the first step is −0.00196.
	/// </summary>
	void UpdateDamage()
	{
		Vector3 myPos = m_MyTransForm.position;

		float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		m_throwSpeedY -= m_gravity * Time.deltaTime;
		myPos.y += moveY;

		// The height is clamped to the ground before the enemy enters Down.
		if (myPos.y <= 0)
		{
			myPos.y = 0;
			m_animator.SetBool("kickdown", true);

			ChangeState(EnemyState.Down);
		}
		m_MyTransForm.position = myPos;
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Keeps facing the player on the XZ plane while kicked, without moving.
	/// </summary>
	void UpdateFloating()
	{
		//アサルトなど別キャラの登場中
		if (player == null)
		{
			FindPlayer();
		}

		Vector3 targetPos = (new Vector3(m_playerTransForm.position.x, 0, m_playerTransForm.position.z));
		Vector3 myPos = new Vector3(m_MyTransForm.position.x, 0, m_MyTransForm.position.z);
		//プレイヤーに対しての座標
		Vector3 vec = (targetPos - myPos);
		vec.y = 0;
		m_MyTransForm.rotation = Quaternion.LookRotation(vec);

		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Moves along m_throwXZVec at m_throwSpeedXZApply and uses the same vertical integration as
	/// UpdateDamage.
	/// </summary>
	void UpdateBounce()
	{
		Vector3 myPos = m_MyTransForm.position;

		float moveRate = Time.deltaTime * m_throwSpeedXZApply;
		Vector3 throwXZVecMove = m_throwXZVec * moveRate;
		myPos += throwXZVecMove;

		float moveY = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		m_throwSpeedY -= m_gravity * Time.deltaTime;
		myPos.y += moveY;

		if (myPos.y <= 0)
		{
			myPos.y = 0;

			// With a YConst of 4, an XZ speed of 6 and a random factor of 1.6, the launch uses v =
			// 2.5 and a horizontal speed of 3.75. The first far landing relaunches with v = 2 and
			// a horizontal speed of 2.5, then 2 and about 1.67. The bouncing stops once two
			// landings are within 1 unit of each other.
			if ((m_impactPoint - myPos).magnitude > 1f)
			{
				//反転でのバウンス
				//振り返りvecの場合 ダウンさせる
				if (myPos.z < 0)
				{
					ChangeState(EnemyState.Down);
				}
				else
				{
					//バウンス1個減
					m_throwSpeedY = m_throwSpeedYConst / 2f;
					m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
					m_impactPoint = myPos;
				}
			}
			else
			{
				ChangeState(EnemyState.Down);
			}
		}
		m_MyTransForm.position = myPos;
		m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Faces the player and stands still; the hit itself comes from the OnAttack animation event.
	/// </summary>
	void UpdateAttack()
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

		if (m_MyTransForm.position.z <= 0)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}

		//プレイヤーとマイポジションの距離算出
		Vector3 vec = m_playerTransForm.position - m_MyTransForm.position;
		vec.y = 0;

		vec.y = 0;
		m_MyTransForm.rotation = Quaternion.LookRotation(vec);
        m_rb.velocity = Vector3.zero;
	}

	/// <summary>
	/// Charges by setting the rigidbody velocity toward the player at the normal move speed.
	/// </summary>
	void UpdateRush()
	{
		if (m_nothingtodo)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}

		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever)
		{
			ChangeState(EnemyState.Idle);
			return;
		}

		if (player == null)
		{
			FindPlayer();
		}

		if (m_MyTransForm.position.z <= 0)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}

		//プレイヤーとマイポジションの距離算出
		Vector3 vec = m_playerTransForm.position - m_MyTransForm.position;

		// This range check uses the full 3D distance, because y is zeroed only afterwards.
		if (vec.magnitude <= m_attackRange)
		{
			//攻撃開始
			ChangeState(EnemyState.Attack);
			return;
		}

		//y軸の回転はしない
		vec.y = 0;

		//プレイヤーに対しての移動ベクトルを算出
		Vector3 velocity = Vector3.zero;
		//移動ベクトルから移動させる
		velocity = vec.normalized * m_normalMoveSpeed;
		m_rb.velocity = velocity;

		//プレイヤーに対しての向き
		m_MyTransForm.rotation = Quaternion.LookRotation(vec);
	}

	/// <summary>
	/// Drifts toward negative z at the map speed until the player is within view range on the XZ
	/// plane.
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

		// While the player uses a skill or is in Fever, the view check is skipped. The enemy keeps
		// drifting, except during ActiveSkill, when its velocity stays zero.
		if (GameManager.m_Character.CharState == CharacterState.PBSkill || GameManager.m_Character.CharState == CharacterState.PBSkillMove || GameManager.m_Character.CharState == CharacterState.ActiveSkill || GameManager.m_Character.CharState == CharacterState.Fever)
		{
			var targetVelocity = Vector3.zero;
			if (GameManager.m_Character.CharState != CharacterState.ActiveSkill)
			{
				targetVelocity.z -= MapManager.Speed;
			}
			m_rb.velocity = targetVelocity;
			return;
		}

		if (m_MyTransForm.position.z <= 0)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}
		Vector3 nowPlayerVec = m_playerTransForm.position - m_MyTransForm.position;
		nowPlayerVec.y = 0;

		//プレイヤーが近づいたら
		if (nowPlayerVec.magnitude <= m_viewRange)
		{
			//突進
			ChangeState(EnemyState.Rush);
			return;
		}

		//移動ベクトルを初期化
		var velocity = Vector3.zero;

		//座標を移動させる
		velocity.z -= MapManager.Speed;
		m_rb.velocity = velocity;
	}

	/// <summary>
	/// Damage on an enemy with no HP left is ignored, and negative damage counts as 0. With 5 HP
	/// and 8 damage, HP becomes −3, the death flag is set and "8" pops up 0.13 units above the
	/// enemy.
	/// </summary>
	private void Damage(int damage)
	{
		if (m_Hp <= 0)
		{
			return;
		}

		if (damage < 0)
		{
			damage = 0;
		}

		m_Hp -= damage;

		if (m_Hp <= 0)
		{
			// The animator's death flag is what the event handlers and DeathAct check to tell
			// whether the enemy has died.
			m_animator.SetBool("death", true);
		}

		if (damage > 0)
		{
			Vector3 damagePos = m_MyTransForm.position;
			damagePos.y += 0.13f;
			GUIManager.Instance.AddDamageNumberUI(damagePos, damage.ToString());
		}
	}

	/// <summary>
	/// Acts only when the death flag is set: it drops an item, plays the death effect and sounds,
	/// and returns the enemy to the pool.
	/// </summary>
	public void DeathAct()
	{
		//パーティクルを出す

		if (m_animator.GetBool("death"))
		{
			DropItem();
			Transform etcObj = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", m_MyTransForm.position, Quaternion.Euler(new Vector3(-90, 0, 0)));
			AudioManager.EffectAudioPlay("voice_hound_dead_01", 0);
			AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0);

			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}

	/// <summary>
	/// Ignored while bouncing or dead. Otherwise it pushes the enemy 0.2 units away from the
	/// player, shows the hit effect, and starts a fall from its current height with zero vertical
	/// speed.
	/// </summary>
	void KickUP()
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
		{
			return;
		}

		//アサルトなど別キャラの登場中
		if (player == null)
		{
			FindPlayer();
		}

		Vector3 myPos = m_MyTransForm.position;
		m_throwSpeedY = 0;

		//アサルトのキック
		Vector3 toPlayerVec = myPos - m_playerTransForm.position;
		toPlayerVec.y = 0;

		myPos += toPlayerVec.normalized * 0.2f;
		m_MyTransForm.position = myPos;

		myPos.y += 0.1f;
		ShowDamageEffect(myPos);
		myPos = m_MyTransForm.position;
		myPos.y += 0.3f;
		myPos.z -= 0.1f;
		float rate = Random.Range(0f, 1f);

		ChangeState(EnemyState.Damage);
	}

	/// <summary>
	/// Starts a throw away from the kick position. Dividing x by 8 keeps the throw mostly along z,
	/// and a z of 0 or less is forced to 0.1 so the throw always has a positive z part.
	/// </summary>
	void KickMax(KickAssMessage kickAssMessage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
		{
			return;
		}

		m_animator.SetBool("kickkeep", true);

		Vector3 throwVec = m_MyTransForm.position - kickAssMessage.position;
		throwVec.y = 0;
		throwVec.x = throwVec.x / 8f;

		if (throwVec.z <= 0)
		{
			throwVec.z = 0.1f;
		}
		// With the enemy at (1,0,2) and the kick at the origin, the vector is (0.125,0,2), which
		// normalizes to about (0.062,0,0.998).
		m_throwXZVec = throwVec.normalized;

		float kindMaxDistanceRate;
		//今は弾いているので差別なし
		kindMaxDistanceRate = 1;

		// Dividing both speeds by a factor from 1 to 2 shortens the throw by up to half.
		float randomRate = Random.Range(1f, 2f);

		m_throwSpeedXZApply = m_throwSpeedXZ / randomRate * kindMaxDistanceRate;
		m_throwSpeedY = m_throwSpeedYConst / randomRate;

		// The enemy turns to face the kick source while it flies away from it.
		Quaternion rot = Quaternion.LookRotation(throwVec * -1);
		m_MyTransForm.rotation = rot;

		// Recording the launch point here means a first landing within 1 unit of it ends the
		// throw.
		m_impactPoint = m_MyTransForm.position;

		Vector3 myPos = m_MyTransForm.position;

		myPos.y += 0.1f;
		ShowDamageEffect(myPos);
		myPos = m_MyTransForm.position;
		myPos.y += 0.3f;
		myPos.z -= 0.1f;
		float rate = Random.Range(0f, 1f);

		ChangeState(EnemyState.Bounce);
	}

	void OnCollisionEnter(Collision collisionInfo)
	{
	}

	/// <summary>
	/// Animation event at the end of the knock-down: a dead enemy moves to Death, and kickdown is
	/// cleared either way.
	/// </summary>
	void OnMonsterDown()
	{
		//攻撃を喰らい、死んだ場合
		if (m_animator.GetBool("death") && m_Hp <= 0)
		{
			ChangeState(EnemyState.Death);
		}

		m_animator.SetBool("kickdown", false);
	}

	/// <summary>
	/// The enemy is removed only when the death flag is set and the state is already Death.
	/// </summary>
	void OnDeath()
	{
		if (m_animator.GetBool("death"))
		{
			if (m_state == EnemyState.Death)
			{
				DeathAct();
			}
		}
	}

	/// <summary>
	/// Animation event for getting up: it clears the kick flags and returns to Idle.
	/// </summary>
	void OnStandUp()
	{
		m_animator.SetBool("kickkeep", false);
		m_animator.SetBool("kickdown", false);
		ChangeState(EnemyState.Idle);
	}

	/// <summary>
	/// Hits only if the player is still within attack range (3D distance) when the event fires; the
	/// message does not require a receiver.
	/// </summary>
	void OnAttack()
	{
		if ((m_playerTransForm.position - m_MyTransForm.position).magnitude <= m_attackRange)
		{
			m_playerTransForm.gameObject.SendMessage("SetDamage", m_attackDamage, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Ends the attack; only an enemy still in Attack goes on to Retreat.
	/// </summary>
	void OnAttackEnd()
	{
		m_attackTime = 0f;
		m_animator.SetBool("attack", false);
		if (m_state == EnemyState.Attack)
		{
			//走る準備
			ChangeState(EnemyState.Retreat);
		}
	}

	/// <summary>
	/// Removes the enemy without an item drop or death voice, with the effect placed at y = −0.3.
	/// </summary>
	public override void Disappear()
	{
		if (m_state != EnemyState.Death && m_state != EnemyState.Nothing)
		{
			Vector3 pos = m_MyTransForm.position;
			pos.y = -0.3f;
			Transform etcObj = GameManager.Instance.EtcPool.Spawn("fx_mon_dead", pos, Quaternion.Euler(new Vector3(-90, 0, 0)));
			AudioManager.EffectAudioPlay("effect_explosion_normal_02", 0);
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}

	/// <summary>
	/// Enters Floating without changing HP; it is ignored while the enemy is bouncing, dead, down
	/// or in Damage.
	/// </summary>
	public override void oneKick(int damage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down || m_state == EnemyState.Damage)
		{
			return;
		}

		ChangeState(EnemyState.Floating);
		Vector3 myPos = m_MyTransForm.position;

		myPos.y += 0.1f;
		myPos = m_MyTransForm.position;
		myPos.y += 0.3f;
		myPos.z -= 0.1f;

		float rate = Random.Range(0f, 1f);
	}

	/// <summary>
	/// Damage is applied first so the death flag is up to date. A ground kick on a living enemy
	/// drops it in place; any other kick, including a lethal ground kick, throws it.
	/// </summary>
	public override void kickAssmax(KickAssMessage kickAssMessage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death)
		{
			return;
		}

		Damage(kickAssMessage.damage);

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
