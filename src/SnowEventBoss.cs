/*
 * Hooks onDied on its MobAi's LS and reports this object's death to SnowmanBossController.I.
 */
using UnityEngine;


public class SnowEventBoss : MonoBehaviour {

    private MobAi _ai;

	// Use this for initialization
	void Start ()
	{
	    _ai = GetComponent<MobAi>();
	    _ai.LS.onDied += OnDied;

	}

    void OnDied()
    {
        SnowmanBossController.I.RegisterMobDead(gameObject);
    }

	
}
