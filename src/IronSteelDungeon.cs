/*
 * Runs an enemy through a small state machine. ChangeState applies the physics, animation and
 * visibility settings for a new state and then records it. Update dispatches each frame on the
 * recorded state. AppearWait hides both renderers, the shadow and the collider, and AppearMove
 * shows them again. OnGunUp restarts the wait timer and raises the gun-up flag.
 */
using UnityEngine;

public class IronSteelDungeon : EnemyBase {

	public GameObject m_rendererObject2;

	[SerializeField]	float m_waitIdleTime				= 1.0f;
	[SerializeField]	float m_waitGunUpTime				= 0.5f;
	[SerializeField]	GameObject m_shadow;	
						float m_waitTime;
						bool m_bGunUp;


	public override void ChangeState(EnemyState state) {
		switch (state) {
		case EnemyState.AppearWait:
			m_animator.SetBool("move",  false);
			m_rb.velocity	 	= Vector3.zero;
			// Only Y is frozen, so the body can still slide on the X/Z plane while hidden.
			m_rb.constraints	= RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
			m_rendererObject.SetActive( false );
			m_rendererObject2.SetActive( false );
			m_shadow.SetActive( false );
			m_CapsuleCollider.enabled = false;
			break;
		case EnemyState.Idle:
			m_waitTime = 0.0f;
			m_animator.SetBool("move",  false);
			m_rb.velocity	 = Vector3.zero;
			// All three position axes are locked, so collisions cannot push an idle enemy.
			m_rb.constraints = RigidbodyConstraints.FreezePosition | RigidbodyConstraints.FreezeRotation;
			break;
		case EnemyState.AppearMove:
			m_animator.SetBool("move",  true);
			m_rb.velocity	 = Vector3.zero;
			m_rb.constraints = RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezeRotation;
			m_rendererObject.SetActive( true );
			m_rendererObject2.SetActive( true );
			m_shadow.SetActive( true );
			m_CapsuleCollider.enabled = true;
			break;
		}

		// States not handled above are still recorded, but their physics and visibility stay
		// unchanged.
		m_state = state;
	}

	void Update() {
		switch (m_state) {
		case EnemyState.AppearWait:
			UpdateAppearWait();
			break;
		case EnemyState.AppearMove:
			UpdateAppearMove(Time.deltaTime);
			break;
		case EnemyState.Idle:
			UpdateIdle();
			break;
		}
	}


	void UpdateLeave() {
	}

	void UpdateIdle() {
	}

	void UpdateAppearMove( float fdelta ) {
	}

	protected bool CheckOutOfMapDungeon(){
		return false;
	}


	public override void oneKick(int damage) {
	}

	public override void kickAssmax(  KickAssMessage kickAssMessage ) {
	}

	public void OnGunUp() {
		m_waitTime 	= 0.0f;
		m_bGunUp	= true;
	}

	public void OnAngryEnd() {
	       
	}




	public override void Disappear() {
	}
}
