using UnityEngine;

// The base of the field enemies: their stats by level, the appearance (hidden until the map brings them to their appear
// z, then out to the first way point), the player, the kill's score and drop, and leaving the field.
public abstract class EnemyBase : MonoBehaviour
{
	[SerializeField] protected float m_hpBase = 100.0f;
	[SerializeField] protected float m_hpAdd = 10.0f;
	[SerializeField] protected float m_attBase = 10.0f;
	[SerializeField] protected float m_attAdd = 1.0f;
	[SerializeField] protected float m_attackDelayTime = 1.0f;
	[SerializeField] protected float m_attackRange = 0.4f;
	[SerializeField] protected float m_viewRange = 1.5f;
	[SerializeField] protected float m_normalMoveSpeed = 0.65f;
	[SerializeField] protected float m_etcMoveSpeed = 1.05f;
	[SerializeField] protected float m_appearMoveSpeed = 1.1f;
	[SerializeField] protected int m_score = 100;
	[SerializeField] protected GameObject m_rendererObject;
	// what a kill drops from the ItemPool: the items' prefab names and their chances in percent
	[SerializeField] protected string[] m_dropItemNames;
	[SerializeField] protected float[] m_dropItemRates;

	protected Transform m_MyTransForm;
	protected Rigidbody m_rb;
	protected Animator m_animator;
	protected CapsuleCollider m_CapsuleCollider;
	protected GameObject player;
	protected Transform m_playerTransForm;

	protected EnemyState m_state;
	protected int m_level = 1;
	protected int m_Hp;
	protected int m_MaxHp;
	protected float m_attackDamage;

	protected Vector3 m_appearBasePos;
	protected float m_appearZ;
	protected int m_appearKind;
	protected bool m_appearChar;
	protected WayPointPath m_wayPointPath = new WayPointPath();
	protected int m_wayCurrentPointIndex;

	protected bool m_bDisappear;
	protected bool m_nothingtodo;
	protected bool m_bMidBoss;

	const float OUT_OF_FIELD_Z = -1.0f;

	public Transform MyTransForm
	{
		get { return m_MyTransForm; }
	}

	protected void Awake()
	{
		m_MyTransForm = transform;
		m_rb = GetComponent<Rigidbody>();
		m_animator = GetComponent<Animator>();
		m_CapsuleCollider = GetComponent<CapsuleCollider>();
		// Level 1 stats until initAppearValue sets the spawn's level.
		SetLevel(m_level);
	}

	void SetLevel(int level)
	{
		m_level = level;
		// With the defaults at level 3, HP is 100 + 2 * 10 = 120 and attack is 10 + 2 * 1 = 12.
		m_MaxHp = (int)(m_hpBase + (m_level - 1) * m_hpAdd);
		m_attackDamage = m_attBase + (m_level - 1) * m_attAdd;
		m_Hp = m_MaxHp;
	}

	/// <summary>
	/// Places the enemy hidden at pos: the map brings it on until its z reaches appearZ (from the player's z when
	/// appearChar), then it appears (from smoke when appearKind > 0) and walks the path pathId from basePos.
	/// </summary>
	public virtual void initAppearValue(Vector3 pos, Vector3 basePos, float fAngle, float appearZ, int appearKind, bool appearChar, int level, int pathId)
	{
		m_MyTransForm.position = pos;
		m_MyTransForm.rotation = Quaternion.Euler(0.0f, fAngle, 0.0f);
		m_appearBasePos = basePos;
		m_appearZ = appearZ;
		m_appearKind = appearKind;
		m_appearChar = appearChar;
		SetLevel(level);
		m_wayPointPath = GameData.wayPointData.getPath(pathId);
		m_wayCurrentPointIndex = 0;
		m_bDisappear = false;
		m_nothingtodo = false;
		FindPlayer();
		ChangeState(EnemyState.AppearWait);
	}

	public abstract void ChangeState(EnemyState state);

	public abstract void Disappear();

	public abstract void oneKick(int damage);

	public abstract void kickAssmax(KickAssMessage kickAssMessage);

	protected void FindPlayer()
	{
		if (GameManager.m_Character != null)
		{
			player = GameManager.m_Character.gameObject;
			m_playerTransForm = GameManager.m_Character.transform;
		}
	}

	protected void UpdateAppearWait()
	{
		if (player == null)
		{
			FindPlayer();
		}
		// The map scrolls toward -z. The hidden enemy and its base move with it, so the path stays
		// fixed to the ground.
		float move = MapManager.Speed * Time.deltaTime;
		Vector3 pos = m_MyTransForm.position;
		pos.z -= move;
		m_appearBasePos.z -= move;
		m_MyTransForm.position = pos;
		// Zeroed so physics does not add to the scripted movement.
		m_rb.velocity = Vector3.zero;

		// With appearChar, m_appearZ is counted from the player: player at z 1 and m_appearZ 2
		// appear at z 3. This needs the player found.
		float appearZ = m_appearChar ? m_playerTransForm.position.z + m_appearZ : m_appearZ;
		if (pos.z <= appearZ)
		{
			ChangeState(EnemyState.AppearMove);
		}
	}

	protected void UpdateAppearMove(float fdelta)
	{
		if (m_wayPointPath.m_points == null || m_wayPointPath.m_points.GetLength(0) <= 0)
		{
			ChangeState(EnemyState.Idle);
			return;
		}
		// It reached z 0 before its first point, so it has been passed and leaves with the map.
		if (m_MyTransForm.position.z <= 0.0f)
		{
			ChangeState(EnemyState.Nothing);
			return;
		}

		Vector3 pos = m_MyTransForm.position;
		// Path points are offsets from the base position.
		Vector3 target = m_wayPointPath.m_points[0] + m_appearBasePos;
		Vector3 moveDir = target - pos;
		moveDir.y = 0.0f;
		float step = m_appearMoveSpeed * fdelta;
		if (moveDir != Vector3.zero)
		{
			m_MyTransForm.rotation = Quaternion.LookRotation(moveDir);
		}

		// Within one step it snaps to the point instead of overshooting it.
		if (moveDir.magnitude <= step)
		{
			m_MyTransForm.position = target;
			if (m_wayPointPath.m_points.GetLength(0) > 1)
			{
				// Point 0 is reached, so walking goes on from point 1.
				m_wayCurrentPointIndex = 1;
				ChangeState(EnemyState.Move);
			}
			else
			{
				ChangeState(EnemyState.Idle);
			}
		}
		else
		{
			m_MyTransForm.position = pos + moveDir.normalized * step;
		}
		m_rb.velocity = Vector3.zero;
	}

	// Down or dead on the ground: stays where it fell.
	protected void UpdateHoding()
	{
		m_rb.velocity = Vector3.zero;
	}

	// Passed or out of the fight: goes by with the map and leaves the field.
	protected void UpdateNoting()
	{
		m_rb.velocity = new Vector3(0.0f, 0.0f, -MapManager.Speed);
		CheckDownOfZero();
	}

	// Below the field's near edge the enemy is gone, without a drop.
	protected void CheckDownOfZero()
	{
		// The activeInHierarchy check keeps an enemy that was already despawned from being
		// despawned again.
		if (m_MyTransForm.position.z < OUT_OF_FIELD_Z && gameObject.activeInHierarchy)
		{
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
	}

	// Under the boss warning (or m_bDisappear) Disappear takes an enemy off the field; those it left (still hidden, or passed
	// by) leave at the end of the frame, and so do those the map took past the field's edge.
	void LateUpdate()
	{
		// && binds before ||: leave when m_bDisappear is set, or under the warning unless dying or
		// the character is in Fever.
		if (m_bDisappear || GameManager.Instance.BossWarnning && !m_animator.GetBool("death")
			&& GameManager.m_Character.CharState != CharacterState.Fever)
		{
			GameManager.Instance.EnemyPool.Despawn(m_MyTransForm);
		}
		else if (!GameManager.Instance.Boss)
		{
			CheckDownOfZero();
		}
	}

	// The map moved at once (a skill's dash): the enemy and its path move with it.
	void MoveZWithMapMove(float move)
	{
		Vector3 pos = m_MyTransForm.position;
		pos.z -= move;
		m_MyTransForm.position = pos;
		m_appearBasePos.z -= move;
	}

	public bool IsEnableInteraction()
	{
		// An enemy can be hit or targeted only after it appeared, while alive and still in the
		// fight.
		return gameObject.activeInHierarchy && m_Hp > 0 && m_state != EnemyState.AppearWait
			&& m_state != EnemyState.Death && m_state != EnemyState.Nothing;
	}

	public float GetRadious()
	{
		// Scales by x only, so it holds for uniform scale.
		return m_CapsuleCollider.radius * m_MyTransForm.lossyScale.x;
	}

	public bool isBombUnit()
	{
		return this is SoldierBoom;
	}

	public int GetScore()
	{
		// 100 at level 3 gives 300.
		return m_score * m_level;
	}

	// The kill: its count, score and mission, and what it drops.
	protected void DropItem()
	{
		GameManager.Instance.AddKill(!m_bMidBoss);
		GameManager.Instance.AddScore(GetScore());
		if (m_bMidBoss)
		{
			GameData.Instance.AddMissionComplete(MissionType.MidBossKill, 1);
		}

		// while lucky the kill rolls twice: each item drops twice as often
		for (int rolls = GameManager.m_Character.Lucky ? 2 : 1; rolls > 0; rolls--)
		{
			// Each roll walks the rates: rates {30, 10} with roll 35 give 5, then -5, so the
			// second item drops. A roll past the sum drops nothing, and each roll drops at most
			// one item.
			float roll = Random.Range(0.0f, 100.0f);
			// m_dropItemRates needs at least as many entries as m_dropItemNames.
			for (int i = 0; i < m_dropItemNames.Length; i++)
			{
				roll -= m_dropItemRates[i];
				if (roll < 0.0f)
				{
					Vector3 pos = m_MyTransForm.position;
					pos.y = 0.0f;
					GameManager.Instance.ItemPool.Spawn(m_dropItemNames[i], pos, Quaternion.identity);
					break;
				}
			}
		}
	}

	public static void ShowDamageEffect(Vector3 pos)
	{
		GameManager.Instance.EtcPool.Spawn("fx_hit", pos, Quaternion.identity);
	}
}
