// Kinds of the on-going missions: column 1 of the mission table and the server's mission "type".
// Texts 9..16 name them in this order (text id = 9 + type).
public enum MissionType
{
	BossKill = 0,
	CreazyCount = 1,
	Level = 2,
	MidBossKill = 3,
	MonsterKill = 4,
	PBSkillLevel = 5,
	ReenlistCount = 6,
	Revival = 7,
}
