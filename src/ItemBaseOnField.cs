using UnityEngine;

// The base of the pickups on the field (ItemPool): their transform, and the map's forced advance (MapManager.MoveMapWithMonsters).
public abstract class ItemBaseOnField : MonoBehaviour
{
	protected Transform myTransform;

	protected void Awake()
	{
		myTransform = transform;
	}

	public void MoveZWithMapMove(float move)
	{
		Vector3 pos = myTransform.position;
		pos.z -= move;
		myTransform.position = pos;
	}
}
