namespace MyDefine
{
	// The kinds of a hit (KickAssMessage.kind): a kick on the ground is the light one, anything else throws the enemy.
	public class DefineSkill
	{
		public const int kick_ground = 0;
	}
}
