using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Plays every child particle system at most once per loaded level.
/// </summary>
public class LevelWinParticles : MonoBehaviour {

	/// <summary>
	/// Reset to true each time a level finishes loading.
	/// </summary>
	bool allowShow = true;	// Nie jest jak do konca napisane, wiec ten bool zapewnia, ze zlote rzesie sie pokaza tylko raz na poczatku.

	public	static LevelWinParticles	Instance { get { if(instance == null)
				instance = FindObjectOfType<LevelWinParticles>();
			return instance; } }
	private static LevelWinParticles instance;

	private ParticleSystem[] particles;

	void	Start()
	{
	
		particles = GetComponentsInChildren<ParticleSystem>();

		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
	}

	void	HandleLevelLoadIsDone()
	{
		allowShow = true;
	}

	public void	Show()
	{	
		if(!allowShow)
			return;
		allowShow = false;
		for(int i=0; i<particles.Length; ++i)
		{ 
			particles[i].Play();
		}
	}
}
