/*
 * Runs a coin pickup worth 1 or 10 that spins its model and can follow a moving transform. An
 * enabled Car touching it adds coins, times that car's multiplier. It then lifts a "+N" text and
 * fades a white flash before hiding. Awake caches child renderers by child index, and Init calls
 * Awake itself, so a coin can be set up before Unity wakes it; the awaked flag makes the repeat
 * call return early. The pickup sound pitch is shared across all coins through static fields.
 */
using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour
{
    Collider coll;

    Transform trans;
    Transform fbxTrans;
    Transform txtTrans;

    TextMesh txtMesh;

    MeshRenderer x1FbxMesh;
    MeshRenderer x10FbxMesh;
    MeshRenderer x1WhiteFbxMesh;
    MeshRenderer x10WhiteFbxMesh;
    /// <summary>
    /// One material is shared by both white overlays, so fading it fades whichever overlay is
    /// shown.
    /// </summary>
    Material whiteMeshMaterial;

    Color white0;
    Color white1;

    Transform mainCameraTrans;

    public Vector3 rotSpeed;

    Vector3 txtTransStartLocalPos;
    Color txtMeshStartColor;
    Transform startParent;
    public bool used;
    public int chunkID;

    bool x10;
    bool awaked;

    /// <summary>
    /// Shared by all coins: pickups within 0.2 s of each other raise the pitch by 0.0025, and a
    /// slower pickup resets it to 1.
    /// </summary>
    static float coinSoundPitch = 1;
    static float lastPickupTime;

    Transform transformToTrack;

    void Awake ()
    {
        if (awaked)
            return;

        awaked = true;

        coll = GetComponent<Collider>();

        trans = transform;
        startParent = trans.parent;
        // Expects child 0 to be the model, holding the x1 and x10 meshes, each with a white
        // overlay as child 0; child 1 is the text.
        fbxTrans = trans.GetChild(0);
        txtTrans = trans.GetChild(1);

        x1FbxMesh = fbxTrans.GetChild(0).GetComponent<MeshRenderer>();
        x10FbxMesh = fbxTrans.GetChild(1).GetComponent<MeshRenderer>();

        x1WhiteFbxMesh = x1FbxMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
        x10WhiteFbxMesh = x10FbxMesh.transform.GetChild(0).GetComponent<MeshRenderer>();
        whiteMeshMaterial = x1WhiteFbxMesh.material;
        x10WhiteFbxMesh.material = whiteMeshMaterial;

        white1 = Color.white;
        white0 = white1;
        white0.a = 0;

        txtMesh = txtTrans.GetComponent<TextMesh>();
        txtTransStartLocalPos = txtTrans.localPosition;
        txtMeshStartColor = txtMesh.color;

        mainCameraTrans = Camera.main.transform;

        Hide();
    }

    public void ResetParent()
    {
        trans.parent = startParent;
    }
    
    /// <summary>
    /// Starts at the tracked transform's position with a random yaw. Tracking is set afterwards
    /// because the other overload clears it.
    /// </summary>
    public void Init(Transform transToTrack, bool _x10, int _chunkID)
    {
        Init(transToTrack.position, UnityEngine.Random.Range(0f, 360f), _x10, _chunkID);

        transformToTrack = transToTrack;
    }

    public void Init(Vector3 pos, float rotY, bool _x10, int _chunkID)
    {
        Awake();
        // Stops a pickup animation still running on a reused coin, so it cannot hide the coin
        // after it is placed again.
        StopCoroutine("PickUpCor");

        chunkID = _chunkID;
        x10 = _x10;
        x1FbxMesh.enabled = !x10;
        x10FbxMesh.enabled = x10;
        x1WhiteFbxMesh.enabled = false;
        x10WhiteFbxMesh.enabled = false;

        transformToTrack = null;

        fbxTrans.gameObject.SetActive(true);

        trans.position = pos;
        trans.rotation = Quaternion.Euler(0, rotY, 0);

        coll.enabled = true;
        enabled = true;

        txtTrans.localPosition = txtTransStartLocalPos;
        txtMesh.text = "";

        gameObject.SetActive(true);
        used = true;
    }

    /// <summary>
    /// The collider is disabled first, so a single pickup counts once. An x10 coin hit by a car
    /// with multiplier 3 adds 30 and shows "+30".
    /// </summary>
    public void PickUp(int carMultiplier = 1)
    {
        coll.enabled = false;

        int multiplier = 1;

        if (x10)
            multiplier *= 10;

        multiplier *= carMultiplier;

        if (Time.time - lastPickupTime < 0.2f)
            coinSoundPitch += 0.0025f;
        else
            coinSoundPitch = 1;

        lastPickupTime = Time.time;

        FallingBallSfxManager.Instance.PlaySound(FallingBallSfxManager.ClipType.coin, volume: .66f, pitch: coinSoundPitch);

        CurrencyManager.Instance.AddCoin(multiplier);

        txtMesh.text = "+" + multiplier;
        txtMesh.color = txtMeshStartColor;

        StartCoroutine("PickUpCor");

        // Cleared at once, while the animation keeps the object active until Hide.
        used = false;
    }

    /// <summary>
    /// Uses unscaled time, so it runs while the game is paused. In phase one, the text rises 12
    /// units per second until it is 13 units up, about 1.08 s. Because colorFactor starts at -1 and
    /// Color.Lerp clamps, the flash stays fully white for 1/6 s, then fades out over the next 1/6
    /// s.
    /// </summary>
    IEnumerator PickUpCor ()
    {
        whiteMeshMaterial.color = white1;

        if (x10) {
            x10FbxMesh.enabled = false;
            x10WhiteFbxMesh.enabled = true;
        }
        else {
            x1FbxMesh.enabled = false;
            x1WhiteFbxMesh.enabled = true;
        }

        Vector3 pos = txtTrans.position;
        float speed = 12f;
        float yTrigger = pos.y + 13;

        txtTrans.rotation = Quaternion.LookRotation(txtTrans.position - mainCameraTrans.position);
        float colorSpeed = 6f;

        float colorFactor = -1;

        do
        {
            pos.y += Time.unscaledDeltaTime * speed;

            txtTrans.position = pos;

            colorFactor += Time.unscaledDeltaTime * colorSpeed;

            whiteMeshMaterial.color = Color.Lerp(white1, white0, colorFactor);

            yield return null;
        }
        while (pos.y < yTrigger);

        if (x10)
            x10WhiteFbxMesh.enabled = false;
        else
            x1WhiteFbxMesh.enabled = false;

        Color targetColor = txtMeshStartColor;
        targetColor.a = 0;
        do
        {
            pos.y += Time.unscaledDeltaTime * speed;

            txtTrans.position = pos;

            // Each frame closes dt * 12 of the remaining gap toward zero alpha. The loop ends once
            // alpha falls to 0.1 or below.
            txtMesh.color = Color.Lerp(txtMesh.color, targetColor, Time.unscaledDeltaTime * speed);

            yield return null;
        }
        while (txtMesh.color.a > 0.1f);

        txtMesh.text = "";
        fbxTrans.gameObject.SetActive(false);

        Hide();
    }

    void Update ()
    {
        if (transformToTrack != null)
        {
            trans.position = transformToTrack.position;
        }

        // The spin ignores Time.timeScale.
        fbxTrans.Rotate(rotSpeed * Time.unscaledDeltaTime); // Rotate
    }

    public void Hide()
    {
        used = false;
        gameObject.SetActive(false);
    }

    void OnTriggerEnter(Collider c)
    {
        Car car = c.GetComponent<Car>();

        // Ignores non-car colliders and disabled Car components.
        if (car != null && car.enabled)
        {
            PickUp(car.CoinMultiplier);
        }
    }
}
