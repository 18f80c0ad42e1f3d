using UnityEngine;
using PathologicalGames;

// The player's character (Tarantula is one): HP and attack from OrgCharData with its level and adds, touch-drag movement
// in the lane, the gauges (fever, the PB skill's SP, the active skill's cool time), the pickups' timed buffs, and damage.
public abstract class Character : MonoBehaviour
{
	protected const float PBMAXSP = 100f;
	const float SP_PER_SEC = 5f;
	const float FEVER_MAX = 100f;
	const float FEVER_DRAIN_PER_SEC = 12.5f;
	const float CRAZY_PER_LEVEL = 0.1f;			// the Crazy attribute fills the fever gauge faster
	const float ITEM_TIME = 10f;				// a pickup's buff, longer by a second a level of its attribute
	const float MOVE_SPEED = 3f;
	const float DRAG_SCALE = 3f;				// lane units a drag over the screen's height moves
	const float MIN_Z = -0.3f;
	const float MAX_Z = 1f;
	const float BOSS_RADIUS = 4.9f;

	[SerializeField]
	ParticleSystem m_coinEffect = null;

	protected Transform m_myTransform;
	protected Animator m_myAnimator;
	protected CharacterState m_characterState = CharacterState.Normal;
	protected int m_hp;
	protected int m_maxHp;
	protected float m_attackNormal;
	protected float m_attackFever;
	protected float m_attackPBSkill;
	protected float m_attackActiveSkill;
	protected float m_powerTime;
	protected bool m_moveAble = true;
	protected bool m_unbeatable;
	protected bool m_cameraWork;
	protected Vector3 m_goalPosForMoving;
	protected Vector3 m_moveDirection;
	protected Vector3 m_activeSkillPos;
	protected Vector3 m_PBCmaraPos;
	protected Vector3 m_PBCmaraAngle;
	protected int m_activeSkillIndex;
	protected int m_activeSkillLevel;
	protected float m_activeSkillCoolTime;
	protected float m_activeSkillCoolTimeMax;
	protected float m_activeSkillCoolTimeRecoverPerSec;
	protected float m_distanceOfActiveSkill;
	protected float m_distanceOfEnalbeActiveSkill;
	protected float m_cooltimePBSkill;

	CharacterData m_data;
	float m_feverGage;
	float m_shieldTime;
	float m_luckyTime;
	float m_doubleTime;
	bool m_control;
	bool m_dragging;
	Vector2 m_touchStart;
	Vector3 m_posAtTouch;

	public CharacterState CharState { get { return m_characterState; } }
	public int HP { get { return m_hp; } }
	public int MaxHP { get { return m_maxHp; } }
	public float FeverGage { get { return m_feverGage; } }
	public float FeverGageRate { get { return m_feverGage / FEVER_MAX; } }
	public float SPRate { get { return m_cooltimePBSkill / PBMAXSP; } }
	// items drop more often (EnemyBase.DropItem), coins count double (GameManager.AddGold)
	public bool Lucky { get { return m_luckyTime > 0f; } }
	public bool DoubleCoin { get { return m_doubleTime > 0f; } }
	public virtual Vector3 PBCameraPos { get { return m_PBCmaraPos; } }
	public virtual Vector3 PBCameraAngle { get { return m_PBCmaraAngle; } }

	protected void Awake()
	{
		m_myTransform = transform;
		m_myAnimator = GetComponent<Animator>();
		m_data = GameData.GetCharacterData(GameData.characterNumber);
		SetStats();
		m_hp = m_maxHp;
		m_goalPosForMoving = m_myTransform.position;
	}

	// HP and attack by the level: OrgCharData's base and adds a level, and the character's own adds.
	void SetStats()
	{
		OrgCharData.Row row = GameData.Instance.getOrgCharData(GameData.characterNumber);
		m_maxHp = row.hp_base + (m_data.level - 1) * row.hp_add + m_data.hp_add;
		m_attackNormal = row.att_base + (m_data.level - 1) * row.att_add + m_data.att_add;
		m_attackFever = m_attackNormal * 2f;
		m_attackPBSkill = m_attackNormal * (20 + m_data.pb) / 10f;
	}

	protected void Start()
	{
		ChangeState(CharacterState.Normal);
	}

	protected void OnDestroy()
	{
		if (GameManager.m_Character == this)
		{
			GameManager.m_Character = null;
		}
	}

	void Update()
	{
		if (GameManager.Instance.gameStage != GameState.Game && GameManager.Instance.gameStage != GameState.Auto)
		{
			return;
		}
		float dt = Time.deltaTime;
		m_powerTime = Mathf.Max(0f, m_powerTime - dt);
		m_shieldTime = Mathf.Max(0f, m_shieldTime - dt);
		m_luckyTime = Mathf.Max(0f, m_luckyTime - dt);
		m_doubleTime = Mathf.Max(0f, m_doubleTime - dt);
		if (m_characterState == CharacterState.Fever)
		{
			m_feverGage = Mathf.Max(0f, m_feverGage - FEVER_DRAIN_PER_SEC * dt);
			GUIManager.SetCrazyBar(FeverGageRate);
			if (m_feverGage <= 0f)
			{
				ChangeState(CharacterState.Normal);
			}
		}
		if (m_characterState != CharacterState.PBSkill && m_characterState != CharacterState.PBSkillMove)
		{
			m_cooltimePBSkill = Mathf.Min(PBMAXSP, m_cooltimePBSkill + SP_PER_SEC * dt);
			GUIManager.SetSPBar();
			GUIManager.SetPBBar(SPRate);
		}
		if (m_activeSkillCoolTimeMax > 0f && m_characterState != CharacterState.ActiveSkill)
		{
			m_activeSkillCoolTime = Mathf.Min(m_activeSkillCoolTimeMax, m_activeSkillCoolTime + m_activeSkillCoolTimeRecoverPerSec * dt);
			GUIManager.SetActiveBar(m_activeSkillCoolTime / m_activeSkillCoolTimeMax);
		}
		Move(dt);
	}

	// A drag moves the goal from where the character stood when the finger came down, as far as the finger went.
	void Move(float dt)
	{
		if (m_control && Input.touchCount > 0)
		{
			Touch touch = Input.GetTouch(0);
			if (!m_dragging || touch.phase == TouchPhase.Began)
			{
				m_touchStart = touch.position;
				m_posAtTouch = m_myTransform.position;
			}
			Vector2 drag = (touch.position - m_touchStart) * (DRAG_SCALE / Screen.height);
			m_goalPosForMoving = InLane(m_posAtTouch + new Vector3(drag.x, 0f, drag.y));
			m_dragging = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
		}
		if (!m_moveAble)
		{
			return;
		}
		Vector3 pos = m_myTransform.position;
		m_myTransform.position = Vector3.MoveTowards(pos, m_goalPosForMoving, MOVE_SPEED * dt);
		m_moveDirection = m_myTransform.position - pos;
	}

	Vector3 InLane(Vector3 pos)
	{
		pos.y = 0f;
		if (GameManager.Instance.Boss)
		{
			return pos.magnitude > BOSS_RADIUS ? pos.normalized * BOSS_RADIUS : pos;
		}
		pos.x = Mathf.Clamp(pos.x, MapManager.Instance.GetNormalMinX(), MapManager.Instance.GetNormalMaxX());
		pos.z = Mathf.Clamp(pos.z, MIN_Z, GetMoveMaxZ());
		return pos;
	}

	// Control by the finger; without keepDrag a drag going on must start anew.
	protected void SetControl(bool control, bool keepDrag)
	{
		m_control = control;
		m_dragging &= keepDrag;
	}

	public float GetMoveMaxZ()
	{
		return MAX_Z;
	}

	protected Vector3 getActiveSkillGoalPos()
	{
		return m_activeSkillPos;
	}

	protected abstract void ChangeState(CharacterState charState);

	bool SkillReady
	{
		get { return m_characterState == CharacterState.Normal || m_characterState == CharacterState.AttackNormal; }
	}

	// The HUD's PB skill button: with the SP gauge full, also over an active skill the player keeps control in (the gun).
	public void UsePBSkill()
	{
		if (!(SkillReady || m_characterState == CharacterState.ActiveSkill && m_control) || m_cooltimePBSkill < PBMAXSP)
		{
			return;
		}
		m_cooltimePBSkill = 0f;
		GUIManager.SetSPBar();
		GUIManager.SetPBBar(0f);
		ChangeState(CharacterState.PBSkill);
	}

	// The HUD's active-skill button: the equipped skill, its cool time over; it goes for the nearest enemy in reach, else straight ahead.
	public void UseActiveSkill()
	{
		if (!SkillReady || m_activeSkillCoolTimeMax <= 0f || m_activeSkillCoolTime < m_activeSkillCoolTimeMax)
		{
			return;
		}
		m_activeSkillCoolTime = 0f;
		GUIManager.SetActiveBar(0f);
		Vector3 pos = m_myTransform.position;
		float reach = m_distanceOfEnalbeActiveSkill;
		m_activeSkillPos = pos + Vector3.forward * reach;
		SpawnPool enemies = GameManager.Instance.EnemyPool;
		for (int i = 0; i < enemies.Count; i++)
		{
			EnemyBase enemy = enemies[i].GetComponent<EnemyBase>();
			if (enemy != null && enemy.IsEnableInteraction() && Vector3.Distance(enemy.MyTransForm.position, pos) <= reach)
			{
				reach = Vector3.Distance(enemy.MyTransForm.position, pos);
				m_activeSkillPos = enemy.MyTransForm.position;
			}
		}
		m_activeSkillPos.y = 0f;
		ChangeState(CharacterState.ActiveSkill);
	}

	void SetDamage(float damage)
	{
		if (m_unbeatable || m_characterState == CharacterState.Death || m_shieldTime > 0f)
		{
			return;
		}
		m_hp = Mathf.Max(0, m_hp - (int)damage);
		GUIManager.SetHPBar();
		if (m_hp == 0)
		{
			ChangeState(CharacterState.Death);
		}
	}

	// A boss's hit (IronSteel sends where it stands) pushes the character a unit away from there, within its lane, as the
	// character's hits push the boss.
	void ImpactPosition(Vector3 position)
	{
		if (m_unbeatable || m_characterState == CharacterState.Death)
		{
			return;
		}
		Vector3 away = m_myTransform.position - position;
		away.y = 0f;
		m_myTransform.position = m_goalPosForMoving = InLane(m_myTransform.position + away.normalized);
	}

	public void AddHpWithItem(int hp)
	{
		m_hp = Mathf.Min(m_maxHp, m_hp + hp);
		GUIManager.SetHPBar();
	}

	public void AddPower()
	{
		m_powerTime = ITEM_TIME + m_data.poewer;
	}

	public void AddShield()
	{
		m_shieldTime = ITEM_TIME + m_data.shield;
	}

	public void AddLucky()
	{
		m_luckyTime = ITEM_TIME + m_data.lucky;
	}

	public void AddDouble()
	{
		m_doubleTime = ITEM_TIME + m_data.dou;
	}

	public void AddFeverGage(int value)
	{
		if (m_characterState == CharacterState.Fever || m_characterState == CharacterState.Death)
		{
			return;
		}
		m_feverGage = Mathf.Min(FEVER_MAX, m_feverGage + value * (1f + m_data.crazy * CRAZY_PER_LEVEL));
		GUIManager.SetCrazyBar(FeverGageRate);
		if (m_feverGage >= FEVER_MAX && m_characterState == CharacterState.Normal)
		{
			ChangeState(CharacterState.Fever);
		}
	}

	public void SetFeverGageFull()
	{
		AddFeverGage((int)FEVER_MAX);
	}

	public void SetKeepSkillMax()
	{
		m_activeSkillCoolTime = m_activeSkillCoolTimeMax;
	}

	public void PlayCoinEffect()
	{
		m_coinEffect.Play();
	}

	protected void StartFever()
	{
		m_feverGage = FEVER_MAX;
	}

	protected void StopFever()
	{
		m_feverGage = 0f;
		GUIManager.SetCrazyBar(0f);
	}

	// A revival from the continue prompt (Death to Normal refills the HP).
	public void Revive()
	{
		ChangeState(CharacterState.Normal);
	}

	// A kill's exp, times the EXP event's multiplier while it lasts; RankData's exp of the next level levels up, through the
	// character's own LevelUp (sent as a message, it reaches the subclass's, which comes back here first).
	public void AddExp(int exp)
	{
		if (GameData.m_EventExpLeftTime > Time.time)
		{
			exp = (int)(exp * GameData.m_EventExpMultipleValue);
		}
		m_data = GameData.GetCharacterData(GameData.characterNumber);
		m_data.exp += exp;
		GameData.SetCharacterData(GameData.characterNumber, m_data);
		while (NextRank().isLoaded && m_data.exp >= NextRank().exp)
		{
			SendMessage("LevelUp", m_data.exp);
		}
		GUIManager.SetExpBar();
	}

	RankData.Row NextRank()
	{
		return GameData.rankData.Find(row => row.level == m_data.level + 1);
	}

	// beforeExp: the exp gathered, of which the new level takes its RankData exp. HP and attack grow, the server gives skill points.
	protected void LevelUp(int beforeExp)
	{
		int hp = m_maxHp;
		float attack = m_attackNormal;
		m_data.exp = beforeExp - NextRank().exp;
		m_data.level++;
		GameData.SetCharacterData(GameData.characterNumber, m_data);
		SetStats();
		m_hp += m_maxHp - hp;
		GUIManager.SetHPBar();
		GUIManager.ShowLevelUp(m_maxHp - hp, (int)(m_attackNormal - attack));
		GameWebManager.Instance.RequestCharacterLevelUp(GameData.characterNumber, m_data.level, m_data.exp);
		GameData.Instance.AddMissionComplete(MissionType.Level, 1);
	}
}
