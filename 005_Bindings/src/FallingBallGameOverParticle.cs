/*
 * Pooled game-over piece that caches its Rigidbody2D and start local position on its first enable
 * and resets motion and position on each later enable. It then turns itself off after a whole
 * number of seconds from 2 to 7.
 */
using UnityEngine;

public class FallingBallGameOverParticle : MonoBehaviour {
	private Vector3 startLocalPos;
	private Rigidbody2D rigid;
	private Transform trans;
	private bool initialized;
	
	private void Init()
	{
        initialized = true;
		rigid = GetComponent<Rigidbody2D>();
		trans = transform;
		startLocalPos = trans.localPosition;
	}
	
	private void OnEnable()
	{
		if(!initialized){
			Init();
		}
		else{
			rigid.velocity = Vector2.zero;
			rigid.angularVelocity = 0;			
			trans.localPosition = startLocalPos;
		}
		Invoke("Disable",Random.Range(2,8));
	}
	
	private void Disable()
	{
		gameObject.SetActive(false);
	}

}
