// The states of a field enemy (EnemyBase). AppearWait comes first: Grenadier tests the state against 0.
public enum EnemyState
{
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
