/*
 * Runs a self-destructing enemy soldier as a state machine. ChangeState sets the animator flags,
 * rigidbody constraints, visibility and effects for each EnemyState, and Update calls one handler
 * per state every frame. After spawning, the soldier follows its waypoint path (AppearMove, then
 * Move) and then either starts the detonation countdown or idles and rushes toward the player,
 * depending on m_AIKind. When the countdown ends, Boom hurts the player if close, knocks out
 * nearby enemies and despawns this one. Hits arrive through oneKick and kickAssmax; Damage and
 * Bounce then move the transform by hand against m_gravity until it lands in Down.
 */
using UnityEngine;
using System;
using Mad;
using MyDefine;

/// <summary>
/// m_state is written only at the end of ChangeState, so every state switch has to go through that
/// method to keep the animator, physics and m_state in step.
/// </summary>
public class SoldierBoom : EnemyBase
{
	#region データ

	[SerializeField] ParticleSystem
		m_deathParticle;

	[SerializeField] GameObject
		m_weapon;
	[SerializeField] GameObject
		m_shadow;

	//爆発エフェクト
	[SerializeField] ParticleSystem
		skillDamageEffect;
	//投げエフェクト
	[SerializeField] TrailRenderer
		throwTrailEffect;
	//爆発するよ！エフェクト
	[SerializeField] ParticleSystem
		boomReadyEffect;

	/// <summary>
	/// At the end of the path, 0 goes straight to Attack and any other value goes to Idle; in Idle,
	/// 1 attacks within m_attackRange and any other value rushes once the player is within
	/// m_viewRange.
	/// </summary>
	[SerializeField] int
		m_AIKind;

	/// <summary>
	/// Radius around this soldier inside which Boom damages the player. Starting the attack and the
	/// knockout radius for other enemies both use m_attackRange instead.
	/// </summary>
	[SerializeField] float
		m_boomRange = 1.0f;

	/// <summary>
	/// Base horizontal launch speed for Bounce; KickMax divides it by a random 1–2.
	/// </summary>
	public float
		m_throwSpeedXZ;
	/// <summary>
	/// Base upward launch speed; KickMax divides it by the same random factor, and every rebound
	/// restarts at half of it.
	/// </summary>
	public float
		m_throwSpeedYConst;
	/// <summary>
	/// Downward acceleration per second squared, used by both UpdateDamage and UpdateBounce.
	/// </summary>
	public float
		m_gravity;
	/// <summary>
	/// Unit XZ direction of the current Bounce flight.
	/// </summary>
	Vector3
		m_throwXZVec;

	/// <summary>
	/// Current horizontal Bounce speed; each rebound divides it by 1.5.
	/// </summary>
	float
		m_throwSpeedXZApply;

	/// <summary>
	/// Current vertical speed, shared by the Damage and Bounce handlers and lowered by m_gravity
	/// each frame.
	/// </summary>
	float
		m_throwSpeedY;
	/// <summary>
	/// Last landing point; a landing only rebounds if it lies more than 1 unit from here.
	/// </summary>
	Vector3
		m_impactPoint;

	/// <summary>
	/// Seconds spent counting down in Attack; most transitions into Attack reset it to 0 first.
	/// </summary>
	float
		m_attackTime;

	#endregion

	#region 初期配置

	/// <summary>
	/// Resets the countdown after the base setup, so an instance taken again from the pool does not
	/// start with the time left over from its last run.
	/// </summary>
	public override void initAppearValue(Vector3 pos,Vector3 basePos,float fAngle,float appearZ,int appearKind,bool appearChar,int level,int pathId) {

		// 親の処理
		base.initAppearValue(pos,basePos,fAngle,appearZ,appearKind,appearChar,level,pathId);

		//クラス固有処理
		m_attackTime = 0.0f;
	}

	#endregion

	#region ステート管理

	/// <summary>
	/// Every case except Nothing zeroes the velocity and sets the constraints. States with no case
	/// only update m_state. Death, Down, Floating and Damage freeze all three positions, so only
	/// code that writes the transform directly can still move the soldier.
	/// </summary>
	public override void ChangeState(EnemyState state) {
		switch (state) {
		case EnemyState.AppearWait:
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			// Freezing Y keeps the hidden body at its height while its capsule collider is off.
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;
			m_rendererObject.SetActive(false);
			m_weapon.SetActive(false);
			m_shadow.SetActive(false);
			//脚が地面に張り付くのを回避するために待機中は脚のコリジョンをオフ
			m_CapsuleCollider.enabled = false;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.AppearMove:
			m_animator.SetBool("move",true);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;
			m_rendererObject.SetActive(true);
			m_weapon.SetActive(true);
			m_shadow.SetActive(true);
			//脚のコリジョンをオン
			m_CapsuleCollider.enabled = true;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();

			if (m_appearKind>0) {
				//派手な出現の場合には、キャライラストを表示する
				GameManager.Instance.EtcPool.Spawn
					("fx_smoke",m_MyTransForm.position,Quaternion.identity);

				//派手な出現音
				AudioManager.EffectAudioPlay("effect_smoke");
			}
			break;
		case EnemyState.Death:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionX
					| RigidbodyConstraints.FreezePositionY
					| RigidbodyConstraints.FreezePositionZ;
			throwTrailEffect.enabled = false;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Rush:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",true);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Idle:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Move:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",true);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_CapsuleCollider.enabled = true;
			throwTrailEffect.enabled = false;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Attack:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",true);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
					| RigidbodyConstraints.FreezePositionY;

			//爆発するよエフェクト、音を再生
			AudioManager.EffectAudioPlay("effect_Timer");
			// This is the only case that starts the ready effect; every other case stops it, so
			// the effect shows only while counting down.
			boomReadyEffect.Play();
			break;
		case EnemyState.Bounce:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionY;
			// Only Bounce turns the trail on. Death, Idle, Move, Down, Damage and Nothing turn it
			// off; the other states leave it as it was.
			throwTrailEffect.enabled = true;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Down:
			m_animator.SetBool("kickkeep",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_animator.SetBool("kickdown",true);
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionZ
					| RigidbodyConstraints.FreezePositionY;
			throwTrailEffect.enabled = false;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Floating:
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_animator.SetBool("kickkeep",false);
			// Floating and Damage both fire the kickup trigger after clearing the other flags.
			m_animator.SetTrigger("kickup");
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionZ
					| RigidbodyConstraints.FreezePositionY;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Damage:
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_animator.SetBool("kickdown",false);
			m_animator.SetBool("kickkeep",false);
			m_animator.SetTrigger("kickup");
			m_rb.velocity = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezeRotation
				| RigidbodyConstraints.FreezePositionX
				| RigidbodyConstraints.FreezePositionZ
					| RigidbodyConstraints.FreezePositionY;
			throwTrailEffect.enabled = false;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		case EnemyState.Nothing:
			m_animator.SetBool("move",false);
			m_animator.SetBool("attack",false);
			m_rb.velocity = Vector3.zero;
			throwTrailEffect.enabled = false;

			//爆発するよエフェクト非表示
			boomReadyEffect.Stop();
			break;
		}
		m_state = state;
	}

	#endregion

	#region Updateメソッド
	// 毎フレーム処理
	void Update()
	{
		// During a boss warning the soldier is removed unless its death flag is set or the player
		// is in Fever. The return skips both the state handler and the fall check.
		if (GameManager.Instance.BossWarnning && !m_animator.GetBool("death") && GameManager.m_Character.CharState != CharacterState.Fever)
		{
			Disappear();
			return;
		}

		if (m_bDisappear) {
			Disappear();
			return;
		}
		
		//状態毎の挙動
		switch (m_state){
		// Death and Down share UpdateHoding. A state not listed here gets no handler this frame.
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
		case EnemyState.Nothing:
			UpdateNoting();
			break;
		case EnemyState.Floating:
			UpdateFloating();
			break;
		case EnemyState.Damage:
			UpdateDamage();
			break;
		}

		//落下死
		CheckDownOfZero();
	}
	#endregion

	#region 出現モーション
	/// <summary>
	/// Path points are offsets from m_appearBasePos. The soldier walks toward the first point at
	/// m_appearMoveSpeed by writing its position and zeroing its velocity.
	/// </summary>
	protected void UpdateAppearMove(float fdelta)
	{
		// With no path at all, the spawn finishes on the spot and takes the same Attack or Idle
		// branch as reaching the last point.
		if (m_wayPointPath.m_points == null || m_wayPointPath.m_points.GetLength(0) <= 0) {
			if (m_AIKind == 0) {
				//パス情報が無くなったら、待機状態で出現完了
				m_attackTime = 0.0f;
				ChangeState(EnemyState.Attack);
			} else {
				ChangeState(EnemyState.Idle);
			}
			return;
		}

		//画面外に行ってしまったらなにもしない
		if (m_MyTransForm.position.z <= 0.0f) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		//足りないな目的地までのベクトル
		Vector3 pos = m_MyTransForm.position;
		Vector3 dest = m_wayPointPath.m_points[0] + m_appearBasePos;
		Vector3 diff_path = dest - pos;
		
		//目的地に向かって移動する
		Vector3 move = diff_path.normalized * (m_appearMoveSpeed * Time.deltaTime);
		
		//キャラクターを回す
		m_MyTransForm.rotation = Quaternion.LookRotation(diff_path);
		
		// Snaps to the target when one step would reach or pass it. For example, at speed 3 and
		// 0.02 s a step is 0.06; with 0.05 left, the soldier lands exactly on the point instead of
		// overshooting.
		if (move.magnitude >= diff_path.magnitude) {
			//移動しきったら、目的地に移動したことにする
			pos = dest;
			m_MyTransForm.position = pos;
			
			// With more points left, Move continues from index 1, because index 0 has just been
			// reached.
			if (m_wayPointPath.m_points.GetLength(0) > 1) {
				//パス情報が残っていたら、次のパスを目的地にして移動するように変更
				m_wayCurrentPointIndex = 1;
				ChangeState(EnemyState.Move);
			} else {
				//パス情報が無くなったら、待機状態で出現完了
				if (m_AIKind == 0) {
					m_attackTime = 0.0f;
					ChangeState(EnemyState.Attack);
				} else {
					ChangeState(EnemyState.Idle);
				}
			}
		} else {
			//目的地に行けない時、目的地のほうに移動する
			pos += move;
			m_MyTransForm.position = pos;
		}
		
		//移動したので、落下や空中移動をキャンセル
		m_rb.velocity = Vector3.zero;
	}
	#endregion

	#region 移動モーション
	/// <summary>
	/// Walks the remaining waypoints at m_normalMoveSpeed. Before moving it checks, in order,
	/// m_nothingtodo, Fever, whether the player is already past, and whether it is off screen.
	/// </summary>
	private void UpdateMove()
	{
		if (m_nothingtodo) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		//背景のスクロールでピンチ
		if (GameManager.m_Character.CharState == CharacterState.Fever)
		{
			ChangeState(EnemyState.Idle);
			return;
		}
		
		//プレイヤーとの距離を測る
		Vector3 diff_player = m_playerTransForm.position - m_MyTransForm.position;
		// Once the player's z is greater than this soldier's, the countdown starts whatever the
		// distance.
		if (diff_player.z > 0.0f)
		{
			m_attackTime = 0.0f;
			ChangeState(EnemyState.Attack);
			return;
		}
		
		//一応、画面外なら死ぬ
		if (m_MyTransForm.position.z <= 0.0f) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		//足りないなめざす座標までのベクトル
		Vector3 pos = m_MyTransForm.position;
		Vector3 dest = m_wayPointPath.m_points[m_wayCurrentPointIndex] + m_appearBasePos;
		Vector3 diff_path = dest - pos;
		
		//目的地に向かって移動する
		Vector3 move = diff_path.normalized * (m_normalMoveSpeed * Time.deltaTime);
		
		//キャラクターを回す
		m_MyTransForm.rotation = Quaternion.LookRotation(diff_path);
		
		if (move.magnitude >= diff_path.magnitude) {
			//移動しきったら、目的地に移動したことにする
			pos = dest;
			m_MyTransForm.position = pos;
			
			// Past the last index, the path is done and the soldier takes the m_AIKind branch;
			// otherwise ChangeState(Move) reapplies the move setup for the next point.
			int pointNum = m_wayPointPath.m_points.GetLength(0);
			//次のポイントに設定
			m_wayCurrentPointIndex++;
			
			if (m_wayCurrentPointIndex >= pointNum) {
				//全パスを移動し終わったら、プレイヤーを探しに行く
				if (m_AIKind == 0) {
					m_attackTime = 0.0f;
					ChangeState(EnemyState.Attack);
				} else {
					ChangeState(EnemyState.Idle);
				}
			} else {
				//次のパスに移動するように変更
				ChangeState(EnemyState.Move);
			}
		} else {
			//目的地に行けない時、目的地のほうに移動する
			pos += move;
			m_MyTransForm.position = pos;
		}
		
		//移動したので、落下や空中移動をキャンセル
		m_rb.velocity = Vector3.zero;
	}
	#endregion
	
	#region プレイヤーを探しに行くモーション
	/// <summary>
	/// Drifts toward negative z by setting its velocity, and switches to Attack or Rush when the
	/// player is behind it or in range.
	/// </summary>
	private void UpdateIdle()
	{
		if (m_nothingtodo) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		if (player == null) {
			FindPlayer();
		}
		
		//一応、画面外なら死ぬ
		if (m_MyTransForm.position.z <= 0.0f) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		//必殺を喰らっていたら、移動だけする
		if (GameManager.m_Character.CharState == CharacterState.PBSkill
		    || GameManager.m_Character.CharState == CharacterState.PBSkillMove
		    || GameManager.m_Character.CharState == CharacterState.ActiveSkill
		    || GameManager.m_Character.CharState == CharacterState.Fever)
		{
			Vector3 diff = Vector3.zero;
			// During ActiveSkill the velocity stays zero, so the soldier stands still; during the
			// other skill states and Fever it still scrolls with the map.
			if (GameManager.m_Character.CharState != CharacterState.ActiveSkill) {
				diff.z -= MapManager.Speed;
			}
			m_rb.velocity = diff;
			return;
		}

		//プレイヤーとの距離を測る
		Vector3 diff_player = m_playerTransForm.position - m_MyTransForm.position;

		//一定地点に来たら、強制的に攻撃状態！
		if (diff_player.z > 0.0f)
		{
			m_attackTime = 0.0f;
			ChangeState(EnemyState.Attack);
			return;
		}
		
		// A distance check in 3D, with y included.
		if (m_AIKind == 1) {
			if (diff_player.magnitude <= m_attackRange) {
				m_attackTime = 0.0f;
				ChangeState(EnemyState.Attack);
				return;
			}
		} else {
			if (diff_player.magnitude <= m_viewRange) {
				m_attackTime = 0.0f;
				ChangeState(EnemyState.Rush);
				return;
			}
		}

		//プレイヤーを探しに行く
		Vector3 diffMove = Vector3.zero;
		diffMove.z -= MapManager.Speed;
		m_rb.velocity = diffMove;
	}
	#endregion

	#region 突撃モーション
	/// <summary>
	/// Chases the player through its rigidbody velocity. Skill states and Fever send it back to
	/// Idle instead of Attack.
	/// </summary>
	private void UpdateRush()
	{
		if (m_nothingtodo) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		if (player == null) {
			FindPlayer();
		}
		
		//一応、画面外なら死ぬ
		if (m_MyTransForm.position.z <= 0.0f) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		//必殺を喰らっていたら、待機状態に戻す
		if (GameManager.m_Character.CharState == CharacterState.PBSkill
		    || GameManager.m_Character.CharState == CharacterState.PBSkillMove
		    || GameManager.m_Character.CharState == CharacterState.ActiveSkill
		    || GameManager.m_Character.CharState == CharacterState.Fever)
		{
			ChangeState(EnemyState.Idle);
			return;
		}
		
		//プレイヤーとの距離を測る
		Vector3 diff_player = m_playerTransForm.position - m_MyTransForm.position;
		
		//一定地点に来たら、強制的に攻撃状態！
		if (diff_player.z > 0.0f)
		{
			m_attackTime = 0.0f;
			ChangeState(EnemyState.Attack);
			return;
		}
		
		//射程距離にプレイヤーがいたら攻撃
		if (diff_player.magnitude <= m_attackRange) {
			m_attackTime = 0.0f;
			ChangeState(EnemyState.Attack);
			return;
		}
		
		//プレイヤー目指して移動
		diff_player.y = 0.0f;
		Vector3 move = Vector3.zero;
		
		//正規化した移動量を掛ける
		move = diff_player.normalized * m_normalMoveSpeed;
		
		//キャラクターを回す
		m_rb.velocity = move;
		m_MyTransForm.rotation = Quaternion.LookRotation(diff_player);
	}
	#endregion
	
	#region 攻撃モーション
	/// <summary>
	/// Faces the player while counting up m_attackTime. Boom runs on the first frame where
	/// m_attackTime reaches m_attackDelayTime; for example, a 2 s delay at 60 fps takes about 120
	/// frames.
	/// </summary>
	private void UpdateAttack()
	{
		if (m_nothingtodo) {
			ChangeState(EnemyState.Nothing);
			return;
		}
		
		if (player == null) {
			FindPlayer();
		}
		
		//プレイヤーとの距離を測る
		Vector3 diff_player = m_playerTransForm.position - m_MyTransForm.position;
		
		//背景のスクロールでピンチ
		if (GameManager.m_Character.CharState == CharacterState.Fever)
		{
			// Leaving for Idle keeps m_attackTime, but every path from Idle back to Attack resets
			// it.
			ChangeState(EnemyState.Idle);
			return;
		}
		
		//プレイヤーに向かって回転
		m_MyTransForm.rotation = Quaternion.LookRotation(diff_player);
		
		m_attackTime += Time.deltaTime;
		if (m_attackTime >= m_attackDelayTime) {
			Boom();
		} else {
			m_rb.velocity = Vector3.zero;
		}
	}
	#endregion

	#region ダメージ
	/// <summary>
	/// Integrates the height by hand: y += v·dt − ½·g·dt², then v −= g·dt. For example, v=0, g=10
	/// and dt=0.02 lowers y by 0.002 in the first frame. Reaching y ≤ 0 clamps to the floor and
	/// switches to Down.
	/// </summary>
	private void UpdateDamage()
	{
		Vector3 diff_position = m_MyTransForm.position;
		//高さ管理
		float y_pos = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		
		//速度低下
		m_throwSpeedY = m_throwSpeedY - (m_gravity * Time.deltaTime);
		
		//高さ適用
		diff_position.y += y_pos;
		
		if (diff_position.y <= 0.0f) {
			//床に落ちたら落下モーションを再生
			diff_position.y = 0.0f;
			m_animator.SetBool("kickdown",true);
			ChangeState(EnemyState.Down);
		}
		
		//座標を反映
		m_MyTransForm.position = diff_position;

		//空中にいるときは移動をキャンセル
		m_rb.velocity = Vector3.zero;
	}
	#endregion
	
	#region 通常時のキック食らった時
	/// <summary>
	/// Only turns toward the player and stays still. This handler never changes state itself.
	/// </summary>
	private void UpdateFloating()
	{
		if (player == null) {
			FindPlayer();
		}
		
		//プレイヤーとの距離を測る
		Vector3 diff_player = m_playerTransForm.position - m_MyTransForm.position;
		diff_player.y = 0.0f;
		
		//プレイヤーに向かって回転
		m_MyTransForm.rotation = Quaternion.LookRotation(diff_player);
		m_rb.velocity = Vector3.zero;
	}
	#endregion

	#region 必殺キック食らった時
	/// <summary>
	/// Same vertical integration as UpdateDamage, plus horizontal travel along m_throwXZVec at
	/// m_throwSpeedXZApply.
	/// </summary>
	private void UpdateBounce()
	{
		Vector3 diff_position = m_MyTransForm.position;
		//移動量
		float power = Time.deltaTime * m_throwSpeedXZApply;
		Vector3 move = m_throwXZVec * power;
		diff_position += move;
		
		//高さ管理
		float y_pos = m_throwSpeedY * Time.deltaTime - 0.5f * m_gravity * Time.deltaTime * Time.deltaTime;
		
		//速度低下
		m_throwSpeedY = m_throwSpeedY - (m_gravity * Time.deltaTime);
		
		//高さ適用
		diff_position.y += y_pos;
		
		if (diff_position.y <= 0.0f) {
			//床に落ちたら
			
			//落ちた地点から距離が近ければ、落下へ
			diff_position.y = 0.0f;
			// A landing more than 1 unit from the previous one rebounds, unless z < 0, which
			// always ends in Down. Each rebound restarts at half the base vertical speed, while
			// the horizontal speed keeps shrinking: with 6 and a factor of 1.5, it goes 4, then
			// 2.67, then 1.78. The hops shorten until a landing falls within 1 unit and Down ends
			// the flight.
			if((m_impactPoint - diff_position).magnitude > 1.0f){
				if(diff_position.z < 0.0f){
					ChangeState(EnemyState.Down);
				}else{
					m_throwSpeedY = m_throwSpeedYConst / 2.0f;
					//減衰を大きくする
					m_throwSpeedXZApply = m_throwSpeedXZApply / 1.5f;
					m_impactPoint = diff_position;
				}
			} else {
				ChangeState(EnemyState.Down);
			}
		}
		
		//座標を反映
		m_MyTransForm.position = diff_position;
		
		//空中にいるときは移動をキャンセル
		m_rb.velocity = Vector3.zero;
	}
	#endregion

	#region エネミーのメソッド
	/// <summary>
	/// Detonates: damages the player if within m_boomRange, spawns the effect and sound, and sends
	/// knockouts to other enemies. It then drops an item and despawns itself, so it must be the
	/// last thing done this frame.
	/// </summary>
	void Boom()
	{
		//プレイヤーに攻撃
		Vector3 diff = m_playerTransForm.position - m_MyTransForm.position;
		if (diff.magnitude <= m_boomRange) {
			GameManager.m_Character.SendMessage("SetDamage",m_attackDamage,SendMessageOptions.DontRequireReceiver);
		}

		//エフェクト表示
		GameManager.Instance.EtcPool.Spawn
			("fx_bomb_smoke",m_MyTransForm.position,Quaternion.identity);

		//爆弾騎兵爆発効果音
		AudioManager.EffectAudioPlay("effect_explosion_large_01");

		KickAssMessage kickAssMess;
		kickAssMess.position = m_MyTransForm.position;
		// The knockout damage is this soldier's maximum HP, whatever its current HP is.
		kickAssMess.damage = m_MaxHp;
		kickAssMess.kind = 0;
		//爆発したので周辺の生きている敵に、必殺大を与える
		for (int i = 0; i < GameManager.Instance.EnemyPool.Count; i++) {
			Transform child = GameManager.Instance.EnemyPool[i];
			EnemyBase enemy = child.GetComponent<EnemyBase>();
			if (child.gameObject.activeInHierarchy) {
				if(child != m_MyTransForm){
					if(Vector3.Distance(child.position,m_MyTransForm.position) <= m_attackRange){
						if(enemy.IsEnableInteraction() == true){
							//ノックアウト
							enemy.SendMessage("kickAssmax",kickAssMess,SendMessageOptions.DontRequireReceiver);
						}
					}
				}
			}
		}

		DropItem();
		GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);

	}

	/// <summary>
	/// Hits after HP reaches 0 are ignored, and negative damage counts as 0. HP can go below 0 in a
	/// single hit.
	/// </summary>
	private void Damage(int damage)
	{
		if (m_Hp <= 0) {
			return;
		}

		//ダメージを設定
		if (damage < 0) {
			damage = 0;
		}

		m_Hp -= damage;
	}

	/// <summary>
	/// Light hit: pushes the soldier 0.2 away from the player on the XZ plane and clears its
	/// vertical speed. UpdateDamage then drops it from its current height. If the soldier and the
	/// player share the same XZ, the normalized offset is zero and no push happens.
	/// </summary>
	void KickUP()
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death) {
			return;
		}

		if (player == null) {
			FindPlayer();
		}
		
		Vector3 diff_position = m_MyTransForm.position;
		//必殺助走で飛んでいる時と、死んでしまったときは、'当たっただけ'モーションをキャンセル
		
		//当たっただけの時には横の移動をキャンセル
		m_throwSpeedY = 0.0f;
		Vector3 diff_posi = diff_position - m_playerTransForm.position;
		diff_posi.y = 0.0f;
		diff_position += diff_posi.normalized * 0.2f;
		m_MyTransForm.position = diff_position;
		
		//座標の設定
		diff_position.y += 0.15f;
		ShowDamageEffect(diff_position);
		ChangeState(EnemyState.Damage);
	}
	/// <summary>
	/// Launch direction is away from the kick source, with x divided by 8 so that the flight runs
	/// mostly along z. For example, an offset of (4,0,−2) becomes (0.5,0,0.1), about (0.98,0,0.20)
	/// normalized. A random 1–2 factor divides both speeds, so flights vary in length and height.
	/// </summary>
	void KickMax(KickAssMessage kickAssMessage)
	{
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death) {
			return;
		}
		//キックの受け方を直線に
		
		//キックの方向に吹っ飛ぶようにキックを受ける
		m_animator.SetBool("kickkeep", true);
		
		//吹っ飛ぶベクトルを求める
		Vector3 diff_player = m_MyTransForm.position - kickAssMessage.position;
		diff_player.y = 0.0f;
		diff_player.x = diff_player.x / 8;
		//真後ろに飛ばないように
		if (diff_player.z <= 0.0f) {
			// A non-positive z is forced to 0.1, so the launch always has forward (+z) travel.
			diff_player.z = 0.1f;
		}
		
		m_throwXZVec = diff_player.normalized;
		float scale = 1.0f;
		float randomDistance = UnityEngine.Random.Range(1.0f, 2.0f);
		m_throwSpeedXZApply = m_throwSpeedXZ / randomDistance * scale;
		m_throwSpeedY = m_throwSpeedYConst / randomDistance;
		
		//キャラクターを回す
		Quaternion rotate = Quaternion.LookRotation(diff_player * -1.0f);
		// Faces back toward the kick source for the whole flight.
		m_MyTransForm.rotation = rotate;
		
		//着地判定用に座標を記録
		m_impactPoint = m_MyTransForm.position;
		
		//エフェクト
		Vector3 diff_position = m_MyTransForm.position;
		diff_position.y += 0.15f;
		ShowDamageEffect(diff_position);
		
		//吹っ飛ばし開始
		ChangeState(EnemyState.Bounce);
	}

	#endregion

	#region 当たり判定
	void OnCollisionEnter(Collision collisionInfo)
	{
	}
	void OnCollisionExit(Collision collisionInfo)
	{
	}

	#endregion

	#region 受け取るメソッド

	//必殺食らってめくり上がっているときに落ちる
	void OnMonsterDown()
	{
		// Detonates right away, with no countdown.
		Boom();
	}
	void OnDeath()
	{
	}

	//小キックから復帰
	void OnStandUp()
	{
		m_animator.SetBool("kickkeep",false);
		m_animator.SetBool("kickdown",false);
		
		// m_attackTime is not reset here, so the countdown goes on from its current value.
		ChangeState(EnemyState.Attack);
	}

	//画面外に行ったときに消える
	public override void Disappear()
	{
		// Death and Nothing are skipped; any other state shows the vanish effect at y −0.3, plays
		// its sound and despawns.
		if(m_state != EnemyState.Death && m_state != EnemyState.Nothing){
			Vector3 pos = m_MyTransForm.position;
			pos.y = -0.3f;
			Transform child = GameManager.Instance.EtcPool.Spawn ("fx_mon_dead",pos,Quaternion.Euler (new Vector3 (-90.0f, 0, 0)));
			AudioManager.EffectAudioPlay("effect_explosion_normal_02");
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}

	#endregion

	#region 衝突して来たときに
	//キックでふっとんちゃう時
	public override void oneKick(int damage)
	{
		// Airborne, downed or dead soldiers ignore the kick; any other state goes to Floating, and
		// HP is left unchanged.
		if (m_state == EnemyState.Bounce || m_state == EnemyState.Death || m_state == EnemyState.Down || m_state == EnemyState.Damage) {
			return;
		}
		
		//自分が攻撃してきた兵士を攻撃したわけではないので、自滅などしない
		ChangeState(EnemyState.Floating);
		Vector3 diff_position = m_MyTransForm.position;
		diff_position.y += 0.15f;
	}

	//ノックアウト食らってめくり上がっちゃう時
	public override void kickAssmax(KickAssMessage kickAssMessage)
	{
		if(m_state == EnemyState.Bounce || m_state == EnemyState.Death){
			return;
		}
		
		// Damage is applied before the branch. A ground kick that leaves HP above 0 gives the
		// short KickUP hop; a lethal hit or any other kind launches a full KickMax. Down and
		// Damage are not excluded, so a downed soldier can be launched again.
		Damage(kickAssMessage.damage);
		if(kickAssMessage.kind == DefineSkill.kick_ground && m_Hp > 0){
			//弱パンチ of 必殺
			KickUP();
		}else{
			//必殺キックなり
			KickMax(kickAssMessage);
		}
	}

	#endregion
}
