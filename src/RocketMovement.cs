using UnityEngine;

// A rocket or grenade of the BulletPool: flies in an arc to the ground point it is launched at and blows up there,
// hurting the player within its range.
public class RocketMovement : MonoBehaviour
{
	[SerializeField] float m_speed = 3.0f;
	[SerializeField] float m_arcHeight = 0.5f;
	[SerializeField] float m_damageRange = 0.4f;
	[SerializeField] float m_damage = 50.0f;
	[SerializeField] string m_explosionName = "explosion_bullet";
	[SerializeField] string m_explosionSound = "effect_explosion_normal_02";

	Transform m_myTransform;
	Vector3 m_startPos;
	Vector3 m_targetPos;
	float m_flightTime;
	float m_time;
	bool m_flying;

	void Awake()
	{
		m_myTransform = transform;
	}

	public void Launcher(Vector3 target)
	{
		m_startPos = m_myTransform.position;
		m_targetPos = target;
		m_flightTime = Mathf.Max(0.2f, Vector3.Distance(m_startPos, m_targetPos) / m_speed);
		m_time = 0.0f;
		m_flying = true;
	}

	public void SetDamageValue(float damage)
	{
		m_damage = damage;
	}

	void Update()
	{
		if (!m_flying)
		{
			return;
		}
		m_time += Time.deltaTime;
		float t = Mathf.Min(1.0f, m_time / m_flightTime);
		Vector3 pos = Vector3.Lerp(m_startPos, m_targetPos, t);
		pos.y += m_arcHeight * 4.0f * t * (1.0f - t);
		if (pos != m_myTransform.position)
		{
			m_myTransform.rotation = Quaternion.LookRotation(pos - m_myTransform.position);
		}
		m_myTransform.position = pos;
		if (t >= 1.0f)
		{
			Explode();
		}
	}

	void Explode()
	{
		m_flying = false;
		Vector3 toPlayer = GameManager.m_Character.transform.position - m_targetPos;
		toPlayer.y = 0.0f;
		if (toPlayer.magnitude <= m_damageRange)
		{
			GameManager.m_Character.SendMessage("SetDamage", m_damage, SendMessageOptions.DontRequireReceiver);
		}
		GameManager.Instance.EtcPool.Spawn(m_explosionName, m_targetPos, Quaternion.identity);
		AudioManager.EffectAudioPlay(m_explosionSound);
		GameManager.Instance.BulletPool.Despawn(m_myTransform);
	}

	// The map moved at once: the flight and its ground point move with it.
	void MoveZWithMapMove(float move)
	{
		m_startPos.z -= move;
		m_targetPos.z -= move;
	}
}
