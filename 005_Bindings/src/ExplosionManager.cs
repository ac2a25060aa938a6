/*
 * Pools 30 Explosion objects in a ring. Start uses firstExplosion as slot 0, clones the rest under
 * this transform and calls Init on each. ShowExplosion takes the next slot in turn, so the 31st
 * call reuses slot 0 even if it is still playing.
 */
using UnityEngine;

public class ExplosionManager : MonoBehaviour {

	private static ExplosionManager instance;
	public static ExplosionManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance =  FindObjectOfType(typeof(ExplosionManager)) as ExplosionManager;
				if (instance == null){
					Debug.LogError("[GalmeLor] ExplosionManager not found!");
				}
			}
			return instance;
		}
		
	}

	public GameObject firstExplosion;
	private Explosion[] explosionsBufor;
	int buforIndex;
	int buforLength = 30;

	// Use this for initialization
	void Start () {

		explosionsBufor = new Explosion[buforLength];
		// Deactivated before cloning so every clone also starts inactive.
		firstExplosion.SetActive(false);
		for(int i=0; i <explosionsBufor.Length; i++)
		{
			if (i==0)
			{
				explosionsBufor[i] = firstExplosion.GetComponent<Explosion>();
			}
			else
			{
				GameObject el = Instantiate(firstExplosion);
				Transform trans = el.transform;
				trans.parent = transform;
				explosionsBufor[i] = trans.GetComponent<Explosion>();

			}
			explosionsBufor[i].Init();
		}

	}
	

	private Explosion GetExplosion()
	{
		// Wraps the ring: with 30 slots, index 30 goes back to 0.
		if (buforIndex >= explosionsBufor.Length)
			buforIndex = 0;
		return explosionsBufor[buforIndex++];
	}

	public void ShowExplosion(Vector3 pos, float soundVolume)
	{
		// A volume of 0 or less shows the effect silently.
		if (soundVolume>0)
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.explosion, soundVolume, 1f);
		GetExplosion().Show(pos);
	}
}
