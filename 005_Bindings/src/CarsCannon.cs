/*
 * Runs the car-shooting loop. Start builds a fixed pool of Car objects, and a queue of cars lines
 * up behind the current platform's spawn point. Each tap or held press launches the head of the
 * queue toward the platform's next parking place. Handlers subscribed in Start to LevelManager and
 * GameManager events reset the pool, roll back crashed cars or stop shooting. When the car aimed
 * at the last parking place parks, ExitAllCars moves to the next chunk, drives the waiting cars
 * out in a coroutine and rebuilds the queue. Most lookups index levelPlatforms with
 * LevelManager.currentLevelChunkID, so that ID and currentScenePrefabsManager must be valid before
 * shooting.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class CarsCannon : MonoBehaviour
{	
    /// <summary>
    /// Cached singleton reference, filled lazily by Instance.
    /// </summary>
    private static CarsCannon instance = null;	
	
    public float carsSpeed = 50;
    /// <summary>
    /// Realtime seconds between cars sent out one by one in ExitAllCarsCor.
    /// </summary>
    public float exitCarsInterval = .33f;
    /// <summary>
    /// Cooldown in seconds between shots; ShootCar adds it to Time.time to get nextShowTime.
    /// </summary>
    public float shotInterval = .15f;

    /// <summary>
    /// Number of queue slots; ResetAllCarsAndInitQueueAtLevelLoadIsDone fills every one of them.
    /// </summary>
    public int carsQueueCount = 10;
    /// <summary>
    /// World units between queued cars along the spawn point's backward direction, so slot i sits i
    /// * 5.5 units behind the spawn point by default.
    /// </summary>
    public float queueCarDistance = 5.5f;
    /// <summary>
    /// Pool size. When every pooled car is used or queued, GetCarNotQueuedAndNotUsed returns null.
    /// </summary>
    public int buforLength = 32;
    /// <summary>
    /// Scene car that fills pool slot 0 directly; every other slot holds a clone of it.
    /// </summary>
    public GameObject firstCarObject;
    private Car[] carsBufor;
    /// <summary>
    /// Round-robin cursor used only by GetCar.
    /// </summary>
    private int buforIndex = 0;

    /// <summary>
    /// One of these is picked at random for wowTxtText each time a non-last chunk is completed.
    /// </summary>
    private string[] wowTxts = new string[] {
        "Wow!", "Good!", "Great!", "Superb!", "Awesome", "Amazing"
    };

    public Text wowTxtText;
    public GuiRectAnim wowTxtAnim;
    
    /// <summary>
    /// Slot 0 is the next car to be shot. All slots are null after ClearCarsQueue until
    /// FillQueueIfNeed or AddToNextQueue fills them.
    /// </summary>
    private Car[] carsQueue;
    /// <summary>
    /// Minimum realtime seconds from the start of ExitAllCarsCor to EndTransitToAnotherPlatform.
    /// </summary>
    public float maxEndTransitDelay = 1.5f;
    /// <summary>
    /// Makes the first HandleLevelLoadIsDone skip enabling input, because Start enables it itself
    /// after the main menu.
    /// </summary>
    private bool bypasFirst = true;

    // -------------------------------------------------------------------------------
    // Properties:
    // ---------------------------------------------------
    public static CarsCannon Instance                                   // Instancja klasy
    {
        // On first access, finds a CarsCannon in the scene and caches it. When none exists, it
        // logs an error and returns null.
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(CarsCannon)) as CarsCannon;

                if (instance == null)
                {
                    Debug.LogError("[GalmeLor] CarsCannon not found!");
                }
            }
            return instance;
        }
    }

    private ScenePrefabsManager currentScenePrefabsManager;
    
    /// <summary>
    /// Szlaban of the current chunk's platform. It is null before the scene manager is found, or
    /// once the chunk ID reaches the platform count.
    /// </summary>
    private Szlaban CurrentSzlaban {
        get {
            if (currentScenePrefabsManager == null)
                return null;

            if (LevelManager.currentLevelChunkID >= currentScenePrefabsManager.levelPlatforms.Length)
                return null;

            return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].szlaban;
        }
    }

    /// <summary>
    /// Same null rules as CurrentSzlaban, but returns the current platform's transform.
    /// </summary>
    public Transform CurrentCameraTarget {
        get {
            if (currentScenePrefabsManager == null)
                return null;

            if (LevelManager.currentLevelChunkID >= currentScenePrefabsManager.levelPlatforms.Length)
                return null;

            return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].transform;
        }
    }

    /// <summary>
    /// Transform of the platform after the current one, or null when the current one is the last.
    /// </summary>
    public Transform NextCameraTarget {
        get {
            if (LevelManager.currentLevelChunkID + 1 < currentScenePrefabsManager.levelPlatforms.Length)
                return currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 1].transform;
            else
                return null;
        }
    }

    /// <summary>
    /// True once the chunk ID has passed the final index; with 5 platforms, it is true at ID 5.
    /// </summary>
    public bool LastChunk ()
    {
        return LevelManager.currentLevelChunkID >= currentScenePrefabsManager.levelPlatforms.Length;
    }

    private bool _allowInput;
    private float nextShowTime;
    
    /// <summary>
    /// Counts cars shot in this level. On continue, crashedCars is handed to RollbackParkingPlace,
    /// subtracted from this count and then zeroed.
    /// </summary>
    private int parkedCars;
    public int crashedCars;
    // -------------------------------------------------------------------------------
    // Cicle of life:
    // ------------------------------------------    
    public Car GetCar ()
    {
        if (buforIndex >= carsBufor.Length)
            buforIndex = 0;

        return carsBufor[buforIndex++];
    }

    /// <summary>
    /// Linear scan for the first pooled car that is neither flagged used nor held in the queue.
    /// </summary>
    Car GetCarNotQueuedAndNotUsed ()
    {
        for (int i = 0; i < carsBufor.Length; i++)
        {
            if (!carsBufor[i].used && !IsInQueue(carsBufor[i]))
            {
                return carsBufor[i];
            }
        }

        Debug.LogError("[GalmeLor] GetCarNotQueued ::: BŁĄD: All cars in bufor are in queue?!");

        return null;
    }

    /// <summary>
    /// Runs as a coroutine: it builds the pool, subscribes the handlers, then steps from loading
    /// screen to main menu. The waits use realtime, so Time.timeScale does not stretch them.
    /// </summary>
    private IEnumerator Start ()
    {
        BoardManager.Instance.ShowBoard(BoardManager.Board.loadingScreen);

        carsBufor = new Car[buforLength];

        for (int i = 0; i < carsBufor.Length; i++)
        {
            if (i == 0) {
                // Slot 0 reuses the scene object; the other slots are instantiated copies parented
                // under this cannon.
                carsBufor[i] = firstCarObject.GetComponent<Car>();
            }
            else {
                carsBufor[i] = Instantiate(firstCarObject).GetComponent<Car>();
                carsBufor[i].transform.parent = transform;
            }
        }

        // Every car, including the original, is initialised and then force-reset to a disabled
        // state.
        for (int i = 0; i < carsBufor.Length; i++) {
            carsBufor[i].Init();
            carsBufor[i].Disable(true);
        }

        carsQueue = new Car[carsQueueCount];
        
        LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
        LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
        LevelManager.Instance.OnLevelUnload += HandleLevelUnload;

        GameManager.Instance.OnStartTransitToAnotherPlatform += HandleStartTransitToAnotherPlatform;
        GameManager.Instance.OnGameContinue += HandleGameContinue;
        GameManager.Instance.OnGameOver += HandleGameOver;
        GameManager.Instance.OnGameWin += HandleGameWin;

        yield return new WaitForSecondsRealtime(0.1f);

        // Calls the load-start handler directly, so the pool gets random unlocked bodies before
        // the menu appears.
        HandleLevelLoadStarts();

        // Wait for fade in to end
        yield return new WaitForSecondsRealtime(1.1f);
        

        BoardManager.Instance.ShowBoard(BoardManager.Board.mainMenu);

        yield return new WaitForSecondsRealtime(0.1f);

        // The || short-circuits: the daily bonus is only tried while the main menu is current.
        // Input is enabled here only when the bonus was not shown.
        if (!BoardManager.Instance.CurrentBoardIs(BoardManager.Board.mainMenu) || !DailyBonusManager.Instance.TryToShowDailyBonus())
        {
            yield return new WaitForSecondsRealtime(0.5f);
            allowInput = true;
        }
    }

    private void HandleGameWin ()
    {
        shootCarPitch = 1;
        // The win effect always plays on the final platform, whatever chunk ID is current.
        currentScenePrefabsManager.levelPlatforms[currentScenePrefabsManager.levelPlatforms.Length - 1].platformParticles.ShowParticles();
    }

    private void HandleLevelLoadStarts()
    {
        ShopManager.Instance.UpdateUnlockedItems();

        SetRandomCarBodys();
    }

    public void SetRandomCarBodys ()
    {
        // Uses buforLength, which equals carsBufor.Length because Start sizes the pool from it.
        for (int i = 0; i < buforLength; i++)
        {
            carsBufor[i].SetCarBody(ShopManager.Instance.GetUnlockedRandomCarID());
        }
    }

    private void HandleGameContinue()
    {
        // Frees as many parking places on the current platform as cars crashed.
        currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.RollbackParkingPlace(crashedCars);

        // Drops any pending last-car hook, so a car parked after continuing does not trigger
        // ExitAllCars.
        ClearOnCarParkEvent();

        // For example, 8 shot and 2 crashed leaves 6.
        parkedCars -= crashedCars;
        crashedCars = 0;

        // Input returns only after the one-second delay in EnableAllowInputCor.
        StartCoroutine("EnableAllowInputCor");
    }

    private void HandleGameOver()
    {
        allowInput = false;

        shootCarPitch = 1;

        ClearOnCarParkEvent();

        // Cancels a delayed shot scheduled by Update, so no car fires after game over.
        CancelInvoke("ShootCar");

        ComboController.Instance.ResetCombo();
    }

    private void ClearOnCarParkEvent ()
    {
        for (int i = 0; i < carsBufor.Length; i++)
        {
            carsBufor[i].OnCarPark -= ExitAllCars;
        }
    }

    private void HandleLevelLoadIsDone()
    {
        parkedCars = 0;
        crashedCars = 0;

        // Looked up again for each loaded level. It must be set before the reset below, because
        // placing the queue reads its platforms.
        currentScenePrefabsManager = FindObjectOfType<ScenePrefabsManager>();

        ResetAllCarsAndInitQueueAtLevelLoadIsDone();

        // The first call comes during startup, where Start enables input itself.
        if (bypasFirst)
        {
            bypasFirst = false;
            return;
        }

        StartCoroutine("EnableAllowInputCor");
    }

    /// <summary>
    /// Started by name in two places. It enables input after one realtime second.
    /// </summary>
    private IEnumerator EnableAllowInputCor ()
    {
        yield return new WaitForSecondsRealtime(1f);
        allowInput = true;
    }

    private void HandleStartTransitToAnotherPlatform()
    {
        allowInput = false;
    }

    private void HandleLevelUnload()
    {
        for (int i = 0; i < carsBufor.Length; i++)
        {
            // Force-disables every pooled car when the level unloads.
            carsBufor[i].Disable(forceReset: true);
        }

        Skidmarks.Instance.ClearSkidmarks();
    }
    
    public bool allowInput
    {
        get
        {
            return _allowInput;
        }
        set
        {
            _allowInput = value;
        }
    }

    /// <summary>
    /// Pitch of the shot sound. It rises by 0.025 per shot and resets to 1 on release, game over
    /// and win, so the fourth shot plays at 1.075.
    /// </summary>
    private float shootCarPitch = 1;

    void Update ()
    {
        // Nothing runs during a platform transition, not even closing the Szlaban.
        if (GameManager.Instance.transitionToAnotherPlatform)
            return;
        
        // Releasing closes the Szlaban even while shooting is disabled.
        if (Input.GetMouseButtonUp(0) && CurrentSzlaban != null)
        {
            CurrentSzlaban.Close();
        }

        if (!allowInput || !GameManager.Instance.gameIsRunning)
            return;

        // While a banner is shown, presses in the bottom 8% of the screen are ignored.
        // Input.mousePosition.y counts from the bottom, so on a 1920-pixel-high screen that means
        // y up to 153.6.
        if (Input.GetMouseButtonDown(0))
        {
            if (!BannerController.Instance.BannerIsShown || Input.mousePosition.y > Screen.height * .08f)
            {
                // If the cooldown has passed, the car is shot now. Otherwise it is scheduled for
                // the remainder: with nextShowTime 10.15 and Time.time 10.05, it fires in 0.1 s.
                if (nextShowTime < Time.time)
                {
                    ShootCar();
                    return;
                }
                else
                {
                    CancelInvoke("ShootCar");
                    Invoke("ShootCar", nextShowTime - Time.time);
                    return;
                }
            }
        }

        // Holding the button repeats shots once per shotInterval, with the same banner exclusion.
        if (Input.GetMouseButton(0))
        {
            if (nextShowTime < Time.time)
            {
                if (!BannerController.Instance.BannerIsShown || Input.mousePosition.y > Screen.height * .08f)
                {
                    ShootCar();
                    return;
                }
            }
        }

        // Fixed 23.05.2021 - rollback ComboController state, after release input
        if (Input.GetMouseButtonUp(0))
        { 
            shootCarPitch = 1;
            ComboController.Instance.ResetCombo();
        }
    }

    public void ShootCar()
    {
        // Sets the cooldown and cancels any scheduled shot first, so a direct shot and a delayed
        // shot do not both fire.
        nextShowTime = Time.time + shotInterval;
        CancelInvoke("ShootCar");

        Transform targetParkingPlaceTrans = null;
        
        // A failed lookup is logged with the chunk ID. Both that case and a null target skip the
        // shot entirely.
        try {
            targetParkingPlaceTrans = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.GetTargetParkingPlaceTrans();
        } catch (Exception e) {
            Debug.LogError("[GalmeLor] exception: " + e.Message + ", currentLevelChunkID = " + LevelManager.currentLevelChunkID);
        }

        if (targetParkingPlaceTrans != null)
        {
            // Takes the queue head and shifts the rest forward.
            Car car = GetFirstCarFromQueue();

            CurrentSzlaban.Open();

            car.Go(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint,
                       targetParkingPlaceTrans,
                       carsSpeed);

            // Checked before SwitchToNextParkingPlace. When the car is aimed at the last place,
            // input stops and ExitAllCars waits for that car to park.
            if (currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.LastParkingPlace())
            {
                allowInput = false;
                car.OnCarPark += ExitAllCars;
            }

            currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].parking.SwitchToNextParkingPlace();

            parkedCars++;

            FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.shootCar, 1f, shootCarPitch);

            // The pitch keeps rising until a reset happens elsewhere.
            shootCarPitch += 0.025f;

            ComboController.Instance.AddCombo();

            if (FallingBallSfxManager.Instance.vibrationEnabled)
            {
                ParkIt.Vibration.PlaySlightVibe();
            }
        }
    }

    /// <summary>
    /// Returns one less than the cars shot unless the game is won; 10 shot without a win gives 9.
    /// </summary>
    public int GetParkedCars()
    {
        if (GameManager.Instance.gameWin)
            return parkedCars;
        else
            return parkedCars - 1;
    }

    /// <summary>
    /// Runs once, when the car aimed at the last parking place parks; it unsubscribes itself first.
    /// It then starts the transition and shows praise on non-last chunks before emptying the queue
    /// and starting the exit coroutine.
    /// </summary>
    private void ExitAllCars (Car car)
    {
        car.OnCarPark -= ExitAllCars;

        // Pre-enables the platform two chunks ahead, plus its coins; from chunk 1 with 5
        // platforms, chunk 3 is enabled.
        if (LevelManager.currentLevelChunkID + 2 < currentScenePrefabsManager.levelPlatforms.Length)
        {
            currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 2].EnableObjects();
            CoinsController.Instance.EnableCoins(LevelManager.currentLevelChunkID + 2);
        }

        GameManager.Instance.StartTransitToAnotherPlatform();

        if (!currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].IsLastChunk())
        {
            currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].platformParticles.ShowParticles();

            wowTxtText.text = wowTxts[UnityEngine.Random.Range(0, wowTxts.Length)];
            wowTxtAnim.Show();
        }

        // Empties every slot, so the waiting cars can be placed again by AddToNextQueue and
        // FillQueueIfNeed.
        ClearCarsQueue();

        StartCoroutine(ExitAllCarsCor());
    }

    private IEnumerator ExitAllCarsCor ()
    {
        int counter = 0;
        float startTransitTime = Time.unscaledTime;

        // Only when another platform follows; otherwise the coroutine just switches chunk.
        if (LevelManager.currentLevelChunkID + 1 < currentScenePrefabsManager.levelPlatforms.Length)
        {
            Car carWaitingForLeave = null;

            // Both points are read before SwitchToNextChunk: the exit of the finished platform and
            // the spawn of the following one.
            Transform getOutPoint = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carOrganizer.Trans;
            Transform carSpawnPoint = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID + 1].carSpawnPoint;

            // The 7 nearest waiting cars drive out visibly, exitCarsInterval apart. Any remaining
            // cars are disabled and dropped straight into the new queue.
            int waitForCarsCount = 7;

            SwitchToNextChunk();

            while (true)
            {
                // Read after SwitchToNextChunk, so this carOrganizer belongs to the chunk
                // LevelManager now reports as current. The loop ends only when no car waits for
                // exit.
                carWaitingForLeave = GetClosestCarWaitingForExit(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carOrganizer.Trans.position);

                if (counter++ < waitForCarsCount)
                {
                    if (carWaitingForLeave == null)
                        break;

                    carWaitingForLeave.GoToExit(getOutPoint, carSpawnPoint);

                    yield return new WaitForSecondsRealtime(exitCarsInterval);
                }
                else
                {
                    if (carWaitingForLeave == null)
                        break;

                    carWaitingForLeave.Disable(forceReset: true);

                    // Goes into the first free slot of the new chunk's queue; if none is free,
                    // AddToNextQueue disables the car.
                    AddToNextQueue(carWaitingForLeave, LevelManager.currentLevelChunkID);
                }
            }
        }
        else
            SwitchToNextChunk();

        // Wait for fade out particles if dt is to short:
        float targetDt = maxEndTransitDelay - (Time.unscaledTime - startTransitTime);
        // Pads the transition to maxEndTransitDelay; if 0.9 s have elapsed, this waits 0.6 s.
        yield return new WaitForSecondsRealtime(targetDt);

        GameManager.Instance.EndTransitToAnotherPlatform();

        // Turns off the platform left behind, and its coins.
        if (LevelManager.currentLevelChunkID > 0)
        {
            currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID - 1].DisableObjects();
            CoinsController.Instance.DisableCoins(LevelManager.currentLevelChunkID - 1);
        }

        // After a win, the queue is left empty.
        if (!GameManager.Instance.gameWin)
        {
            FillQueueIfNeed();
        }

        // Input comes back only while the chunk ID is below 4. If the button is already held, the
        // Szlaban opens at once.
        if (LevelManager.currentLevelChunkID < 4)
        {
            allowInput = true;

            if (Input.GetMouseButton(0) && CurrentSzlaban != null)
            {
                CurrentSzlaban.Open();
            }
        }

        wowTxtAnim.Hide();
    }

    /// <summary>
    /// Returns the pooled car flagged waitForExit that is nearest to pos, or null when none is
    /// flagged.
    /// </summary>
    private Car GetClosestCarWaitingForExit (Vector3 pos)
    {
        float closestDist = float.MaxValue;
        int bufforId = -1;
        int k = 0;

        for (int i = 0; i < buforLength; i++)
        {
            if (carsBufor[i].waitForExit)
            {
                k++;
                float dist = Vector3.Distance(carsBufor[i].transform.position, pos);
                if (dist < closestDist)
                {
                    bufforId = i;
                    closestDist = dist;
                }
            }
        }

        if (bufforId < 0)
            return null;

        return carsBufor[bufforId];
    }

    private int GetCarWaitingForExitCount ()
    {
        int count = 0;

        for (int i = 0; i < buforLength; i++)
        {
            if (carsBufor[i].waitForExit)
            {
                count++;
            }
        }

        return count;
    }
    
    private void SwitchToNextChunk()
    {
        LevelManager.Instance.NextChunk();
    }

    public Vector3 GetSceneCenterPos ()
    {
        return currentScenePrefabsManager.GetSceneCenterPos();
    }

    /// <summary>
    /// Hides the entry road and Szlaban of platform 0.
    /// </summary>
    public void DisableRoadInForFirstPlatform()
    {
        currentScenePrefabsManager.levelPlatforms[0].roadIn.gameObject.SetActive(false);
        currentScenePrefabsManager.levelPlatforms[0].szlaban.gameObject.SetActive(false);
    }

    void ClearCarsQueue()
    {
        carsQueue = new Car[carsQueueCount];
    }

    /// <summary>
    /// Force-disables the whole pool, then fills every slot with a fresh car placed behind the
    /// current spawn point.
    /// </summary>
    void ResetAllCarsAndInitQueueAtLevelLoadIsDone ()
    {
        for (int i = 0; i < buforLength; i++)
        {
            carsBufor[i].Disable(forceReset: true);
        }

        for (int i = 0; i < carsQueueCount; i++)
        {
            Car c = GetCarNotQueuedAndNotUsed();

            carsQueue[i] = c;
            // With a spacing of 5.5, slot 3 sits 16.5 units behind the spawn point, facing the
            // spawn's rotation.
            carsQueue[i].SetInQueue(currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
                                    currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
                                    indexInQueue: i,
                                    firstCar: true);
        }
    }

    /// <summary>
    /// Compares references across all slots; null slots never match a car.
    /// </summary>
    bool IsInQueue (Car car)
    {
        for (int i = 0; i < carsQueueCount; i++)
        {
            if (carsQueue[i] == car) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Returns true when the car occupies a slot, and also when every slot is null. It returns
    /// false only when the queue holds cars but not this one.
    /// </summary>
    public bool IsInQueueOrQueueIsFull (Car car)
    {
        bool full = true;

        for (int i = 0; i < carsQueueCount; i++)
        {
            if (carsQueue[i] != null)
            {
                full = false;
                if (carsQueue[i] == car)
                {
                    return true;
                }
            }
        }
        
        return full;
    }

    Car GetFirstCarFromQueue()
    {
        // The replacement is fetched before shifting, while the head car still counts as queued,
        // so it cannot be picked again.
        Car firstCar = carsQueue[0];

        Car newCar = GetCarNotQueuedAndNotUsed();

        for (int i = 0; i < carsQueueCount; i++)
        {
            // Each car moves one slot forward with fast repositioning. The last slot gets the new
            // car, flagged firstCar.
            if (i+1 < carsQueueCount)
            {
                carsQueue[i] = carsQueue[i + 1];
                carsQueue[i].SetInQueue(  currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
                                          currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
                                          indexInQueue: i,
                                          firstCar: false,
                                          fast: true);
            }
            else
            {
                carsQueue[i] = newCar;
                carsQueue[i].SetInQueue( currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
                                         currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
                                         indexInQueue: i,
                                         firstCar: true);
            }
        }

        return firstCar;
    }

    /// <summary>
    /// Skips cars already queued and places the car in the first null slot, at the spawn point of
    /// the given chunk. When no slot is free, the car is disabled instead.
    /// </summary>
    public void AddToNextQueue(Car car, int chunkID)
    {
        if (IsInQueue(car))
            return;

        for (int i = 0; i < carsQueueCount; i++)
        {
            if (carsQueue[i] == null)
            {
                carsQueue[i] = car;
                carsQueue[i].SetInQueue(currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.forward,
                                        currentScenePrefabsManager.levelPlatforms[chunkID].carSpawnPoint.rotation,
                                        indexInQueue: i,
                                        firstCar: false);
                return;
            }
        }

        car.Disable(forceReset: true);
    }

    /// <summary>
    /// Fills each null slot with a free pooled car.
    /// </summary>
    void FillQueueIfNeed ()
    {
        for (int i = 0; i < carsQueueCount; i++)
        {
            if (carsQueue[i] == null)
            {
                Car c = GetCarNotQueuedAndNotUsed();

                if (IsInQueue(c))
                {
                    c.name += UnityEngine.Random.Range(10, 100);
                    Debug.LogError("FillQueueIfNeed ::: car " + c.name + " already is in queue!!!");
                }

                // Teleports the car to carsQueueCount + 1 spacings behind the spawn point before
                // sending it to its slot; with 10 slots and 5.5, that is 60.5 units back.
                c.transform.position = currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * (carsQueueCount + 1) * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward;

                carsQueue[i] = c;
                carsQueue[i].SetInQueue(  currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.position + queueCarDistance * i * -currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.forward,
                                          currentScenePrefabsManager.levelPlatforms[LevelManager.currentLevelChunkID].carSpawnPoint.rotation,
                                          indexInQueue: i,
                                          firstCar: false);
            }
        }
    }
}
