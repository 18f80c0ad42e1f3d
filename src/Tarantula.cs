/*
 * Drives a two-sword player character with four selectable active skills, a circling special move
 * (the PB skill) and a fever mode. Start reads the chosen skill and its level from the character
 * data and derives cooldown, damage and reach. ChangeState is the hub: every transition swaps
 * weapons, stops gun coroutines and sets movement and invulnerability flags. Animation-event style
 * methods (the On... handlers) and the trigger callbacks deal the damage. Each hit goes through
 * the same IsPossibleAttack range-and-angle test against the sphere collider's radius, so each
 * phase resizes that collider before it attacks.
 */
using UnityEngine;
using System.Collections;
using Xft;

/// <summary>
/// Extends Character, whose shared fields (m_attackNormal, m_powerTime, m_characterState, the
/// cooldown values and the PB camera values) are set here. Combat flows through ChangeState and the
/// damage handlers below.
/// </summary>
public sealed class Tarantula : Character
{
	// private
	[SerializeField]
	[Header("폭주 이펙트")]
	protected ParticleSystem[] m_feverEffects = null;
	[SerializeField]
	private XWeaponTrail m_swordLEffect = null;
	[SerializeField]
	private XWeaponTrail m_swordREffect = null;
	[SerializeField]
	private GameObject m_PBtrail = null;

	[SerializeField]
	private GameObject m_swordLObject = null;
	[SerializeField]
	private GameObject m_swordRObject = null;
	[SerializeField]
	private GameObject m_GunObject = null;
	[SerializeField]
	[Header("총알 시작 위치")]
	private Transform m_MuzzlePoint = null;
	[SerializeField]
	private GameObject m_GunFireEffect = null;
	[SerializeField]
	private GameObject m_GunLObject = null;
	[SerializeField]
	private GameObject m_GunRObject = null;
	[SerializeField]
	private Transform m_MuzzleLPoint = null;
	[SerializeField]
	private Transform m_MuzzleRPoint = null;
	[SerializeField]
	private GameObject m_GunFireLEffect = null;
	[SerializeField]
	private GameObject m_GunFireREffect = null;

	/// <summary>
	/// Sphere on this object whose radius is the reach of the current phase; IsPossibleAttack
	/// compares enemy distance against it, so changing the radius changes who can be hit.
	/// </summary>
	private SphereCollider m_AttackCollider = null;
	
    /// <summary>
    /// Half-widths of the elliptical PB run path: sideways (smaller when a boss is present) and
    /// forward. The theta speed is in degrees per second, so 240 completes the 360 degree loop in
    /// 1.5 seconds.
    /// </summary>
    [SerializeField]
    private float m_PBSkillWayX = 0.5f;
    [SerializeField]
    private float m_PBSkillWayBossX = 0.1f;
    [SerializeField]
    private float m_PBSKillWayZ = 0.9f;
    [SerializeField]
    private float m_PBSKillThetaSpeed = 240.0f;    
	/// <summary>
	/// World position recorded when the PB skill starts; PBCameraPos adds it to the camera offset
	/// so the camera follows the place the move began.
	/// </summary>
	private Vector3 m_myPosWhenPBSkillStart = new Vector3();
	private float m_PBSkillTheta = 0.0f;
    /// <summary>
    /// Default half-angle for IsPossibleAttack. Vector3.Angle measures from forward to either side,
    /// so 120 covers a 240 degree arc, and passing 180 accepts any direction.
    /// </summary>
    private float m_attackMaxAngle = 120.0f;
    /// <summary>
    /// Collider radius for each phase. Start overwrites the normal and fever values with 0.3 and
    /// 0.25, so these initial values are replaced before play.
    /// </summary>
    private float m_distanceOfNormalAttack = 0.4f;
    private float m_distanceOfFeverAttack = 0.4f;
    private float m_distanceOfPBSkillMoveAttack = 0.4f;
    private float m_distanceOfPBSkillStartAttack = 0.6f;

	/// <summary>
	/// Duration and elapsed time of the timed gun skill (index 2), and the per-bullet damage shared
	/// by both gun skills.
	/// </summary>
	private float m_activeSkillMaxTime = 0.0f;
	private float m_activeSkillTime = 0.0f;
	private float m_activeSkillGunAttack = 0.0f;
	/// <summary>
	/// Loop condition of AactiveSkillDoubleGunShot. Every ChangeState branch except the index 3
	/// skill and the default case clears it, and that is how the double-gun fire stops.
	/// </summary>
	private bool m_doubleGunsFire = false;
	/// <summary>
	/// Loop condition for AactiveSkillSowrdEffects, toggled by OnActiveSkillSwordRandomEffects.
	/// </summary>
	private bool m_randomSwordEffects = false;

    // public
    public override Vector3 PBCameraPos
    {
        get
        {
            // Offset plus start position. Outside the PB skill the start position is Vector3.zero
            // (set in Start), so the property returns the raw offset.
            return m_PBCmaraPos + m_myPosWhenPBSkillStart;
        }
    }
    public override Vector3 PBCameraAngle { get { return m_PBCmaraAngle; } }
	
	//////////////////////////////////////////////////////////
    // unity Method
	//////////////////////////////////////////////////////////
	void Awake()
	{
		base.Awake();

		// Requires a SphereCollider on the same object; every later radius assignment depends on
		// it.
		m_AttackCollider = GetComponent<SphereCollider>();
	}

	void Start() {
		GUIManager.SetHPBar();
		GUIManager.SetSPBar();
		GUIManager.SetExpBar();

		base.Start();
		
		// These run after base.Start, so any base logic that reads these distances during its own
		// Start still sees the field initializers.
		m_distanceOfNormalAttack = 0.3f;
        m_distanceOfFeverAttack = 0.25f;
		CharacterData characterData = GameData.GetCharacterData(GameData.characterNumber);
        // The data stores skills from 1, so skill 1 becomes index 0. An index outside 0..3 matches
        // no branch and keeps the base defaults.
        m_activeSkillIndex = characterData.skill - 1;
        if (m_activeSkillIndex == 0) // 천마지검
        {
            m_activeSkillLevel = characterData.skillLevel1;
            m_activeSkillCoolTimeMax = 10000.0f;
            m_activeSkillCoolTime = m_activeSkillCoolTimeMax;
            // Recovery grows 1.5 per level above 1. Level 1 gives 75, and level 5 gives 75 + 4 *
            // 1.5 = 81, so a 10000 cooldown refills in about 123 seconds at that rate.
            m_activeSkillCoolTimeRecoverPerSec = 75.0f + (m_activeSkillLevel - 1) * 1.5f;
            // Damage is attack times (20 + level) / 10. With attack 100 at level 1: 100 * 21 / 10
            // = 210.
            m_attackActiveSkill = m_attackNormal * (20 + m_activeSkillLevel) / 10.0f;
            m_distanceOfEnalbeActiveSkill = 1.5f;
            m_distanceOfActiveSkill = 0.5f;
        }
        else if (m_activeSkillIndex == 1) // 낙랑회선격
        {
            m_activeSkillLevel = characterData.skillLevel2;
            m_activeSkillCoolTimeMax = 10000.0f;
            m_activeSkillCoolTime = m_activeSkillCoolTimeMax;
            m_activeSkillCoolTimeRecoverPerSec = 75.0f + (m_activeSkillLevel - 1) * 1.5f;
            // With attack 100 at level 1: 100 * 10 * 41 / 40 = 1025. The reach is twice the normal
            // radius, 0.3 * 2 = 0.6, and it is applied to the collider in OnActiveSkillImpact and
            // OnActiveSkillSevenAttack.
            m_attackActiveSkill = m_attackNormal * 10 * (40 + m_activeSkillLevel) / 40.0f;
            m_distanceOfActiveSkill = m_distanceOfNormalAttack * 2;
		}
		else if(m_activeSkillIndex == 2) // 난무탄교
		{
			m_activeSkillLevel = characterData.skillLevel3;
			m_activeSkillCoolTimeMax = 30000.0f;
			m_activeSkillCoolTime = m_activeSkillCoolTimeMax;
			m_activeSkillCoolTimeRecoverPerSec = 75.0f + (m_activeSkillLevel - 1) * 1.5f;
			// The firing window lengthens 0.2 seconds per level: level 1 gives 5 seconds and level
			// 6 gives 6 seconds.
			m_activeSkillMaxTime = 5.0f + (m_activeSkillLevel - 1) * 0.2f;
			// Per-bullet damage. With attack 100 at level 1: 100 * 0.5 * 41 / 20 = 102.5, which
			// the coroutine truncates to 102 when it casts to int.
			m_activeSkillGunAttack = m_attackNormal * 0.5f * (40 + m_activeSkillLevel) / 20.0f;
		}
		else if(m_activeSkillIndex == 3) // 흑요어교
		{
			m_activeSkillLevel = characterData.skillLevel4;
			m_activeSkillCoolTimeMax = 10000.0f;
			m_activeSkillCoolTime = m_activeSkillCoolTimeMax;
			m_activeSkillCoolTimeRecoverPerSec = 75.0f + (m_activeSkillLevel - 1) * 1.5f;
			// The divisor works out to 30. With attack 100 at level 1: 100 * 41 / 30 is about
			// 136.7, truncated to 136 per bullet.
			m_activeSkillGunAttack = m_attackNormal * (40 + m_activeSkillLevel) / (40.0f * 3.0f / 4.0f);
		}

		GUIManager.SetSkillSpriteName(characterData.skill);
		m_activeSkillTime = 0.0f;
		m_myPosWhenPBSkillStart = Vector3.zero;
		// The collider must match the normal reach before the first trigger callback, because the
		// Normal state auto-attacks on contact.
		m_AttackCollider.radius = m_distanceOfNormalAttack;

		// pb camrea
		m_PBCmaraPos = new Vector3(0.0f, 2.102f, -0.361f);
        m_PBCmaraAngle = new Vector3(55.23f, 0.0f, 0.0f);

		EquipSwords ();

		GUIManager.SetHPBar();
		GUIManager.SetCrazyBar(FeverGage / 100.0f);
		// Bars take 0..1 fractions: cooldown over max, fever gauge over 100, and PB charge over
		// PBMAXSP.
		GUIManager.SetActiveBar(m_activeSkillCoolTime / m_activeSkillCoolTimeMax);
        GUIManager.SetPBBar(m_cooltimePBSkill / PBMAXSP);
	}


	protected void OnDestroy()
	{
		base.OnDestroy();
		// Releases the mesh each sword trail owns; both trails must be assigned or this throws
		// during teardown.
		m_swordLEffect.DestoryMesh();
		m_swordREffect.DestoryMesh();
	}


    //////////////////////////////////////////////////////////
    // State
    //////////////////////////////////////////////////////////
	protected override void ChangeState (CharacterState charState)
	{
		// Transitions are ignored outside play and auto-play stages, so state requests during
		// other stages are dropped rather than queued.
		if (GameManager.Instance.gameStage != GameState.Game && GameManager.Instance.gameStage != GameState.Auto)
		{
			return;
		}

		switch(charState)
		{
		case CharacterState.Death:
			// Guns are stopped, swords are re-equipped and the character is made invulnerable
			// before the stage switches to Continue, so no more hits land while the continue
			// prompt is up.
			m_myAnimator.SetBool("death", true);
            SetControl(false, false);
			AudioManager.EffectAudioPlay("voice_tarantula_death_02", 0.0f);
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			EquipSwords ();
			StopCoroutine("AactiveSkillGunShot");
			StopCoroutine("AactiveSkillDoubleGunShot");
            m_moveAble = false;
            m_unbeatable = true;
			m_doubleGunsFire = false;
			// 게임 오버
			GameManager.Instance.ChangeGameStage(GameState.Continue);
			break;

		case CharacterState.Normal:
			// The branch depends on the previous state, which is still stored because
			// m_characterState is only assigned after the switch. Reviving from Death refills HP,
			// and leaving Fever runs StopFever.
			if(m_characterState == CharacterState.Death)
			{
				m_hp = m_maxHp;
				m_myAnimator.SetBool("death", false);
				GUIManager.SetHPBar();
			}
			else if(m_characterState == CharacterState.Fever)
			{
				StopFever();
			}
			m_AttackCollider.radius = m_distanceOfNormalAttack;
			// Control stays off while the victory animation plays or a tutorial is running.
			if(!m_myAnimator.GetBool("victory") && !TutorialManager.Instance.IsTutorial)
			{
				SetControl(true, false);
			}
			m_PBtrail.SetActive(false);
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			EquipSwords ();
			StopCoroutine("AactiveSkillGunShot");
			StopCoroutine("AactiveSkillDoubleGunShot");
			m_moveAble = true;
			m_unbeatable = false;
			m_doubleGunsFire = false;
			break;
		case CharacterState.Fever:
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			EquipSwords ();
			StopCoroutine("AactiveSkillGunShot");
			StopCoroutine("AactiveSkillDoubleGunShot");
			StartFever();
			m_moveAble = true;
			m_unbeatable = true;
			m_doubleGunsFire = false;
			GameData.Instance.AddMissionComplete(MissionType.CreazyCount, 1);
			break;

		case CharacterState.PBSkill:
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			EquipSwords ();
			StopCoroutine("AactiveSkillGunShot");
			StopCoroutine("AactiveSkillDoubleGunShot");
			// Re-entering PBSkill from PBSkillMove, as the end of PBSkillMove does, skips this
			// block, so the count, start position, animation trigger and camera are set only on
			// the first entry.
			if(m_characterState != CharacterState.PBSkillMove)
			{
				GameManager.Instance.AddPBSkillCount();
				m_myPosWhenPBSkillStart = m_myTransform.position;
				m_AttackCollider.radius = m_distanceOfPBSkillStartAttack;
				m_myAnimator.SetTrigger("pbskill");
				SetControl(false, false);
				m_PBCmaraPos = new Vector3(0.0f, 2.102f, -0.361f);
				m_PBCmaraAngle = new Vector3(55.23f, 0.0f, 0.0f);

				// In boss fights the camera sits behind the character's current facing instead of
				// on the fixed offset. The offset becomes forward * -0.361 at height 2.102, and
				// the yaw is copied from the character with the pitch forced to 55.23.
				if(GameManager.Instance.Boss)
				{
					// 카메라 위치 수정
					Vector3 cameraPos = m_myTransform.forward * -0.361f;
					cameraPos.y = 2.102f;
					Vector3 cameraAngle = m_myTransform.rotation.eulerAngles;
					cameraAngle.x = 55.23f;
					m_PBCmaraPos = cameraPos;
					m_PBCmaraAngle = cameraAngle;
				}
			}
            m_moveAble = false;
            m_unbeatable = true;
			m_doubleGunsFire = false;
			break;

		case CharacterState.ActiveSkill:
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			if(m_activeSkillIndex == 0) // 천마지검
			{
				SetControl(false, false);
				CameraFollow.Instance.ActiveSkillDealyTime = 1.0f;
				EquipSwords ();
				StopCoroutine("AactiveSkillGunShot");
				m_moveAble = false;
				m_cameraWork = true;
				m_doubleGunsFire = false;
			}
			else if(m_activeSkillIndex == 1) // 낙랑회선격
			{
				SetControl(false, false);
				CameraFollow.Instance.ActiveSkillDealyTime = 0.7f;
				m_activeSkillPos = m_myTransform.position;
				EquipSwords ();
				StopCoroutine("AactiveSkillGunShot");
				m_moveAble = false;
				m_cameraWork = true;
				m_doubleGunsFire = false;
			}
			else if(m_activeSkillIndex == 2) // 난무탄교
			{
				// The timed gun skill leaves movement and control enabled; the coroutine returns
				// to Normal by itself when its time runs out.
				SetControl(true, false);
				EquipGun();
				StartCoroutine("AactiveSkillGunShot");
				m_moveAble = true;
				m_cameraWork = false;
				m_doubleGunsFire = false;
			}
			else if(m_activeSkillIndex == 3) // 흑요어교
			{
				SetControl(false, false);
				EquipDoubleGuns();
				m_moveAble = false;
				m_cameraWork = false;
				m_doubleGunsFire = true;
				// The flag must be set before the coroutine starts, because the loop checks it on
				// entry and would exit at once if it were false.
				StartCoroutine("AactiveSkillDoubleGunShot");
			}
			m_myAnimator.SetInteger("active_skill_kind", m_activeSkillIndex);
			m_myAnimator.SetTrigger("active_skill_start");
			m_unbeatable = true;
			break;

		case CharacterState.AttackNormal:
			m_moveAble = true;
			m_unbeatable = false;
			m_doubleGunsFire = false;
			EquipSwords();
			StopCoroutine("AactiveSkillGunShot");
			break;

		default:
			EquipSwords();
			StopCoroutine("AactiveSkillGunShot");
			StopCoroutine("AactiveSkillDoubleGunShot");
			break;
		}
		
		// The new state is stored only after the branch runs, so the branches above can still read
		// the old state.
		m_characterState = charState;

		// Entering Normal with a full gauge (100 or more) moves straight on into Fever through a
		// recursive call.
		if(m_characterState == CharacterState.Normal
		   && FeverGage >= 100.0f)
		{
			ChangeState(CharacterState.Fever);
		}
	}

	// 레벨업
	protected void LevelUp(int beforeExp)
	{
		base.LevelUp(beforeExp);
		// Recomputes damage from the updated m_attackNormal with the same formulas as Start. Index
		// 2 keeps its duration, because only attack changes here.
		if(m_activeSkillIndex == 0) // 천마지검
		{
			m_attackActiveSkill = m_attackNormal * (20 + m_activeSkillLevel) / 10.0f;
		}
		else if(m_activeSkillIndex == 1) // 낙랑회선격
		{
			m_attackActiveSkill = m_attackNormal * 10 * (40 + m_activeSkillLevel) / 40.0f;
            m_distanceOfActiveSkill = m_distanceOfNormalAttack * 2;
		}
		else if(m_activeSkillIndex == 2) // 난무탄교
		{
			m_activeSkillGunAttack = m_attackNormal * 0.5f * (40 + m_activeSkillLevel) / 20.0f;
		}
		else if(m_activeSkillIndex == 3) // 흑요어교
		{
			m_activeSkillGunAttack = m_attackNormal * (40 + m_activeSkillLevel) / (40.0f * 3.0f / 4.0f);
		}
	}

	/// <summary>
	/// Accepts only active objects tagged Enemy that carry EnemyBase or Boss and allow interaction.
	/// The target's surface must be within the collider radius, and its direction within
	/// attackAngle of forward.
	/// </summary>
	private bool IsPossibleAttack(GameObject enemy, float attackAngle = -1.0f)
	{
		if(enemy.CompareTag("Enemy") == false)
		{
			return false;
		}
		if (enemy.activeInHierarchy == false)
		{
			return false;
		}
		// The -1 default stands for the class cone of m_attackMaxAngle, which lets callers pass
		// 180 to drop the angle limit.
		if(attackAngle == -1.0f)
		{
			attackAngle = m_attackMaxAngle;
		}
		float radious = 0.0f;
		EnemyBase enemyBase = enemy.GetComponent<EnemyBase>();
		Vector3 enemyPos = Vector3.zero;
		// Enemy height is flattened to 0 before measuring, so distance is taken mostly in the
		// ground plane.
		if(enemyBase)
		{
			enemyPos = enemyBase.MyTransForm.position;
			enemyPos.y = 0.0f;
			if(enemyBase.IsEnableInteraction() == false)
			{
				return false;
			}
			radious = enemyBase.GetRadious();
		}
		else
		{
			Boss boss = enemy.GetComponent<Boss>();
			if(boss)
			{
				enemyPos = enemy.transform.position;
				enemyPos.y = 0.0f;
				if(boss.IsEnableInteraction() == false)
				{
					return false;
				}
				radious = boss.GetRadious();
			}
			else
			{
				return false;
			}
		}

		Vector3 dir = enemyPos - m_myTransform.position;
		// The enemy radius is subtracted so that large bodies are reached at their edge. For
		// example, with distance 0.35, enemy radius 0.1 and collider radius 0.3, the result is
		// 0.25, which is within reach.
		if(dir.magnitude - radious > m_AttackCollider.radius)
		{
			return false;
		}

		// Vector3.Angle returns 0..180, so an attackAngle of 180 can never reject a target.
		float angle = Vector3.Angle(m_myTransform.forward, dir);
		if(angle > attackAngle)
		{
			return false;
		}
		return true;
	}

	private void AttackNormal ()
	{
		ChangeState (CharacterState.AttackNormal);
		m_myAnimator.SetTrigger ("attack");
	}

	private void OnSwordTarilEffect(int kind) // 0 == right 1 == left
	{
		m_swordREffect.Deactivate();
		m_swordLEffect.Deactivate();
		if(kind == 0)
		{
			m_swordREffect.Activate();
			AudioManager.EffectAudioPlay("effect_swish_tarantula_sword", 0.0f);
		}
		else if(kind == 1)
		{
			m_swordLEffect.Activate();
			AudioManager.EffectAudioPlay("effect_swish_tarantula_sword", 0.0f);
		}
		else if(kind == 2)
		{
			m_swordREffect.Activate();
			m_swordLEffect.Activate();
			AudioManager.EffectAudioPlay("effect_swish_tarantula_sword", 0.0f);
		}
	}

	private void OnAttackNormal ()
	{
		// Runs only in AttackNormal, so a hit event arriving after a state change does nothing.
		if(CharState != CharacterState.AttackNormal)
		{
			return;
		}
		// The doubling happens on the float before truncation. For example, 10.7 becomes 21.4 and
		// then 21, while the PB and skill handlers truncate first and give 20.
		float damage = m_attackNormal;
		if(m_powerTime > 0.0f)
		{
			damage = m_attackNormal * 2.0f;
		}

		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)damage ;
		message.kind = 0;

		for(int i=0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			if(IsPossibleAttack(enemyTf.gameObject))
			{
				EnemyBase enemyBase = enemyTf.gameObject.GetComponent<EnemyBase>();
				if(enemyBase)
				{
					// Bomb units are skipped by normal sword swings, though they can still be hit
					// in other states.
					if(enemyBase.isBombUnit())
					{
						continue;
					}
					else
					{
						enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
						AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
					}
				}
				else
				{
					enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
					AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
				}
			}
		}
	}

	private void OnAttackNormalEnd ()
	{
		if(CharState != CharacterState.AttackNormal)
		{
			return;
		}
		// Chains into another swing if any valid non-bomb target remains in reach. Otherwise it
		// returns to Normal.
		bool isAttack = false;

		// 적들 체크
		for(int i =0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			EnemyBase enemyBase = enemyTf.gameObject.GetComponent<EnemyBase>();
			// The same bomb-unit exclusion as OnAttackNormal, so a chain is not started for a
			// target that would be skipped.
			if(IsPossibleAttack(enemyTf.gameObject) && !(enemyBase && enemyBase.isBombUnit()))
			{
				isAttack = true;
				break;
			}
		}

		if(isAttack)
		{
			ChangeState(CharacterState.AttackNormal);
			m_myAnimator.SetTrigger("attack");
		}
		else
		{
			ChangeState (CharacterState.Normal);
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
		}
	}

	private void AttackPBSkillMove(Transform enemyTf)
	{
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		// PB damage is truncated to int before power-time doubling.
		message.damage = (int)m_attackPBSkill ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}
		// The run uses 180 so enemies on any side of the moving character are hit.
		if(IsPossibleAttack(enemyTf.gameObject, 180.0f))
		{
			enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
			AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
			GameManager.Instance.EtcPool.Spawn("fx_skill_high", enemyTf.position, Quaternion.identity);
		}
	}
	private void OnPBSkillStartAttack ()
	{
		if(CharState != CharacterState.PBSkill
		   && CharState != CharacterState.PBSkillMove)
		{
			return;
		}
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)m_attackPBSkill ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}
		for(int i=0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			if(IsPossibleAttack(enemyTf.gameObject))
			{
				enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
				AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
			}
		}

		Quaternion effectRotation = Quaternion.identity;
		// Rotating 90 degrees about X lays the start effect flat on the ground.
		effectRotation.eulerAngles = new Vector3(90.0f, 0.0f, 0.0f);
		GameManager.Instance.EtcPool.Spawn("fx_skill_start2", m_myTransform.position, effectRotation);
	}

	private void OnPBSkillStartAttackEnd ()
	{
		if(CharState != CharacterState.PBSkill
		   && CharState != CharacterState.PBSkillMove)
		{
			return;
		}
		m_swordREffect.Deactivate();
		m_swordLEffect.Deactivate();
		// The collider shrinks to the run radius before the circling begins, so contacts along the
		// path use the smaller reach.
		m_AttackCollider.radius = m_distanceOfPBSkillMoveAttack;
		m_myAnimator.SetBool("pbrun", true);
		ChangeState(CharacterState.PBSkillMove);
		// The state must already be PBSkillMove when the coroutine starts; the trigger callbacks
		// check for that state to deal run damage.
		StartCoroutine(PBSkillMove());
		m_PBtrail.SetActive(true);
	}
	private void OnPBSkillEndAttack ()
	{
		if(CharState != CharacterState.PBSkill
		   && CharState != CharacterState.PBSkillMove)
		{
			return;
		}
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)m_attackPBSkill ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}
		for(int i =0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			if(IsPossibleAttack(enemyTf.gameObject))
			{
				enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
				AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
			}
		}
	}
	private void OnPBSkillEndAttackEnd()
	{
		if(CharState != CharacterState.PBSkill
		   && CharState != CharacterState.PBSkillMove)
		{
			return;
		}
		m_swordREffect.Deactivate();
		m_swordLEffect.Deactivate();
		// Returning to Normal re-enables control and may chain into Fever. Any pending boss
		// warning and the tutorial step are shown afterwards.
		ChangeState (CharacterState.Normal);
		if (GameManager.Instance.BossWarnning)
		{
			GameManager.Instance.ShowBossWarnning();
		}
		TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_PB_SKILL);
	}

	private void OnPBSkillRunAttackEnd()
	{
		if(CharState != CharacterState.PBSkill
		   && CharState != CharacterState.PBSkillMove)
		{
			return;
		}
		m_swordREffect.Deactivate();
		m_swordLEffect.Deactivate();
		// Clearing the bool lets the next trigger contact during the run start the attack
		// animation again.
		m_myAnimator.SetBool("pbskillattack", false);
	}

	private void AttackFever(Transform enemyTf)
	{
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)m_attackFever ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}
		if(IsPossibleAttack(enemyTf.gameObject))
		{
			enemyTf.SendMessage("kickAssmax",message, SendMessageOptions.DontRequireReceiver);
			AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
		}
	}

	/// <summary>
	/// An argument of 0 restarts the random slash coroutine; any other value only clears the flag,
	/// which ends the running loop on its next frame.
	/// </summary>
	private void OnActiveSkillSwordRandomEffects(int start)
	{
		StopCoroutine ("AactiveSkillSowrdEffects");
		if(start == 0)
		{
			m_randomSwordEffects = true;
			StartCoroutine ("AactiveSkillSowrdEffects");
		}
		else
		{
			m_randomSwordEffects = false;
		}
	}
	private void OnActiveSkillFlyStart()
	{
		// Faces toward m_activeSkillPos on the ground plane and then tweens there over 0.7
		// seconds, firing the act trigger when the tween ends.
		Vector3 dir = m_activeSkillPos - m_myTransform.position;
		dir.y = 0.0f;
		m_myTransform.rotation = Quaternion.LookRotation (dir);
		AudioManager.EffectAudioPlay ("effect_tarantula_skill_start", 0.0f);

		Vector3 gotoVal = m_myTransform.position;
		Vector3 beforePos = m_myTransform.position;
		ValueTween.Vector3 (gotoVal, m_activeSkillPos, 0.7f, 0.0f, false, (Vector3 val) => {
			m_myTransform.position = val;
			// Outside boss fights the character is held at z = 1.0 and any forward travel beyond
			// it scrolls the map instead. For example, with before z 0.8 and new z 1.2, the map
			// moves 0.2 and the character stays at 1.0.
			if(GameManager.Instance.Boss == false)
			{
				if(m_myTransform.position.z > 1.0f)
				{
					float moveMapDistance = 0.0f;
					if(beforePos.z > 1.0f)
					{
						moveMapDistance = val.z - beforePos.z;
						MapManager.Instance.MoveMapWithMonsters(moveMapDistance);
					}
					else
					{
						moveMapDistance = val.z - 1.0f;
						MapManager.Instance.MoveMapWithMonsters(moveMapDistance);
					}
					Vector3 pos = val;
					pos.z = 1.0f;
					m_myTransform.position = pos;
				}
			}
			// beforePos keeps the unclamped tween value, so the next step's scroll is the tween
			// delta. For example, going from 1.2 to 1.5 scrolls 0.3.
			m_goalPosForMoving = m_myTransform.position;
			beforePos = val;
		},() => {
			AudioManager.EffectAudioPlay ("effect_tarantula_skill_end", 0.0f);
			m_myAnimator.SetTrigger("active_skill_act");
		});
	}

	private void OnActiveSkillImpact()
	{
		// Widens the collider to the skill reach before testing targets, and hits in all
		// directions.
		GameManager.Instance.EtcPool.Spawn ("fx_double_groundburst2", getActiveSkillGoalPos(), Quaternion.identity);
		m_AttackCollider.radius = m_distanceOfActiveSkill;
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)m_attackActiveSkill ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}

		int hitnum = 0;
		for(int i =0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			if(IsPossibleAttack(enemyTf.gameObject, 180.0f))
			{
				enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
				AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
				hitnum = hitnum + 1;
			}
		}
		CameraFollow.DoShake();
		// Four or more enemies hit in one impact spawns the Critical effect.
		if(hitnum >= 4)
		{
			Vector3 effectPos = m_myTransform.position;
			effectPos.y = 0.4f;
			GameManager.Instance.EtcPool.Spawn("Critical", effectPos, Quaternion.identity);
		}
	}

	private void OnActiveSkillEnd()
	{
		m_goalPosForMoving = m_myTransform.position;
		m_moveDirection = Vector3.zero;
		// Resets movement goal, direction and facing before returning to Normal, so the character
		// does not resume a move from before the skill.
		m_myTransform.rotation = Quaternion.identity;
		ChangeState (CharacterState.Normal);
		if (GameManager.Instance.BossWarnning)
		{
			GameManager.Instance.ShowBossWarnning();
		}
		if(TutorialManager.Instance.IsTutorial)
		{
			TutorialManager.Instance.NextTutorialWithEvent(TutorialManager.EVENT_ACTIVE_SKILL);
		}
	}

	private void OnActiveSkillSevenAttack(int num)
	{
		m_AttackCollider.radius = m_distanceOfActiveSkill;
		KickAssMessage message = new KickAssMessage();
		message.position = m_myTransform.position;
		message.damage = (int)m_attackActiveSkill ;
		message.kind = 0;
		if(m_powerTime > 0.0f)
		{
			message.damage = message.damage * 2;
		}

		int hitnum = 0;
		for(int i =0; i < GameManager.Instance.EnemyPool.Count; i++)
		{
			Transform enemyTf = GameManager.Instance.EnemyPool[i];
			if(IsPossibleAttack(enemyTf.gameObject, 180.0f))
			{
				// A num of 0 plays only the visual and sound per target. Damage is sent only when
				// num is above 0.
				if(num > 0)
				{
					// The current boss receives ImpactPosition instead of kickAssmax; other
					// enemies take the normal hit message.
					if(GameManager.Instance.Boss && GameManager.m_Boss.gameObject == enemyTf.gameObject)
					{
						enemyTf.SendMessage("ImpactPosition", message, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						enemyTf.SendMessage("kickAssmax", message, SendMessageOptions.DontRequireReceiver);
					}
				}
				// The wound effect is placed halfway between the character and the enemy, just
				// above the ground.
				Vector3 effectPos = (enemyTf.position - m_myTransform.position) / 2.0f + m_myTransform.position;
				effectPos.y = 0.1f;
				GameManager.Instance.EtcPool.Spawn("heart brek_wound", effectPos, Quaternion.identity);
				AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
				hitnum = hitnum + 1;
			}
		}
		if(num > 0)
		{
			CameraFollow.DoShake();
			Vector3 effectPos = m_myTransform.position;
			effectPos.y = 0.1f;
			// Derives the slash effect's rotation from the facing, tilted 90 degrees in X and
			// turned -90 degrees in Y.
			Vector3 angle = Quaternion.LookRotation(m_myTransform.forward).eulerAngles;
			angle.x = angle.x + 90.0f;
			angle.y = angle.y - 90.0f;
			GameManager.Instance.EtcPool.Spawn("heart brek_slash_end_1", effectPos, Quaternion.Euler(angle));

			if(hitnum >= 4)
			{
				Vector3 criticalPos = m_myTransform.position;
				criticalPos.y = 0.4f;
				GameManager.Instance.EtcPool.Spawn("Critical", criticalPos, Quaternion.identity);
			}
		}
	}
	
	//////////////////////////////////////////////////////////
	// Collision method
	//////////////////////////////////////////////////////////
	void OnTriggerEnter(Collider collider)
	{
		// Contact in Normal starts a swing, unless the target fails the cone test or is a bomb
		// unit.
		if (CharState == CharacterState.Normal)
		{
			if (collider.CompareTag("Enemy") && IsPossibleAttack (collider.gameObject))
			{
				EnemyBase enemyBase = collider.gameObject.GetComponent<EnemyBase>();
				if(enemyBase)
				{
					if(enemyBase.isBombUnit())
					{
						return;
					}
					else
					{
						AttackNormal ();
					}
				}
				else
				{
					AttackNormal ();
				}
			}
		}
		else if(CharState == CharacterState.Fever)
		{
			if (collider.CompareTag("Enemy") && IsPossibleAttack (collider.gameObject))
			{
				AttackFever (collider.gameObject.transform);
			}
		}
		else if(CharState == CharacterState.PBSkillMove)
		{
			if (collider.CompareTag("Enemy") && IsPossibleAttack (collider.gameObject, 180.0f))
			{
				// The pbskillattack bool is set only on its first contact; OnPBSkillRunAttackEnd
				// clears it again.
				if(m_myAnimator.GetBool("pbskillattack") == false)
				{
					m_myAnimator.SetBool("pbskillattack", true);
				}
				AttackPBSkillMove(collider.gameObject.transform);
			}
		}
	}
    void OnTriggerStay(Collider collider)
    {
		if (CharState == CharacterState.Normal)
		{
			if (collider.CompareTag("Enemy") && IsPossibleAttack (collider.gameObject))
			{
				EnemyBase enemyBase = collider.gameObject.GetComponent<EnemyBase>();
				if(enemyBase)
				{
					if(enemyBase.isBombUnit())
					{
						return;
					}
					else
					{
						AttackNormal ();
					}
				}
				else
				{
					AttackNormal ();
				}
			}
		}
		else if(CharState == CharacterState.Fever)
		{
			{
				// AttackFever performs its own IsPossibleAttack check, so contacts that do not
				// qualify deal no damage here.
				AttackFever (collider.gameObject.transform);
			}
		}
		else if(CharState == CharacterState.PBSkillMove)
		{
			if (collider.CompareTag("Enemy") && IsPossibleAttack (collider.gameObject, 180.0f))
			{
				if(m_myAnimator.GetBool("pbskillattack") == false)
				{
					m_myAnimator.SetBool("pbskillattack", true);
				}
				AttackPBSkillMove(collider.gameObject.transform);
			}
		}

    }

	private IEnumerator PBSkillMove()
	{
		// Theta runs from 270 to 630, one full turn. At 270 the offset is (0, -WayZ) from a center
		// WayZ ahead, so the path begins exactly at the start position.
		m_PBSkillTheta = 270.0f;
		float fBaseAngle = m_myTransform.rotation.eulerAngles.y;
		Vector3 pbSkillStartPos = m_myTransform.position;
		Vector3 pbSkillCenterPos = pbSkillStartPos;
		pbSkillCenterPos = pbSkillStartPos + (m_myTransform.forward * m_PBSKillWayZ);

		while (true)
		{
			Vector3 myPos = m_myTransform.position;
			// At 240 degrees per second the loop ends after about 1.5 seconds, whatever the frame
			// rate.
			m_PBSkillTheta += (m_PBSKillThetaSpeed * Time.deltaTime);
			// On completion the character snaps back to the start position and identity rotation,
			// so the move always ends where it began.
			if (m_PBSkillTheta >= 630.0f)
			{
				m_PBSkillTheta = 270.0f;
				m_myTransform.position = pbSkillStartPos;
				m_myTransform.rotation = Quaternion.identity;
				break;
			}

			float fMovePositionX = 0.0f;
			if(GameManager.Instance.Boss)
			{
				fMovePositionX = m_PBSkillWayBossX * Mathf.Cos(m_PBSkillTheta * Mathf.Deg2Rad);
			}
			else
			{
				fMovePositionX = m_PBSkillWayX * Mathf.Cos(m_PBSkillTheta * Mathf.Deg2Rad);
			}
			float fMovePositionZ = m_PBSKillWayZ * Mathf.Sin(m_PBSkillTheta * Mathf.Deg2Rad);
			// Rotates the local ellipse offset by the start yaw into world space, so the loop is
			// laid out around the original facing.
			float fAngel = 360.0f - fBaseAngle; // 반대 방향으로 돌게 된다
			float fRotX = fMovePositionX * Mathf.Cos(fAngel * Mathf.Deg2Rad) - fMovePositionZ * Mathf.Sin(fAngel * Mathf.Deg2Rad);
			float fRotZ = fMovePositionX * Mathf.Sin(fAngel * Mathf.Deg2Rad) + fMovePositionZ * Mathf.Cos(fAngel * Mathf.Deg2Rad);
			
			myPos.x = fRotX + pbSkillCenterPos.x;
			myPos.z = fRotZ + pbSkillCenterPos.z;
			if(GameManager.Instance.Boss)
			{
				// In boss fights the position is clamped to a 4.9 radius around the world origin;
				// otherwise only X is held within the map's bounds.
				if(myPos.magnitude > 4.9f)
				{
					myPos = myPos.normalized * 4.9f;
				}
			}
			else
			{
				if(myPos.x < MapManager.Instance.GetNormalMinX())
				{
					myPos.x = MapManager.Instance.GetNormalMinX();
				}
				if(myPos.x > MapManager.Instance.GetNormalMaxX())
				{
					myPos.x = MapManager.Instance.GetNormalMaxX();
				}
			}
			// The facing follows the frame's movement direction, so the character faces along the
			// path.
			Vector3 direction = myPos - m_myTransform.position;
			m_myTransform.position = myPos;
			{
				m_myTransform.rotation = Quaternion.LookRotation(direction);
			}
			yield return null;
		}
		// Because the state is PBSkillMove, this ChangeState skips the PB intro block. The
		// collider then returns to the start-attack radius for the closing hit.
		ChangeState(CharacterState.PBSkill);
		m_AttackCollider.radius = m_distanceOfPBSkillStartAttack;
		m_myAnimator.SetBool("pbrun", false);
		m_myAnimator.SetBool("pbskillattack", false);
		m_PBtrail.SetActive(false);
	}

	private void EquipSwords()
	{
		// Leaves only the two swords visible. EquipGun and EquipDoubleGuns instead show the single
		// gun or the pair of guns.
		m_GunObject.SetActive(false);
		m_GunLObject.SetActive(false);
		m_GunRObject.SetActive(false);

		m_swordLObject.SetActive(true);
		m_swordRObject.SetActive(true);
	}

	private void EquipGun()
	{
		m_swordLObject.SetActive(false);
		m_swordRObject.SetActive(false);
		m_swordLEffect.Deactivate();
		m_swordREffect.Deactivate();
		m_GunLObject.SetActive(false);
		m_GunRObject.SetActive(false);

		m_GunObject.SetActive(true);
	}

	private void EquipDoubleGuns()
	{
		m_swordLObject.SetActive(false);
		m_swordRObject.SetActive(false);
		m_swordLEffect.Deactivate();
		m_swordREffect.Deactivate();
		m_GunObject.SetActive(false);
		m_GunLObject.SetActive(true);
		m_GunRObject.SetActive(true);
	}

	private IEnumerator AactiveSkillSowrdEffects ()
	{
		float fTimesword = 0.0f;
		float fTimeHit = 0.0f;
		// The effect runs for at most 1 second and stops earlier if the flag is cleared.
		float fTimeTotal = 1.0f;
		while(fTimeTotal > 0.0f && m_randomSwordEffects)
		{
			fTimesword += Time.deltaTime;
			fTimeTotal -= Time.deltaTime;
			fTimeHit += Time.deltaTime;
			// Spawns a slash every 0.05 seconds at a random spot just ahead of the character, with
			// a random tilt of plus or minus 40 degrees.
			if(fTimesword >= 0.05f)
			{
				fTimesword = 0.0f;
				Vector3 pos = m_myTransform.position;
				pos += m_myTransform.forward * 0.1f;
				float randX = UnityEngine.Random.Range(-0.1f, 0.1f);
				pos += m_myTransform.right * randX;
				float randY = UnityEngine.Random.Range(0.0f, 0.2f);
				pos.y = randY;
				float randAngle = UnityEngine.Random.Range(-40.0f, 40.0f);
				Vector3 angleVec = Quaternion.LookRotation(m_myTransform.forward).eulerAngles;
				angleVec.x = angleVec.x + 90.0f + randAngle;
				angleVec.y = angleVec.y - 90.0f;
				GameManager.Instance.EtcPool.Spawn("heart brek_slash_star 1", pos, Quaternion.Euler(angleVec));
			}
			// Every 0.1 seconds, plays wound effects and sound on every target in reach. These are
			// visual only; this loop sends no damage.
			if(fTimeHit >= 0.1f)
			{
				fTimeHit = 0.0f;
				for(int i = 0; i < GameManager.Instance.EnemyPool.Count; i++)
				{
					Transform enemyTf = GameManager.Instance.EnemyPool[i];
					if(IsPossibleAttack(enemyTf.gameObject, 180.0f))
					{
						Vector3 pos = (enemyTf.position - m_myTransform.position) / 2.0f + m_myTransform.position;
						pos.y = 0.1f;
						GameManager.Instance.EtcPool.Spawn("heart brek_wound", pos, Quaternion.identity);
						AudioManager.EffectAudioPlay("effect_hit_sword_01", 0.0f);
					}
				}
			}
			yield return null;
		}
	}

	private IEnumerator AactiveSkillGunShot()
	{
		// Fires one opening bullet with a ground ring and camera shake, waits 0.1 seconds, then
		// fires a bullet each 0.1 seconds until m_activeSkillMaxTime passes.
		m_activeSkillTime = 0.0f;
		float fTimeShot = 0.0f;
		Vector3 efPos = m_myTransform.position;
		efPos.y = 0.01f;
		GameManager.Instance.EtcPool.Spawn("Ground_ring", efPos, Quaternion.identity);
		Transform tf = GameManager.Instance.CharacterBulletPool.Spawn("ta_bullet_grandfinal_first", m_MuzzlePoint.position, Quaternion.LookRotation(m_myTransform.forward));
		Bullet bullet = tf.gameObject.GetComponent<Bullet>();
		int iDamage = (int)m_activeSkillGunAttack;
		if(m_powerTime > 0.0f)
		{
			iDamage = iDamage * 2;
		}
		bullet.SetInit(iDamage, true);
		AudioManager.EffectAudioPlay("effect_skill3_first", 0.0f);
		CameraFollow.DoShake ();
		// The skill timer starts counting only after this wait, so the total run is about 0.1
		// seconds longer than m_activeSkillMaxTime.
		yield return new WaitForSeconds(0.1f);
		while(true)
		{
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			m_activeSkillTime += Time.deltaTime;
			if(m_activeSkillTime >= m_activeSkillMaxTime)
			{
				break;
			}
			fTimeShot += Time.deltaTime;
			// At most one bullet per frame, so a 5 second window gives about 50 shots, fewer at
			// low frame rates.
			if(fTimeShot >= 0.1f)
			{
				fTimeShot = 0.0f;
				Transform shotTf = GameManager.Instance.CharacterBulletPool.Spawn("ta_bullet_grandfinal", m_MuzzlePoint.position, Quaternion.LookRotation(m_myTransform.forward));
				Bullet shotBullet = shotTf.gameObject.GetComponent<Bullet>();
				int shotDamage = (int)m_activeSkillGunAttack;
				if(m_powerTime > 0.0f)
				{
					shotDamage = shotDamage * 2;
				}
				shotBullet.SetInit(shotDamage, false);
				AudioManager.EffectAudioPlay ("gunshot_p90_01", 0.0f);
			}
			yield return null;
		}
		// Ends the skill by itself: end trigger, swords back, and the return to Normal.
		m_myAnimator.SetTrigger("active_skill_end");
		EquipSwords ();
		ChangeState(CharacterState.Normal);
	}

	private IEnumerator AactiveSkillDoubleGunShot()
	{
		float fTimeShot = 0.0f;
		// Fires a pair of bullets every 0.1 seconds, one from each muzzle, for as long as the flag
		// stays set.
		while(m_doubleGunsFire)
		{
			m_swordREffect.Deactivate();
			m_swordLEffect.Deactivate();
			fTimeShot += Time.deltaTime;
			if(fTimeShot >= 0.1f)
			{
				fTimeShot = 0.0f;
				// The muzzle's forward is flattened to horizontal, so the bullets travel level
				// with the ground.
				Vector3 direction = m_MuzzleLPoint.forward;
				direction.y = 0.0f;
				Transform tf = GameManager.Instance.CharacterBulletPool.Spawn("ta_bullet_grandfinal_boom", m_MuzzleLPoint.position, Quaternion.LookRotation(direction));
				BulletBoom bullet = tf.gameObject.GetComponent<BulletBoom>();
				int iDamage = (int)m_activeSkillGunAttack;
				if(m_powerTime > 0.0f)
				{
					iDamage = iDamage * 2;
				}
				bullet.SetInit(iDamage, 0.5f, 2.0f);

				direction = m_MuzzleRPoint.forward;
				direction.y = 0.0f;
				tf = GameManager.Instance.CharacterBulletPool.Spawn("ta_bullet_grandfinal_boom", m_MuzzleRPoint.position, Quaternion.LookRotation(direction));
				bullet = tf.gameObject.GetComponent<BulletBoom>();
				iDamage = (int)m_activeSkillGunAttack;
				if(m_powerTime > 0.0f)
				{
					iDamage = iDamage * 2;
				}
				bullet.SetInit(iDamage, 0.5f, 2.0f);

				AudioManager.EffectAudioPlay ("gunshot_p90_01", 0.0f);
			}
			yield return null;
		}
	}

	//////////////////////////////////////////////////////////
	// Fever method
	//////////////////////////////////////////////////////////
	protected void StartFever()
	{
		base.StartFever();
		// Uses the narrower fever radius and enables the collider, because fever damage comes from
		// trigger contact.
		m_AttackCollider.radius = m_distanceOfFeverAttack;
		m_AttackCollider.enabled = true;
		CameraFollow.SetMotioinBlur(true);
		m_myAnimator.SetBool("fever", true);

		// fever particle
		for(int i = 0; i< m_feverEffects.GetLength(0); i++)
		{
			// GetLength(0) is the array length, so every assigned fever particle system plays.
			m_feverEffects[i].Play();
		}
		AudioManager.EffectAudioPlay ("effect_crazy_first", 0.0f);
	}

	protected void StopFever()
	{
		base.StopFever();
		// Restores the normal reach and turns motion blur off, undoing StartFever.
		m_AttackCollider.radius = m_distanceOfNormalAttack;
		m_AttackCollider.enabled = true;
		CameraFollow.SetMotioinBlur(false);
		m_myAnimator.SetBool("fever", false);

		// fever particle
		for(int i = 0; i< m_feverEffects.GetLength(0); i++)
		{
			m_feverEffects[i].Stop();
		}
	}
}
