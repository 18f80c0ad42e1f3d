// Column 6 of the mission table: what a finished mission pays (as a mail's kind: 0 gold, 1 ruby).
public enum MissionRewardType
{
	Coin = 0,
	Gem = 1,
}
