/*
 * Drives a lobby character's looping showcase animations. MainLobbyAnimation, GunAnimation,
 * KnifeAnimation and StaminaAnimation each stop the gun particle effect and any running coroutine,
 * then start one endless coroutine. That coroutine alternates a 2-second gun pose with an action
 * trigger, waiting for the matching act*AnimationTime. The Animator bool "idle" is shared state:
 * SetIdle and ArmorAnimation set it, each coroutine clears it on start, and MainLobby skips its
 * triggers while it is true. Weapon visibility is switched only through ChangeGun and ChangeKnife.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Animator))]
public class LobbyCharacter : MonoBehaviour
{
    /// <summary>
    /// Exposed through the CharacterType property; not read by this class's own logic.
    /// </summary>
    [SerializeField]
    CharacterType characterType;

    /// <summary>
    /// Seconds waited after triggering act1 to act4 before the loop goes back to the gun pose.
    /// </summary>
    [SerializeField]
    float act1AnimationTime;
    [SerializeField]
    float act2AnimationTime;
    [SerializeField]
    float act3AnimationTime;
    [SerializeField]
    float act4AnimationTime;

    [SerializeField]
    GameObject gunObject;
    [SerializeField]
    GameObject[] knifeObject;

    [SerializeField]
    ParticleSystem gunEffect;

    Animator animator;
    Transform tra;

    public void Awake()
	{
        animator = GetComponent<Animator>();
        tra = transform;
    }
	public Transform Transform
	{
		get {return tra;}
	}
	public CharacterType CharacterType
	{
		get {return characterType;}
	}

    /// <summary>
    /// Runs both from Unity and from the enabled setter; stopping coroutines here means the
    /// character stays still until a new animation call starts a loop.
    /// </summary>
    void OnEnable()
    {
        StopAllCoroutines();
        gameObject.SetActive(true);
    }

    void OnDisable()
    {
        StopAllCoroutines();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Always restarts from act1, because StopAllCoroutines discards any loop in progress.
    /// </summary>
    public void MainLobbyAnimation()
    {
        StopAllCoroutines();

        StartCoroutine(MainLobby());
    }

    /// <summary>
    /// Static pose: no coroutine is started, so the character holds the gun with idle set until
    /// another call.
    /// </summary>
    public void ArmorAnimation()
    {
        if (gunEffect.isPlaying)
        {
            gunEffect.Stop();
        }

        StopAllCoroutines();

        ChangeGun();
        animator.SetBool("idle", true);
    }

    public void GunAnimation()
    {
        if (gunEffect.isPlaying)
        {
            gunEffect.Stop();
        }

        StopAllCoroutines();

        StartCoroutine(Gun());
    }

    public void KnifeAnimation()
    {
        if (gunEffect.isPlaying)
        {
            gunEffect.Stop();
        }

        StopAllCoroutines();

        StartCoroutine(Knife());
    }

    public void StaminaAnimation()
    {
        if (gunEffect.isPlaying)
        {
            gunEffect.Stop();
        }

        StopAllCoroutines();

        StartCoroutine(Stamina());
    }

    /// <summary>
    /// Hides MonoBehaviour.enabled. Setting it also runs OnEnable or OnDisable, which toggle the
    /// whole GameObject, so enabled = false deactivates the object rather than only this component.
    /// </summary>
    new public bool enabled
    {
        get
        {
            return base.enabled;
        }
        set
        {
            base.enabled = value;

            if (value)
            {
                OnEnable();
            }
            else
            {
                OnDisable();
            }
        }
    }

    /// <summary>
    /// With no gunObject assigned this returns before touching the knives, so the knives stay as
    /// they were.
    /// </summary>
    void ChangeGun()
    {
        if (gunObject == null) return;

        gunObject.SetActive(true);

        for (int i = 0; i < knifeObject.LongLength; i++)
        {
            knifeObject[i].SetActive(false);
        }
    }

    void ChangeKnife()
    {
        if (knifeObject.Length == 0) return;

        if (gunObject != null) gunObject.SetActive(false);

        for (int i = 0; i < knifeObject.LongLength; i++)
        {
            knifeObject[i].SetActive(true);
        }
    }

    /// <summary>
    /// Cycles act1, act2 and act3, with 2 seconds of gun pose before each. If idle is set mid-loop,
    /// the knife swap and triggers are skipped but the waits still run, so the timing is kept.
    /// </summary>
    IEnumerator MainLobby()
    {
        animator.SetBool("idle", false);

        while (true)
        {
            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            if (!animator.GetBool("idle"))
            {
                ChangeKnife();
                animator.SetTrigger("act1");
            }
            yield return new WaitForSeconds(act1AnimationTime);

            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            if (!animator.GetBool("idle"))
            {
                ChangeKnife();
                animator.SetTrigger("act2");
            }
            yield return new WaitForSeconds(act2AnimationTime);

            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            if (!animator.GetBool("idle"))
            {
                ChangeKnife();
                animator.SetTrigger("act3");
            }
            yield return new WaitForSeconds(act3AnimationTime);
        }
    }

    /// <summary>
    /// gunEffect plays only for act4AnimationTime and is stopped before the next gun pose.
    /// </summary>
    IEnumerator Gun()
    {
        animator.SetBool("idle", false);

        while (true)
        {
            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            animator.SetTrigger("act4");
            gunEffect.Play();
            yield return new WaitForSeconds(act4AnimationTime);

            gunEffect.Stop();
        }
    }

    IEnumerator Knife()
    {
        animator.SetBool("idle", false);

        while (true)
        {
            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            ChangeKnife();
            animator.SetTrigger("act1");
            yield return new WaitForSeconds(act1AnimationTime);
        }
    }

    IEnumerator Stamina()
    {
        animator.SetBool("idle", false);

        while (true)
        {
            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            ChangeKnife();
            animator.SetTrigger("act2");
            yield return new WaitForSeconds(act2AnimationTime);

            ChangeGun();
            yield return new WaitForSeconds(2.0f);

            ChangeKnife();
            animator.SetTrigger("act3");
            yield return new WaitForSeconds(act3AnimationTime);
        }
    }

    /// <summary>
    /// Setting idle true also forces the gun back into view; false only clears the flag and leaves
    /// the weapons as they are.
    /// </summary>
    public void SetIdle(bool idle)
    {
        animator.SetBool("idle", idle);
        if (idle)
        {
            ChangeGun();
        }
    }

    void SowdEffect( int num )
    {
    }

    void EndSkillMax()
    {
    }

    void SkillOneAttack()
    {
    }

    void SkillOneAttackEnd()
    {
    }

    void SkillTwoAttack()
    {
    }
}
