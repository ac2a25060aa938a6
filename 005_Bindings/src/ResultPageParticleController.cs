/*
 * On the first Enable it caches each child's transform, start position and ParticleSystem. Every
 * Enable then activates the object and starts a loop that, after an initial delay, plays the
 * children in turn at random x positions. Disable stops that loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ResultPageParticleController : MonoBehaviour
{
    public float particleShootDelay = 0.5f;

    ParticleSystem[] particles;
    Transform[] particlesTrans;
    Vector3[] particlesTransStartPos;

    public void Enable()
    {
        if(particlesTrans == null)
        {
            particlesTrans = new Transform[transform.childCount];
            particlesTransStartPos = new Vector3[particlesTrans.Length];
            particles = new ParticleSystem[particlesTrans.Length];

            for (int a = 0; a < particlesTrans.Length; a++)
            {
                particlesTrans[a] = transform.GetChild(a);
                particlesTransStartPos[a] = particlesTrans[a].localPosition;
                particles[a] = particlesTrans[a].GetComponent<ParticleSystem>();
            }
        }

        gameObject.SetActive(true);
        StartCoroutine("ParticlesCor");
    }

    public void Disable()
    {
        StopCoroutine("ParticlesCor");
        gameObject.SetActive(false);
    }

    IEnumerator ParticlesCor()
    {
        yield return new WaitForSecondsRealtime(particleShootDelay);

        if (particles.Length == 0)
        {
            Debug.LogError("[GalmeLor] particles.Length==0 !");
            yield break;
        }

        do
        {
            //RANDOM PARTICLES POSITION
            for (int a = 0; a < particles.Length; a++)
            {
                // Random.Range with ints excludes the upper bound, so x is an even value from -6
                // to 6.
                particlesTransStartPos[a].x = Random.Range(-3, 4) * 2;
                particlesTrans[a].localPosition = particlesTransStartPos[a];
                particles[a].Play();
                // Each child waits between 0.5 and 1.5 times the delay, in real time. The loop
                // repeats while the object stays active.
                yield return new WaitForSecondsRealtime(particleShootDelay * Random.Range(0.5f, 1.5f));
            }
        } while (gameObject.activeSelf);
    }
}
