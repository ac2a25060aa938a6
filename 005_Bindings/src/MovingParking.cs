/*
 * Once the game runs, bobs the object between pos0 and pos1 without end and swaps its second
 * material's colour. Init subscribes to OnGameRun, which enables Update; until then, Start keeps
 * the component idle.
 */
using UnityEngine;
using UnityEngine.UI;

public class MovingParking: MonoBehaviour {

	public Vector3 pos0 = new Vector3(0, 0, 0);
	public Vector3 pos1 = new Vector3(0, 0.049f, 0);

	public float speed = 1;

	private float factor;
	private float targetFactor;

	private Transform trans;

	private Material myMat;

	private Color c0;
	private Color c1;
	bool allowToSetC1;

	void	Start() 
	{
		enabled = false;
	}


	public void Init()
	{
		trans = transform;
		myMat = GetComponent<Renderer>().materials[1];
		c0 = GetComponent<Renderer>().materials[0].color;
		c1 = myMat.color;
		allowToSetC1 = true;
		GameManager.Instance.OnGameRun += HandleGameRun;
	}

	void OnDestroy()
	{
		if(GameManager.Instance)
			GameManager.Instance.OnGameRun -= HandleGameRun;
	}

	void	HandleGameRun()
	{
		enabled = true;
	}

	void	Update()
	{
		// MoveTowards lands exactly on the target, so this equality test flips direction; at speed
		// 1 each leg takes 1 s.
		if(factor == targetFactor)
		{
			if(targetFactor == 1)
				targetFactor = 0;
			else
				targetFactor = 1;
		}

		factor = Mathf.MoveTowards( factor, targetFactor, Time.unscaledDeltaTime * speed );
		trans.localPosition = Vector3.Lerp(pos0, pos1, factor);

		// The flag limits colour changes to crossings of factor 0.2.
		if(allowToSetC1)
		{
			if(factor > 0.2f)
			{ 
				allowToSetC1 = false;
				myMat.color = c1;
			}
		}
		else
		{
			if(factor < 0.2f)
			{ 
				allowToSetC1 = true;
				myMat.color = c0;
			}
		}
	}
}
