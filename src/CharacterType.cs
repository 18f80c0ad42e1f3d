// The heroes, numbered as GameData.characterNumber and OrgCharData's ids (names: texts 104 and 105).
public enum CharacterType
{
	Tarantula = 0,
	Scorpion = 1,
}
