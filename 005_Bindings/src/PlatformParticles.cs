/*
 * Plays a fireworks sound and then switches on this object's child effects one by one in random
 * order. Awake caches every child and hides them all, so the effects start off until ShowParticles
 * runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlatformParticles : MonoBehaviour
{
    private GameObject[] particlesObjs;

	private void Awake ()
    {
        particlesObjs = new GameObject[transform.childCount];
        for (int i = 0; i < particlesObjs.Length; ++i)
        {
            particlesObjs[i] = transform.GetChild(i).gameObject;
            particlesObjs[i].SetActive(false);
        }
	}
	
	
    public void ShowParticles()
    {
        if (LevelManager.currentLevelChunkID < 3)
        {
            // Chunks 0 and 2 play fireworks1 at set volume and pitch, chunk 1 plays fireworks2; a
            // negative ID gives a negative remainder, matches no case and plays nothing.
            switch (LevelManager.currentLevelChunkID % 2)
            {
                case 0:
                    FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks1, 0.8f, 1f);
                    break;
                case 1:
                    FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks2);
                    break;
            }
        }
        else
        {
            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.fireworks2);
        }

        StartCoroutine(ShowParticlesCor());
    }


    /// <summary>
    /// Each pass turns on one more hidden effect, so all of them are on after as many passes as
    /// there are children.
    /// </summary>
    IEnumerator ShowParticlesCor()
    {
        for (int i = 0; i < particlesObjs.Length; ++i)
        {
            int random;
            // Rerolls until it finds an inactive effect; stops once every effect is on.
            if (System.Array.TrueForAll(particlesObjs, p => p.activeSelf))
                yield break;
            do
            {
                random = Random.Range(0, particlesObjs.Length);
            } while (particlesObjs[random].activeSelf);

            particlesObjs[random].SetActive(true);
            // Real-time wait, so the 0.2 second spacing holds even when Time.timeScale is changed
            // or zero.
            yield return new WaitForSecondsRealtime(0.2f);
        }
    }
}
