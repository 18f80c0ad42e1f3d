/*
 * Base for a stage boss that caches its transform, animator and capsule collider in Awake.
 * Subclasses supply the state changes and the handlers for kicks, bullets and impacts. Shared
 * helpers find the player and say whether the boss can be hit.
 */
using UnityEngine;

// The base of the stage boss (IronSteel): its stats by level, its states, the player, and the hits it takes (SendMessage
// "kickAssmax", "ImpactPosition"); the stage's boss level comes from StageBossData.
public abstract class Boss : MonoBehaviour
{
	public enum BossState
	{
		AppearWait,
		Init,
		Idle,
		MoveClose,
		AttackReady,
		AttackClose,
		Dash,
		GroundAttack,
		GunAttack,
		MissileAttack,
		ComeOn,
		Damage,
		Down,
		StandUp,
		Death,
	}

	[SerializeField] protected float m_HpBase = 1000.0f;
	[SerializeField] protected float m_HpAdd = 500.0f;
	[SerializeField] protected float m_AttackBase = 50.0f;
	[SerializeField] protected float m_AttackAdd = 10.0f;
	[SerializeField] protected float m_moveSpeed = 0.5f;
	[SerializeField] protected float m_idleTime = 1.5f;
	[SerializeField] protected GameObject m_rendererObject;

	protected Transform m_MyTransForm;
	protected Animator m_animator;
	protected CapsuleCollider m_CapsuleCollider;
	protected GameObject m_player;
	protected Transform m_playerTransForm;

	protected BossState m_state;
	protected int m_level = 1;
	protected int m_Hp;
	protected int m_HpMax;
	protected int m_Attack;

	/// <summary>
	/// A subclass that declares its own Awake hides this one and must call it, or the cached
	/// components stay null.
	/// </summary>
	protected void Awake()
	{
		m_MyTransForm = transform;
		m_animator = GetComponent<Animator>();
		m_CapsuleCollider = GetComponent<CapsuleCollider>();
	}

	public abstract void ChangeState(BossState state);

	public abstract void oneKick(int damage);

	protected abstract void hitBullet(int damage);

	protected abstract void kickAss(KickAssMessage kickAssMessage);

	protected abstract void kickAssmax(KickAssMessage kickAssMessage);

	protected abstract void ImpactPosition(KickAssMessage kickAssMessage);

	protected void FindPlayer()
	{
		// With no character present the player fields keep their old values, possibly null.
		if (GameManager.m_Character != null)
		{
			m_player = GameManager.m_Character.gameObject;
			m_playerTransForm = GameManager.m_Character.transform;
		}
	}

	public bool IsEnableInteraction()
	{
		// False while inactive, at zero HP, waiting to appear or dead; every other state, Init
		// included, allows interaction.
		return gameObject.activeInHierarchy && m_Hp > 0 && m_state != BossState.AppearWait && m_state != BossState.Death;
	}

	public float GetRadious()
	{
		// Radius in world units: for example, radius 0.5 at lossyScale.x 2 gives 1. Only the x
		// scale is used.
		return m_CapsuleCollider.radius * m_MyTransForm.lossyScale.x;
	}

	protected static void ShowDamageEffect(Vector3 pos)
	{
		EnemyBase.ShowDamageEffect(pos);
	}
}
