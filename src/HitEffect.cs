using UnityEngine;

public class HitEffect : MonoBehaviour
{
    public ParticleSystem effect;

    Transform myTransform;

    float keeptime;
    const float livetime = 3.0f;

    // Use this for initialization

#if UNITY_EDITOR
    void Awake()
#else
    protected void Awake()
#endif
    {
        keeptime = livetime;
    }

    void OnEnable()
    {
        keeptime = livetime;
    }

    void Start()
    {
        myTransform = transform;
        effect = GetComponent<ParticleSystem>();
    }

    // Update is called once per frame
    void Update()
    {
        keeptime -= Time.deltaTime;
        if (effect.IsAlive() == false || keeptime < 0.0f)
            GameManager.Instance.EtcPool.Despawn(myTransform);
    }
}
