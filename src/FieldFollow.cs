/*
 * Scrolls a field by shifting the map materials' texture offsets and by spawning, moving and
 * despawning pooled scenery objects on both sides. Each MoveMap call runs down two countdowns, r
 * and l; when one reaches zero, an object spawns ahead of mapZero and the countdown is refilled
 * with a random gap. Awake must run before MoveMap because it creates the list of spawned objects.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using PathologicalGames;
using System.Collections.Generic;


public class FieldFollow : MonoBehaviour
{
	[SerializeField]
	Transform mapParent;
	[SerializeField]
	Transform mapZero;

	[SerializeField]
	Material[] mapMaterial;

	[SerializeField]
	Transform[] mapObjects;

	Transform m_myTransform;

	[SerializeField]
	float moveScale = 1f;

	float r;
	float l;

	[SerializeField]
	float m_MinX = -1.26f;
	[SerializeField]
	float m_MaxX = 1.26f;

	public float MinRange = 0.25f;
	public float MaxRange = 1.75f;

	/// <summary>
	/// Static, so every instance shares one list, and each Awake replaces it.
	/// </summary>
	static System.Collections.Generic.List<Transform> objList;

	private void Awake()
	{
		m_myTransform = GetComponent<Transform>();

		objList = new System.Collections.Generic.List<Transform>();

		r = MinRange;
		l = MinRange;
	}

	public Vector3 Zero {
		get {
			return mapZero.position;
		}
	}

	public float MinX {
		get {
			return m_MinX;
		}
	}

	public float MaxX {
		get {
			return m_MaxX;
		}
	}

	public void MoveMap( float move )
	{
		float scroll = move * moveScale;
		var pool = MapManager.Instance.Pool;

		Vector2 offset = Vector3.zero;

		for( int i = 0; i < mapMaterial.Length; i++ ){
			offset = mapMaterial[i].mainTextureOffset;
			offset.y += scroll;

			// Wraps the offset back into 0 to 1, so 1.3 becomes 0.3.
			if( offset.y > 1f ){
				offset.y -= (int)offset.y;
			}

			mapMaterial[i].mainTextureOffset = offset;
		}

		//object scroll

		r -= move;
		l -= move;

		Vector3 vector = Vector3.zero;
		Transform tf;

		if( r <= 0 ){
			vector = mapZero.position;
			vector.x += Random.Range(1.39f,1.85f);
			// -r is the overshoot past zero, so a countdown at -0.2 places the object 5.2 ahead,
			// which keeps the spacing even.
			vector.z += 5f + (-r);
			r += Random.Range( MinRange, MaxRange );
			tf = mapObjects[Random.Range( 0, mapObjects.Length )];
			
			objList.Add(pool.Spawn( tf.name, vector, tf.rotation, mapParent));
		}

		if( l <= 0 ){
			vector = mapZero.position;
			vector.x += -Random.Range(1.39f,1.85f);
			vector.z += 5f + (-l);
			l += Random.Range( MinRange, MaxRange );
			tf = mapObjects[Random.Range( 0, mapObjects.Length )];

			objList.Add(pool.Spawn( tf.name, vector, tf.rotation, mapParent));
		}

		for( int i = 0; i < objList.Count; i++ ){
			vector = objList[i].position;
			vector.z -= move;
			objList[i].position = vector;
		}

		// Objects behind the camera's zero z are gathered here so that inactive ones are skipped
		// when despawning. All of them are then dropped from the list below.
		List<Transform> removeList = objList.FindAll(item => (item.position.z < CameraFollow.Zero.position.z));
		for (int i = 0; i < removeList.Count; i++) {
			if (removeList [i].gameObject.activeInHierarchy == true) {
				pool.Despawn (removeList [i]);
			}
		}

		objList.RemoveAll(item => (item.position.z < CameraFollow.Zero.position.z));
	}

	public void SetPosition( Vector3 pos )
	{
		m_myTransform.position = pos;
	}
}
