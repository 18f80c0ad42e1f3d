using UnityEngine;

// A hit sent to an enemy ("kickAssmax"): where it came from, its damage, and its kind (DefineSkill.kick_ground = a light hit).
public struct KickAssMessage
{
	public Vector3 position;
	public int damage;
	public int kind;
}
