// Column 1 of the map block table: the theme of a map block.
public enum NormalMapType
{
	Cago = 0,
	Town = 1,
	Desert = 2,
	Connect = 3,
	Start = 4,
}
