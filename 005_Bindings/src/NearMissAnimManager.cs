/*
 * On each near miss, plays one of three horn sounds at once, then after 0.1 s of real time shows a
 * pooled text animation and adds one near miss to CurrencyManager. Start builds the pool of
 * buforLength texts from firstObject.
 */
using UnityEngine;
using System.Collections;

public class NearMissAnimManager: MonoBehaviour {

	public int buforLength = 1;
	public GameObject firstObject;

	NearMissTxtAnim[] txtsBufor;
	int buforIndex = 0;

	private static NearMissAnimManager instance;
	public static NearMissAnimManager Instance
	{
		get
		{
			if(instance == null)
			{
				instance = FindObjectOfType(typeof (NearMissAnimManager)) as NearMissAnimManager;
				if (instance == null)
				{
					Debug.LogError("[GalmeLor] NearMissAnimManager not found!");
				}
			}
			return instance;
		}
	}

	void	Start()
	{
		Transform parent = firstObject.transform.parent;
		txtsBufor = new NearMissTxtAnim[buforLength];
		Vector3 p = Vector3.zero;
		for(int i=0; i<txtsBufor.Length; ++i)
		{
			if(i==0)
			{
				txtsBufor[i] = firstObject.GetComponent<NearMissTxtAnim>();
				p = txtsBufor[i].transform.localPosition;
			}
			else
			{ 
				txtsBufor[i] = GameObject.Instantiate(firstObject).GetComponent<NearMissTxtAnim>();
				txtsBufor[i].transform.parent = parent;
				txtsBufor[i].transform.localPosition = p;
			}
		}

		for(int i=0; i<txtsBufor.Length; ++i)
		{
			txtsBufor[i].Init();
		}
	}

	NearMissTxtAnim	GetTxtAnim()
	{
		if(buforIndex>=txtsBufor.Length)
			buforIndex = 0;
		// Round-robin: with 3 entries, calls return indices 0, 1, 2, 0, and a reused text restarts
		// its animation.
		return txtsBufor[buforIndex++];
	}

	public void	ShowNearMiss()
	{
		// Stopping the pending coroutine means a second near miss within 0.1 s replaces the first,
		// so only one text and one count follow; CancelNearMiss drops both.
		StopAllCoroutines();
		switch(UnityEngine.Random.Range(0, 3))
		{ 
		case 0:
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.trainHorn1, 0.10f);
			break;
		case 1:
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.trainHorn2, 0.10f);
			break;
		case 2:
			FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.trainHorn3, 0.15f);
			break;
		}
		StartCoroutine(ShowNearMissCor());
	}

	IEnumerator	ShowNearMissCor()
	{
		yield return new WaitForSecondsRealtime(0.1f);
		GetTxtAnim().Show();
		CurrencyManager.Instance.AddNearMiss(1);
	}

	public void	CancelNearMiss()
	{
		StopAllCoroutines();
	}
}
