// The player character's state (Character.CharState).
public enum CharacterState
{
	Normal,
	AttackNormal,
	Fever,
	PBSkill,
	PBSkillMove,
	ActiveSkill,
	Death,
}
