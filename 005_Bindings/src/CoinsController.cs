/*
 * Keeps a fixed pool of coin objects and lays them out each time a level finishes loading. Coins
 * go on fixed win spots per platform, on random train spots, and on a share of parking places that
 * grows with the level. GetCoin hands coins out in round-robin order, so a layout that needs more
 * coins than the pool holds reinitializes the earliest ones. After layout, only coins of chunks 0
 * and 1 stay active; EnableCoins and DisableCoins switch other chunks later, and level unload
 * hides the whole pool.
 */
using UnityEngine;

public class CoinsController : MonoBehaviour {

	public GameObject firstCoinObject;
	public int buforLength = 100;

	private Coin[] coinsBufor;
	private int buforIndex = 0;
	public float coinRotDelta = 40f;
	
	private static CoinsController instance;
    /// <summary>
    /// Looks up the scene instance on first use; if none exists it logs an error and returns null.
    /// </summary>
    public static CoinsController Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType(typeof(CoinsController)) as CoinsController;
                if (instance == null) 
                    Debug.LogError("[GalmeLor] CoinsController not found!"); 
            }
            return instance;
        }
    }//prop S

	void Start () {

		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

		Transform parentTrans = this.transform;
		// Slot 0 reuses the scene coin itself, and every other slot is a clone parented here at
		// that coin's local position, so buforLength must be at least 1.
		coinsBufor = new Coin[buforLength];
		Vector3 firstCoinPos = Vector3.zero;
		for (int i = 0; i < coinsBufor.Length; i++) {
			if (i == 0) {
				coinsBufor[i] = firstCoinObject.GetComponent<Coin>();
				firstCoinPos = coinsBufor[i].transform.localPosition;
			} else {
				coinsBufor[i] = Instantiate(firstCoinObject).GetComponent<Coin>();
				coinsBufor[i].transform.parent = parentTrans;
				coinsBufor[i].transform.localPosition = firstCoinPos;
			}
		}
	}

	/// <summary>
	/// Ring-buffer pick: with buforLength 100, the 101st call wraps back to slot 0.
	/// </summary>
	private Coin GetCoin() {
		if (buforIndex >= coinsBufor.Length) {
			buforIndex = 0;
		}
		return coinsBufor[buforIndex++];
	}

    private void HandleLevelLoadIsDone() {
        ScenePrefabsManager scenePrefab = FindObjectOfType<ScenePrefabsManager>();
        
		//count parking in all platforms
		int parkAmount = 0;
		for (int i = 0; i < scenePrefab.levelPlatforms.Length; i++) {
			parkAmount += scenePrefab.levelPlatforms[i].parking.currentParkingPlacesTrans.Length;
		}
		Transform[] tempParkPlaces = new Transform[parkAmount];
		int[] chunkIndexHelper = new int[parkAmount];
		int counter = 0;
		int coinsAmount = 0;

		// Each placed win or parking coin gets a rotation coinRotDelta larger than the previous
		// one, e.g. 0, 40, 80 with the default of 40.
		float rot = 0f;
		for (int i = 0; i < scenePrefab.levelPlatforms.Length; i++) {
			for (int j = 0; j < scenePrefab.levelPlatforms[i].winCoinPlaces.Length; j++) {
				GetCoin().Init(scenePrefab.levelPlatforms[i].winCoinPlaces[j].position, rot, false, i);
				rot += coinRotDelta;
				coinsAmount++;
			}
			//prepare data for park coins
			for (int j = 0; j < scenePrefab.levelPlatforms[i].parking.currentParkingPlacesTrans.Length; j++) {
				// chunkIndexHelper records which platform each flattened parking place came from,
				// for the coin's chunk ID and dollar chance later.
				chunkIndexHelper[counter] = i;
				tempParkPlaces[counter++] = scenePrefab.levelPlatforms[i].parking.currentParkingPlacesTrans[j];
			}

			//coins on train
			for (int j = 0; j < scenePrefab.levelPlatforms[i].trains1.Length; j++) {
				if (scenePrefab.levelPlatforms[i].trains1[j] != null) {
					// Each of the two train helper spots gets a coin with a 50% chance.
					if (Random.Range(0f, 1f) > 0.5f) {
						Transform tempTransA = scenePrefab.levelPlatforms[i].trains1[j].GetCoinPosHelperA();
						if (tempTransA != null) {
							GetCoin().Init(tempTransA, true, i);
						}
					}
					if (Random.Range(0f, 1f) > 0.5f) {
						Transform tempTransB = scenePrefab.levelPlatforms[i].trains1[j].GetCoinPosHelperB();
						if (tempTransB != null) {
							GetCoin().Init(tempTransB, true, i);
						}
					}
				}
			}

		}



		//random coins amounts on chunk
		float parkRatio = 0.2f;
		// Share of parking places given coins: 0.2 below level 10, 0.3 from 10, 0.4 from 20, 0.5
		// from 30; e.g. 25 places at level 12 give RoundToInt(7.5) = 8 coins.
		if (LevelManager.currentLevelID >= 30) {
			parkRatio = 0.5f;
		}
		else if (LevelManager.currentLevelID >= 20) {
			parkRatio = 0.4f;
		}
		else if (LevelManager.currentLevelID >= 10) {
			parkRatio = 0.3f;
		}
		int randomCoinAmount = Mathf.RoundToInt(parkAmount * parkRatio); // ideal value

		//set random coins in park places
		bool[] parkTempHelper = new bool[parkAmount];
		for (int i = 0; i < randomCoinAmount; i++) {
			int tempIndex = -1;
			int expHelper = 0;
			// Rejection sampling for an unused place; after 10000 tries it logs and keeps the last
			// index even if that place is already taken.
			do {
				if (expHelper++ > 10000) {
					Debug.LogError("[GalmeLor] WD exp!");
					break;
				}
				tempIndex = Random.Range(0, parkAmount);
			} while (parkTempHelper[tempIndex]);
			parkTempHelper[tempIndex] = true;

			// Dollar chance rises 10% per platform index: never on platform 0, 30% on platform 3,
			// always from platform 10.
			bool isDollar = (Random.Range(0f, 1f) < 0.1f * chunkIndexHelper[tempIndex]);

			GetCoin().Init(tempParkPlaces[tempIndex].position, rot, isDollar, chunkIndexHelper[tempIndex]);
			rot += coinRotDelta;
			coinsAmount++;
		}
		// Only coins flagged used are toggled, so pool entries not placed keep their current
		// state.
		for (int i = 0; i < coinsBufor.Length; i++) { //hide for decompress
			if (coinsBufor[i].used) {
				if (coinsBufor[i].chunkID == 0 || coinsBufor[i].chunkID == 1) {
					coinsBufor[i].gameObject.SetActive(true);
				} else {
					coinsBufor[i].gameObject.SetActive(false);
				}
			}
		}
	}
    private void HandleLevelUnload() {
        for (int i = 0; i < coinsBufor.Length; i++) {
            coinsBufor[i].Hide();
        }
    }

	/// <summary>
	/// Activates only used coins of the given chunk; DisableCoins below is the mirror.
	/// </summary>
	public void EnableCoins(int chunkID) {
		for (int i = 0; i < coinsBufor.Length; i++) {
			if (coinsBufor[i].used && coinsBufor[i].chunkID == chunkID) {
				coinsBufor[i].gameObject.SetActive(true);
			}
		}
	}

	public void DisableCoins(int chunkID) {
		for (int i = 0; i < coinsBufor.Length; i++) {
			if (coinsBufor[i].used && coinsBufor[i].chunkID == chunkID) {
				coinsBufor[i].gameObject.SetActive(false);
			}
		}
	}

}
