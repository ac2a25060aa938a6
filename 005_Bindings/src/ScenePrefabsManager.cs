/*
 * Builds a level from four ScenePrefab segments on Awake, chained end to end. Each has a parking
 * platform whose rails, trains, train amounts, speeds and parking fill come from the current level
 * id. Random is seeded from the level and chunk ids, so the same pair rebuilds the same layout.
 * The helpers also report the layout's center and total parking size.
 */
using UnityEngine;
using Random = UnityEngine.Random;

public class ScenePrefabsManager : MonoBehaviour
{
    bool debugMode = false;
    public Transform levelWinTrans;
    public int prefabMaxID, prefabAMaxID, prefabBMaxID, prefabCMaxID, prefabDMaxID, prefabBonusMaxID;    
    public int[] levelTypes= new int[4] { 10, 20, 30, 40 };
    public ScenePrefab[] levelPrefabs;
    public ParkIt.Platform[] levelPlatforms;
    int levelLength = 4;

    void Awake()
    {
        Transform myTrans = transform;
        // Level 3 with chunk 0 seeds 10003. The Random calls in the loop below are drawn in a
        // fixed order; reordering or adding calls changes every layout for a given seed.
        Random.InitState(LevelManager.currentLevelID + 10000 * (1 + LevelManager.currentLevelChunkID));
        ScenePrefab prevPrefab = null;
        int length = levelLength;
        levelPrefabs = new ScenePrefab[length];
        levelPlatforms = new ParkIt.Platform[length];
        for (int i = 0; i < length; i++)
        {
            GameObject prefab = Instantiate(Resources.Load("Prefabs/ScenePrefab") as GameObject, myTrans);

            ScenePrefab sp = prefab.GetComponent<ScenePrefab>();
            sp.Init(prevPrefab);
            prevPrefab = sp;
            levelPrefabs[i] = sp;
            levelPlatforms[i] = sp.GetComponentInChildren<ParkIt.Platform>();
            int trainCount = GetTrainsCount(i);

            float parkingFillAmount = GetParkingPlacesFillAmount();
            float minAmount = GetMinTrainsAmount();
            float maxAmount = GetMaxTrainsAmount();

            levelPlatforms[i].Initialize(i, GetRailsCount(i), trainCount, minAmount, maxAmount, GetMinTrainsSpeed(), GetMaxTrainsSpeed(), GetMovingPlatformState(), parkingFillAmount);
        }

        // Only the final segment's platform is marked as the last one.
        levelPlatforms[levelPlatforms.Length - 1].SetAsLastPrefab();        
    }

    int GetRailsCount(int chunkID)
    {
        
        // The very first segment of level 0 has no rails and no trains.
        if (LevelManager.currentLevelID == 0 && chunkID == 0)
            return 0;
        // Integer Random.Range excludes the maximum, so this gives 1 to 3 rails, and 2 to 3 from
        // level 10.
        if (LevelManager.currentLevelID < 10)
            return Random.Range(1, 4);        
        else
            return Random.Range(2, 4);        
    }

    int GetTrainsCount(int chunkID)
    {
        if (LevelManager.currentLevelID == 0 && chunkID == 0)
            return 0;
        
        // The upper train count grows every 10 levels, from at most 2 below level 10 to at most 5
        // from level 30.
        if (LevelManager.currentLevelID < 10)
            return Random.Range(1, 3);        
        else if (LevelManager.currentLevelID < 20)
            return Random.Range(1, 4);
        else if (LevelManager.currentLevelID < 30)
            return Random.Range(1, 5);
        else
            return Random.Range(1, 6);
    }

    float GetMinTrainsAmount()
    {
        
        // Level 20 gives 0.1 + 0.01 * 10 = 0.2; the 0.45 cap is reached at level 70.
        return Mathf.Clamp(0.1f + 0.01f * (LevelManager.currentLevelID * 0.5f), 0.1f, 0.45f);
    }

    float GetMaxTrainsAmount()
    {
        
        // Level 0 computes 0.1 but the clamp lifts it to 0.2; level 10 gives 0.45 and the 0.66 cap
        // is reached at level 16.
        return Mathf.Clamp(0.1f + 0.01f * (LevelManager.currentLevelID * 3.5f), 0.2f, 0.66f);
    }

    float GetMinTrainsSpeed()
    {
        // Level 0 gives 35; level 100 gives 35 * 1.5 = 52.5.
        return Mathf.Clamp(35f * (LevelManager.currentLevelID * 0.005f + 1f), 5f, 80f);
    }

    float GetMaxTrainsSpeed()
    {
        // Level 0 gives 35 * 1.33 = 46.55, rising to the 120 cap near level 105.
        return Mathf.Clamp(35f * ((LevelManager.currentLevelID * 0.015f + 1f) * 1.33f), 5f, 120f);
    }

    bool GetMovingPlatformState()
    {
        return false;
    }

    float GetParkingPlacesFillAmount()
    {
        if (LevelManager.currentLevelID == 0)
            return 0f;

        // Float Random.Range includes both ends, so level 2 gives a fill between 0.02 and 0.4;
        // from level 5 the upper end reaches 1.
        return Mathf.Clamp01(0.01f * Random.Range((float)LevelManager.currentLevelID, LevelManager.currentLevelID * 20f));
    }

    public Vector3 GetSceneCenterPos()
    {
        // Returns the center of the box around the platform positions, not their average.
        Bounds levelBounds = new Bounds(levelPlatforms[0].transform.position, Vector3.zero);
        for (int i = 1; i < levelPlatforms.Length; i++)
            levelBounds.Encapsulate(levelPlatforms[i].transform.position);

        return levelBounds.center;
    }

    public int GetCarsAmountInAllPlatform()
    {
        int result = 0;
        for (int i = 0; i < levelPlatforms.Length; i++)
            result += levelPlatforms[i].parking.myParkingSize;

        return result;
    }
}
