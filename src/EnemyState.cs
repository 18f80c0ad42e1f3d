// The states of a field enemy (EnemyBase).
public enum EnemyState
{
	/// <summary>
	/// Listed first, so a new enemy's m_state is AppearWait before any ChangeState.
	/// </summary>
	AppearWait,
	AppearMove,
	Idle,
	Move,
	Rush,
	Attack,
	Death,
	Bounce,
	Down,
	Floating,
	Damage,
	Nothing,
	Retreat,
	RetreatAttack,
}
