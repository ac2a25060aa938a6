/*
 * Reusable effect: Init caches the transform and child particle systems once, and Show places it
 * one unit below the given point, restarts every particle system and activates it.
 */
using UnityEngine;

public class Explosion : MonoBehaviour {

	private ParticleSystem[] ps;
	private Transform trans;
	
	public void Init()
	{
		trans = transform;
		ps = GetComponentsInChildren<ParticleSystem>();
	}

	public void Show(Vector3 pos)
	{
		pos.y--;
		trans.position = pos;
		for(int i=0; i<ps.Length; i++)
		{
			ps[i].Clear();
			ps[i].Play();
		}
		gameObject.SetActive(true);

	}
}
