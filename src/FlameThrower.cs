/*
 * Damages a Player-tagged collider touching this trigger at most about once per second, passing
 * SetDamage to GameManager.m_Character.
 */
using UnityEngine;

public class FlameThrower : MonoBehaviour {
	float m_attackChecktime;
	float m_damage;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(m_attackChecktime < 100f)
			m_attackChecktime += Time.deltaTime;
	}

	void InitAttack(float damage){
		// Starting at 100, past the one-second cooldown, lets the first contact deal damage at
		// once.
		m_attackChecktime = 100;
		m_damage = damage;
	}

	void OnTriggerEnter(Collider collider){
		if(m_attackChecktime > 1f && collider.CompareTag("Player")){
			// Enter and Stay share this timer, so resetting it here spaces hits about a second
			// apart during contact.
			m_attackChecktime = 0f;
			GameManager.m_Character.SendMessage ("SetDamage", m_damage, SendMessageOptions.DontRequireReceiver);
		}
	}

	void OnTriggerStay(Collider other){
		if(m_attackChecktime > 1f && other.CompareTag("Player")){
			m_attackChecktime = 0f;
			GameManager.m_Character.SendMessage("SetDamage", m_damage, SendMessageOptions.DontRequireReceiver);
		}
	}
}
