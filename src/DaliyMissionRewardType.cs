// The server's daily mission "reward_type".
public enum DaliyMissionRewardType
{
	Coin = 0,
	Gem = 1,
}
