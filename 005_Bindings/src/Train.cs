/*
 * Spins a train of two car chains, A and B, about its local Y axis while holding it at a fixed
 * position. InitTrain must run first: it keeps one train type among the children, trims each chain
 * to its fill amount, mirrors the object by the sign of speed, and hides trains whose chunk ID is
 * above 1. Update then turns the object by trainVelocity each frame, and a coroutine may reverse
 * that velocity over time. A level-load event shows chunks 0 and 1, and a platform-transit event
 * explodes the train of the current chunk, hiding cars one by one before deactivating the object.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Train : MonoBehaviour
{
    private Transform trans;
    private Rigidbody rigid;
    private int trainLengthA;
	private int trainLengthB;
    private Transform trainA;
    private Transform trainB;
    private Vector3 trainVelocity;
    private Vector3 startPos;
    private Transform[] childsA;
	private Transform[] childsB;
	private MeshRenderer[] meshRendsA;
	private MeshRenderer[] meshRendsB;

    public bool enabledTrain = false;
    private GameObject[] trainTypes;
    /// <summary>
    /// Indexed by trainTypeID, so types 1 and 3 are two-way: they keep their chain's last car and
    /// may reverse direction.
    /// </summary>
    private bool[] twoWays = new []{false, true, false, true};

    public float speed;
    private int myChunkID;
    private int trainTypeID;
    private bool waitingForA = false;
    private bool waitingForB = false;
	// Use this for initialization
	void Start ()
    {
        LevelManager.Instance.OnLevelLoadIsDone += HandleGameRun;
        GameManager.Instance.OnStartTransitToAnotherPlatform += HandleTransitToAnotherPlatform;
    }

    private void OnDestroy()
    {
        if(GameManager.Instance)
        {
            LevelManager.Instance.OnLevelLoadIsDone -= HandleGameRun;
            GameManager.Instance.OnStartTransitToAnotherPlatform -= HandleTransitToAnotherPlatform;
        }
    }

    private void HandleGameRun()
    {
        // Only chunks 0 and 1 escape the hiding at the end of InitTrain, so they are the ones
        // shown once the level has loaded.
        if (myChunkID == 0 || myChunkID == 1)
        {
            EnableTrainObject();
        }
    }
      
    private void HandleTransitToAnotherPlatform()
    {
        if (LevelManager.currentLevelChunkID == myChunkID)
        {
            Explode();
        }
    }

    /// <summary>
    /// Expects child trainTypeID to have chain A at child 0 and chain B at child 1. A fill amount
    /// of 0 or less removes that whole chain.
    /// </summary>
    public void InitTrain(int chunkID, float _speed, float fillAmountTrainA, float fillAmountTrainB, int _trainTypeID)
    {
        speed = _speed;
        trainTypeID = _trainTypeID;
        rigid = GetComponent<Rigidbody>();
        trans = transform;
        startPos = trans.position;

        trainTypes = new GameObject[trans.childCount];

        for (int i = 0; i < trans.childCount; i++)
        {
            trainTypes[i] = trans.GetChild(i).gameObject;
        }

        // A negative trainTypeID matches no child, so every type is destroyed here before the
        // check below removes the train itself.
        for (int i = 0; i < trainTypes.Length; i++)
        {
            if (i == trainTypeID)
            {
                trainTypes[i].SetActive(true);
                trainA = trainTypes[i].transform.GetChild(0);
                trainB = trainTypes[i].transform.GetChild(1);
            }
            else
            {
                trainTypes[i].SetActive(false);
                Destroy(trainTypes[i]);
            }
        }



        if (trainTypeID < 0)
        {
            gameObject.SetActive(false);
            Destroy(gameObject);
            return;
        }



        // A removed chain leaves its length at 0, so GetTrainsLength counts only the chains that
        // were kept.
        if (fillAmountTrainA > 0)
        {
            trainLengthA = trainA.childCount;
        }
        else
        {
            trainA.gameObject.SetActive(false);
            Destroy(trainA.gameObject);
        }
        if(fillAmountTrainB > 0)
        {
            trainLengthB = trainB.childCount;
        }
        else
        {
            trainB.gameObject.SetActive(false);
            Destroy(trainB.gameObject);
        }

        enabledTrain = true;

        myChunkID = chunkID;

        // A negative speed mirrors the object on X, so the cars face the way the object turns.
        if (speed > 0)
        {
            trans.localScale = Vector3.one;
        }
        else
        {
            trans.localScale = new Vector3(-1, 1, 1);
        }

        if(fillAmountTrainA > 0)
        {
            childsA = new Transform[trainLengthA];
            meshRendsA = new MeshRenderer[trainLengthA];
            // Example: fill 0.5 on 10 cars gives ens 5, so cars 0 to 5 stay and 6 to 9 are
            // destroyed. RoundToInt sends halves to the even number, so 0.25 on 10 gives 2. For a
            // two-way type, slot 5 instead gets the last car, which stays active through the else
            // branch.
            int ens = Mathf.RoundToInt(fillAmountTrainA * trainLengthA);

            for (int i = 0; i < trainLengthA; i++)
            {
                childsA[i] = trainA.GetChild(i);
                meshRendsA[i] = childsA[i].GetComponent<MeshRenderer>();

                if (i <= ens)
                {
                    if(twoWays[trainTypeID])
                    {
                        if (i == ens && i < childsA.Length - 1)
                        {
                            Transform t = childsA[i];

                            // For two-way types, the car at index ens is replaced by the chain's
                            // last child. Its rotation is set so it keeps the same relative angle
                            // to the car before it as it had to the second-to-last car in the
                            // prefab; at index 0, with no car before it, it takes the replaced
                            // car's rotation. When ens is the last child, it stays as it is.
                            Transform t1 = trainA.GetChild(childsA.Length - 2);
                            Transform t2 = trainA.GetChild(childsA.Length - 1);

                            Quaternion q = t1.rotation * Quaternion.Inverse(t2.rotation);
                            t2.rotation = i > 0 ? childsA[i - 1].rotation * Quaternion.Inverse(q) : t.rotation;
                            childsA[i] = t2;
                            meshRendsA[i] =  childsA[i].GetComponent<MeshRenderer>();

                            // The replaced car is removed. The last car remains referenced in both
                            // slot ens and the final slot.
                            Destroy(t.gameObject);
                        }
                    }
                    childsA[i].gameObject.SetActive(true);
                }
                else
                {
                    if(twoWays[trainTypeID])
                    {
                        if (i == childsA.Length - 1)
                        {
                            childsA[i].gameObject.SetActive(true);
                            continue;
                        }
                    }
                    // Destroyed slots become null to Unity, so later loops over childsA check for
                    // null before use.
                    Destroy(childsA[i].gameObject);
                }
            }
        }

        if(fillAmountTrainB > 0)
        {
            childsB = new Transform[trainLengthB];
            meshRendsB = new MeshRenderer[trainLengthB];
            int ens = Mathf.RoundToInt(fillAmountTrainB * trainLengthB);

            for (int i = 0; i < trainLengthB; i++)
            {
                childsB[i] = trainB.GetChild(i);
                meshRendsB[i] = childsB[i].GetComponent<MeshRenderer>();
                // Hides cars beyond ens right away, because Destroy only removes them at the end
                // of the frame.
                childsB[i].gameObject.SetActive(i <= Mathf.RoundToInt(fillAmountTrainB * trainLengthB));
                if (i <= ens)
                {
                    if (twoWays[trainTypeID])
                    {
                        if (i == ens && i < childsB.Length - 1)
                        {
                            Transform t = childsB[i];
                            Transform t1 = trainB.GetChild(childsB.Length - 2);
                            Transform t2 = trainB.GetChild(childsB.Length - 1);

                            Quaternion q = t1.rotation * Quaternion.Inverse(t2.rotation);
                            t2.rotation = i > 0 ? childsB[i - 1].rotation * Quaternion.Inverse(q) : t.rotation;
                            childsB[i] = t2;
                            meshRendsB[i] = childsB[i].GetComponent<MeshRenderer>();

                            Destroy(t.gameObject);
                        }
                    }
                    childsB[i].gameObject.SetActive(true);
                }
                else
                {
                    if (twoWays[trainTypeID])
                    {
                        if (i == childsB.Length - 1)
                        {
                            childsB[i].gameObject.SetActive(true);
                            continue;
                        }
                    }
                    Destroy(childsB[i].gameObject);
                }
            }
        }

        // Transform.Rotate reads this as degrees per second around local Y, scaled by deltaTime in
        // Update.
        trainVelocity = new Vector3(0, speed, 0);

        // Trains in chunks above 1 stay hidden until EnableTrainObject is called.
        if(myChunkID > 1)
        {
            DisableTrainObject();
        }
        else
        {
            EnableDirectionChangeIfCan();
        }
    }

    private void EnableDirectionChangeIfCan()
    {
        // Runs only for two-way types from level 19 on. The coroutine is started by name, so
        // stopping it first prevents two copies from fighting over trainVelocity.
        if (twoWays[trainTypeID] && LevelManager.currentLevelID >= 19)
        {
            StopCoroutine("ChangeDirectionCor");
            StartCoroutine("ChangeDirectionCor");
        }
    }

    /// <summary>
    /// Waits 3 to 9 seconds, eases trainVelocity to the reverse of its starting value, waits again,
    /// then eases it back, and repeats. velocity0 is the velocity at the moment the coroutine
    /// starts.
    /// </summary>
    IEnumerator ChangeDirectionCor()
    {
        Vector3 velocity0 = trainVelocity;
        Vector3 velocity1 = -velocity0;
        float changeSpeed = 1f;
        while (gameObject.activeSelf)
        {
            yield return new WaitForSeconds(Random.Range(3f, 9f));
            while (true)
            {
                // Each frame closes a deltaTime share of the gap, about 63 percent per second. At
                // speed 30 the gap starts at 60, so it falls under 0.01 after roughly ln(6000),
                // about 8.7 seconds.
                trainVelocity = Vector3.Lerp(trainVelocity, velocity1, Time.deltaTime * changeSpeed);
                yield return null;
                if (Vector3.Distance(trainVelocity, velocity1) <= 0.01f)
                {
                    break;
                }
            }
            yield return new WaitForSeconds(Random.Range(3f, 9f));
            while (true)
            {
                trainVelocity = Vector3.Lerp(trainVelocity, velocity0, Time.deltaTime * changeSpeed);
                yield return null;
                if (Vector3.Distance(trainVelocity, velocity0) <= 0.01f)
                {
                    break;
                }
            }
        }
    }


    private void Update ()
    {	
		// Resetting the position each frame leaves rotation as the only motion, so nothing else
		// can move the train away from its start.
		trans.position = startPos;
        trans.Rotate(trainVelocity * Time.deltaTime);
    }

    public void Explode()
    {
        // Each chain that was set up gets its own coroutine. A flag marks it as running until it
        // has hidden all its cars.
        enabledTrain = false;
        if (childsA != null)
        {
            waitingForA = true;
            StartCoroutine(ExplodeCorA());
        }
        if (childsB != null)
        {
            waitingForB = true;
            StartCoroutine(ExplodeCorB());
        }

        StartCoroutine(WaitForDisableGameObject());
    }

    /// <summary>
    /// Works from the last slot down, skipping destroyed or already hidden cars. A two-way last car
    /// held in two slots therefore explodes only once. The pause uses real time, so it also runs
    /// while timeScale is 0.
    /// </summary>
    IEnumerator ExplodeCorA()
    {        
        for (int i = childsA.Length - 1; i >= 0; i--)
        {
            if (childsA[i] != null && childsA[i].gameObject.activeSelf)
            {
                ExplosionManager.Instance.ShowExplosion(meshRendsA[i].bounds.center , 0);
                childsA[i].gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(.1f);
            }
        }
        waitingForA = false;
    }
    IEnumerator ExplodeCorB()
    {
        for (int i = childsB.Length - 1; i >= 0; i--)
        {
            if (childsB[i] != null && childsB[i].gameObject.activeSelf)
            {
                ExplosionManager.Instance.ShowExplosion(meshRendsB[i].bounds.center, 0);
                childsB[i].gameObject.SetActive(false);
                yield return new WaitForSecondsRealtime(.1f);
            }
        }
        waitingForB = false;
    }

    /// <summary>
    /// Polls once per frame until both chain flags are clear. A chain that was never set up leaves
    /// its flag false.
    /// </summary>
    IEnumerator WaitForDisableGameObject()
    {
        while(true)
        {
            yield return null;
            if (!waitingForA && !waitingForB)
                break;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Returns the mesh center of the last active car, or Vector3.zero when no active car is found.
    /// </summary>
    private Vector3 GetPositionOfLastPieceA()
    {   
        for (int i = childsA.Length - 1; i >= 0; i--)
        {
            if (childsA[i] != null && childsA[i].gameObject.activeSelf)
            {
                if (i >= meshRendsA.Length)
                {
                    return Vector3.zero;
                }
                return meshRendsA[i].bounds.center;
            }
        }
        return Vector3.zero;
    }
    
    private Vector3 GetPositionOfLastPieceB()
    {        
        for (int i = childsB.Length - 1; i >= 0; i--)
        {
            if (childsB[i] != null && childsB[i].gameObject.activeSelf)
            {
                if (i >= meshRendsB.Length)
                {
                    return Vector3.zero;
                }
                return meshRendsB[i].bounds.center;
            }
        }
        return Vector3.zero;
    }
    
    /// <summary>
    /// Each call creates a new child helper at the last car and turns it 15 degrees about the
    /// train's axis, against the direction of spin. A zero position from the lookup makes the
    /// method return null.
    /// </summary>
    public Transform GetCoinPosHelperA()
    {
        if(trainA == null)
        {
            return null;
        }

        Transform helper = new GameObject("coinPosHelper").transform;
        helper.parent = trans;

        Vector3 lastPiece = GetPositionOfLastPieceA();
        helper.position = lastPiece;

        if(speed > 0)
        {
            helper.RotateAround(trans.position,trans.up,-15f);
        }
        else
        {
            helper.RotateAround(trans.position, trans.up, 15f);
        }
        if (lastPiece == Vector3.zero)
        {
            return null;
        }
        else
        {
            return helper;
        }
    }
    public Transform GetCoinPosHelperB()
    {
        if (trainB == null)
        {
            return null;
        }
        Transform helper = new GameObject("coinPosHelper").transform;
        helper.parent = trans;

        Vector3 lastPiece = GetPositionOfLastPieceB();
        helper.position = lastPiece;

        if (speed > 0)
        {
            helper.RotateAround(trans.position, trans.up, -15f);
        }
        else
        {
            helper.RotateAround(trans.position, trans.up, 15f);
        }
        if (lastPiece == Vector3.zero)
        {
            return null;
        }
        else
        {
            return helper;
        }
    }
    

    /// <summary>
    /// Sums the original child counts of the kept chains, not the number of cars left after
    /// trimming.
    /// </summary>
    public int GetTrainsLength()
    {
        return trainLengthA + trainLengthB;
    }

    /// <summary>
    /// Deactivation stops running coroutines, so the direction-change coroutine is restarted here.
    /// </summary>
    public void EnableTrainObject()
    {
        gameObject.SetActive(true);
        enabled = true;
        EnableDirectionChangeIfCan();
    }

    public void DisableTrainObject()
    {
        gameObject.SetActive(false);
    }
}
