/*
 * Keeps a fixed ring of particle components, made of the given scene object plus clones of it, and
 * hands them out in round-robin order; SetSprite applies one sprite to all of them.
 */
using UnityEngine;

public class FallingBallGameOverParticleManager : MonoBehaviour {
	public int buforLength = 20;
	public GameObject firstGameObjectObject;

	private GameOverParticle[] gameOverParticleBufor;
	private int buforIndex;

	private static FallingBallGameOverParticleManager instance;
	public static FallingBallGameOverParticleManager Instance{
		get{
            if(instance == null){
                instance = FindObjectOfType<FallingBallGameOverParticleManager>();
            }
			return instance;
		}
	}

	void Awake(){
		gameOverParticleBufor = new GameOverParticle[buforLength];

		for(int i = 0; i < gameOverParticleBufor.Length; i++){
			if(i == 0){
				// Slot 0 reuses the given object, so a buforLength of 20 yields 19 clones.
				gameOverParticleBufor[i] = firstGameObjectObject.GetComponent<GameOverParticle>();
			}
			else{
				gameOverParticleBufor[i] = Instantiate(firstGameObjectObject).GetComponent<GameOverParticle>();	
			}
			gameOverParticleBufor[i].Init();
		}
	}

	public GameOverParticle GetGameOverParticle(){
		// Wraps to the start, so with 20 slots the 21st call returns the first entry again,
		// whether or not it is still in use.
		if(buforIndex >= gameOverParticleBufor.Length){
			buforIndex = 0;
		}
		return gameOverParticleBufor[buforIndex++];
	}

	public void SetSprite(Sprite sprite){
		for(int i = 0; i < gameOverParticleBufor.Length; i++){
			gameOverParticleBufor[i].SetSprite(sprite);
		}
	}

}
