// Column 3 of the mission table.
public enum MissionOpenCondition
{
	None = 0,
}
