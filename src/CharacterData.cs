/// <summary>
/// One character's progress, as the server sends it (characters/getinfo.json).
/// A value: callers take it with GameData.GetCharacterData(kind), change it and write it back with GameData.SetCharacterData.
/// </summary>
public struct CharacterData
{
	public int character;	// kind
	public int level;
	public int exp;
	public int stageLevel;
	public int reenlist;
	public int hp_add;
	public int att_add;
	public int skillPoint;
	public int poewer;		// attribute levels
	public int shield;
	public int lucky;
	public int dou;
	public int crazy;
	public int pb;			// PB skill level
	public int skill;		// equipped skill, 1..4
	public int skillLevel1;
	public int skillLevel2;
	public int skillLevel3;
	public int skillLevel4;
}
