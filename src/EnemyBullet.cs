/*
 * Each frame the bullet moves along its own forward axis and adds that step to a running distance.
 * It goes back to the BulletPool once the distance passes m_range or it drops below ground. It
 * also goes back when it enters the player, after passing m_damage to the character through
 * SendMessage.
 */
using UnityEngine;

// A bullet of the enemies' guns (BulletPool): flies straight on from its muzzle and hurts the player it reaches.
public class EnemyBullet : MonoBehaviour
{
	[SerializeField] float m_speed = 3.0f;
	[SerializeField] float m_range = 6.0f;
	[SerializeField] float m_damage = 30.0f;

	Transform m_myTransform;
	float m_moved;

	void Awake()
	{
		m_myTransform = transform;
	}

	void OnEnable()
	{
		// A bullet reused from the pool would otherwise keep its last flight's distance and be
		// despawned early.
		m_moved = 0.0f;
	}

	public void SetPosition(Vector3 pos)
	{
		m_myTransform.position = pos;
		m_moved = 0.0f;
	}

	public void SetDamageValue(float damage)
	{
		m_damage = damage;
	}

	void Update()
	{
		float step = m_speed * Time.deltaTime;
		m_myTransform.position += m_myTransform.forward * step;
		m_moved += step;
		// With the defaults, speed 3 and range 6, a level shot lasts about two seconds.
		if (m_moved > m_range || m_myTransform.position.y < 0.0f)
		{
			GameManager.Instance.BulletPool.Despawn(m_myTransform);
		}
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.CompareTag("Player") && gameObject.activeInHierarchy)
		{
			GameManager.m_Character.SendMessage("SetDamage", m_damage, SendMessageOptions.DontRequireReceiver);
			GameManager.Instance.BulletPool.Despawn(m_myTransform);
		}
	}

	/// <summary>
	/// Shifts the bullet back by the map's jump, keeping its place on the ground.
	/// </summary>
	void MoveZWithMapMove(float move)
	{
		Vector3 pos = m_myTransform.position;
		pos.z -= move;
		m_myTransform.position = pos;
	}
}
