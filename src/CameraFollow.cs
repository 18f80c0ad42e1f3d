using UnityEngine;

// The game camera: follows the character from behind and above, takes the PB skill's view while it runs, holds still
// for a moment when an active skill starts (ActiveSkillDealyTime), shakes on heavy hits and blurs in Fever.
[RequireComponent(typeof(Camera))]
public class CameraFollow : MonoBehaviour
{
	const float SHAKE_TIME = 0.3f;
	const float SHAKE_SIZE = 0.03f;

	[SerializeField]
	Vector3 m_offset = new Vector3(0f, 2.1f, -1.4f);
	[SerializeField]
	Vector3 m_angle = new Vector3(50f, 0f, 0f);
	[SerializeField]
	Behaviour m_motionBlur = null;

	static CameraFollow instance;
	Camera m_camera;
	float m_holdTime;
	float m_shakeTime;

	public static CameraFollow Instance
	{
		get { return instance; }
	}

	// The camera's place: what the map carries behind it is gone.
	public static Transform Zero
	{
		get { return instance.transform; }
	}

	public static Camera Camera
	{
		get { return instance.m_camera; }
	}

	public float ActiveSkillDealyTime
	{
		set { m_holdTime = value; }
	}

	void Awake()
	{
		instance = this;
		m_camera = GetComponent<Camera>();
		m_motionBlur.enabled = false;
	}

	void OnDestroy()
	{
		if (instance == this)
		{
			instance = null;
		}
	}

	public static void DoShake()
	{
		instance.m_shakeTime = SHAKE_TIME;
	}

	public static void SetMotioinBlur(bool on)
	{
		instance.m_motionBlur.enabled = on;
	}

	void LateUpdate()
	{
		Character character = GameManager.m_Character;
		if (character == null)
		{
			return;
		}
		if (m_holdTime > 0f)
		{
			m_holdTime -= Time.deltaTime;
			return;
		}
		bool pbView = character.CharState == CharacterState.PBSkill || character.CharState == CharacterState.PBSkillMove;
		transform.position = pbView ? character.PBCameraPos : character.transform.position + m_offset;
		transform.rotation = Quaternion.Euler(pbView ? character.PBCameraAngle : m_angle);
		if (m_shakeTime > 0f)
		{
			m_shakeTime -= Time.deltaTime;
			transform.position += new Vector3(Random.Range(-SHAKE_SIZE, SHAKE_SIZE), Random.Range(-SHAKE_SIZE, SHAKE_SIZE), 0f);
		}
	}
}
