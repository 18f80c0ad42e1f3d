// Kinds of the daily missions: the server's daily mission "type".
public enum DaliyMissionType
{
	MonsterKill = 1,
	MidBossKill = 2,
	BossKill = 3,
}
