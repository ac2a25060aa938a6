/*
 * Alternates two sets of Images every frameInterval seconds of unscaled time, so it keeps running
 * while time is paused; Start shows frame0 first, and each later change flips to the other set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HandAnim : MonoBehaviour {

	public Image[] frame0;
	public Image[] frame1;
	public float frameInterval = 0.33f;

	private bool bFrame1;
	private float nextFrameChange;

	void	Start()
	{
		ChangeFrame();
	}

	void	Update()
	{
		if(nextFrameChange < Time.unscaledTime)
			ChangeFrame();
	}

	void	ChangeFrame()
	{
		if(bFrame1)
		{
			for(int i=0; i<frame0.Length; ++i)
				frame0[i].enabled = false;
			for(int i=0; i<frame1.Length; ++i)
				frame1[i].enabled = true;
		}
		else
		{
			for(int i=0; i<frame0.Length; ++i)
				frame0[i].enabled = true;
			for(int i=0; i<frame1.Length; ++i)
				frame1[i].enabled = false;
		}
		bFrame1 = !bFrame1;

		nextFrameChange = Time.unscaledTime + frameInterval;
	}
}
