using UnityEngine;

// The burst a monster dies in ("fx_mon_dead", EtcPool): the item of the given kind comes out of it, and it leaves the
// pool when its particles end.
public class DeathEffect : MonoBehaviour
{
	// the items' prefab names (ItemPool) by kind
	[SerializeField] string[] m_itemNames;

	ParticleSystem m_particle;
	float m_keepTime;
	const float LIVE_TIME = 1.0f;

	void Awake()
	{
		m_particle = GetComponent<ParticleSystem>();
	}

	void OnEnable()
	{
		m_keepTime = LIVE_TIME;
		if (m_particle != null)
		{
			m_particle.Play();
		}
	}

	public void SetItemKind(int kind)
	{
		if (kind >= 0 && kind < m_itemNames.Length)
		{
			Vector3 pos = transform.position;
			pos.y = 0.0f;
			GameManager.Instance.ItemPool.Spawn(m_itemNames[kind], pos, Quaternion.identity);
		}
	}

	void Update()
	{
		m_keepTime -= Time.deltaTime;
		if (m_keepTime < 0.0f)
		{
			GameManager.Instance.EtcPool.Despawn(transform);
		}
	}
}
