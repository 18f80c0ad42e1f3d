/*
 * Every half second, checks whether the particle system and its children are still alive. Once
 * they are finished, it returns the object to EtcPool if OnlyDeactivate is set, or destroys it
 * otherwise. The check restarts on each enable.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(ParticleSystem))]
public class CFX_AutoDestructShuriken_war : MonoBehaviour
{
    public bool OnlyDeactivate;

    private Transform myTransform = null;

    void OnEnable ()
	{
        myTransform = transform;

        StartCoroutine("CheckIfAlive");
	}

	IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new WaitForSeconds(0.5f);
			if(!GetComponent<ParticleSystem>().IsAlive(true))
			{
				if(OnlyDeactivate)
				{
                    GameManager.Instance.EtcPool.Despawn(myTransform);
                }
				else 
					GameObject.Destroy(gameObject);

                break;
			}
		}
	}
}
