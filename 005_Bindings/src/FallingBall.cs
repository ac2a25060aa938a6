/*
 * Player ball whose physics mode is driven by LevelManager and GameManager events subscribed in
 * Awake. Level load, restart, trigger wins and ContinueGame park it kinematic at a position;
 * OnGameRun releases it into dynamic physics. Each frame a circle around it pops bubbles and adds
 * points while the mouse or space is held, and otherwise marks them. Hitting an obstacle either
 * uses up the enlarged state, or spawns a game-over particle and then ends the game or destroys
 * this ball.
 */
using UnityEngine;

public class FallingBall : MonoBehaviour {

	[HideInInspector]
	public Transform trans;
	public Vector3 startPos;
	Rigidbody2D rigid;
	Collider2D collider;
	TrailRenderer trail;
	public float startCircleCastDistance = 2.33f;
	/// <summary>
	/// Radius of the bubble circle cast; Bigger sets it to either 1 or 1.5 times
	/// startCircleCastDistance.
	/// </summary>
	private float circleCastDistance = 2.33f;
	public SpriteRenderer sprite;
	[HideInInspector]
	public bool bigger = false;

	void Awake()
	{
		trans = transform;
		rigid = GetComponent<Rigidbody2D>();
		collider = GetComponent<Collider2D>();
		trail = GetComponentInChildren<TrailRenderer>();

		LevelManager.Instance.OnLevelLoadStarts += HandleLevelLoadStarts;
		LevelManager.Instance.OnLevelLoadIsDone += HandleLevelLoadIsDone;
		GameManager.Instance.OnGameRun += HandleGameRun;
		GameManager.Instance.OnGameRestart += HandleGameRestart;
		GameManager.Instance.OnGameWin += HandleGameWin;
		// Needs LevelManager and GameManager instances present by Awake; OnDestroy undoes these
		// subscriptions and the registration.
		GameManager.Instance.AddBall(this);
	}

	void HandleGameRun ()
	{
		rigid.isKinematic = false;
		rigid.interpolation = RigidbodyInterpolation2D.Interpolate;
		// Random launch offset of up to one unit on x and y.
		trans.Translate(Random.Range(-1f,1f),Random.Range(-1f,1f), 0);
		trail.enabled = true;
		trail.Clear();
	}

	void HandleGameRestart ()
	{
		ResetRigidbody();
	}

	// Use this for initialization
	void Start () {

		// A ball placed at scale 1.5 (within 0.01) starts enlarged.
		if (Vector3.Distance(trans.localScale, Vector3.one * 1.5f) < 0.01f)
			Bigger(true);
		else
			Bigger(false);
	}

	void OnDestroy ()
	{
		if (LevelManager.Instance != null) {
			LevelManager.Instance.OnLevelLoadIsDone -= HandleLevelLoadIsDone;
			LevelManager.Instance.OnLevelLoadStarts -= HandleLevelLoadStarts;
		}

		if (GameManager.Instance != null) {
			GameManager.Instance.OnGameRun -= HandleGameRun;
			GameManager.Instance.OnGameRestart -= HandleGameRestart;
			GameManager.Instance.OnGameWin -= HandleGameWin;
			GameManager.Instance.RemoveBall (this);
		}
	}

	private void ResetRigidbody(Vector3 pos)
	{
		trail.Clear();
		trail.enabled = false;

		rigid.velocity = Vector2.zero;
		rigid.angularVelocity = 0;
		trans.position = pos;
		// Transform and rigidbody are both set so visual and physics positions agree; being
		// kinematic, the ball stays put until HandleGameRun.
		rigid.position = pos;
		
		rigid.isKinematic = true;
		gameObject.SetActive(true);
	}

	public bool IsInGame()
	{
		// A parked (kinematic) or hidden ball is not counted as in play.
		if (rigid.isKinematic || !gameObject.activeSelf)
			return false;
		return true;
	}

	private void ResetRigidbody()
	{
		ResetRigidbody(startPos);
	}

	private void HandleLevelLoadStarts()
	{
	}

	void HandleGameWin ()
	{
		trail.Clear();
		trail.enabled = false;
	}

	private void HandleLevelLoadIsDone()
	{
		ResetRigidbody();

		collider.enabled = true;
	}

	void OnCollisionEnter2D(Collision2D c)
	{
		GameObject go = c.gameObject;
		// Obstacles are recognised by "Obstacle" in the object name.
		if (go.name.Contains("Obstacle"))
		{
			// An enlarged ball survives one hit: the obstacle is hidden and the ball shrinks.
			if (bigger)
			{
				go.SetActive(false);
				Bigger(false);
				return;
			}

			GameOverParticle partic = FallingBallGameOverParticleManager.Instance.GetGameOverParticle();
			partic.Reset();
			partic.trans.position = trans.position;
			partic.gameObject.SetActive(true);

			// When only this ball is registered, the game ends; the ball is hidden rather than
			// destroyed so ContinueGame can bring it back, and the obstacle is destroyed. With
			// several balls, only this one is destroyed and OnDestroy unregisters it.
			if (GameManager.Instance.balls.Count == 1)
			{
				GameManager.Instance.GameOver(trans.position, this);
				gameObject.SetActive(false);
				Destroy(go);
			}
			else
			{
				Destroy(gameObject);
			}
		}

	}

	void OnTriggerEnter2D(Collider2D c)
	{
		GameObject go = c.gameObject;
		Coin coin = c.GetComponent<Coin>();

		if (coin != null)
		{
			coin.PickUp();
		}
		else if (go.name.Contains("LevelWin"))
		{
			// In a bonus level, only the last ball in play triggers the win.
			if (LevelManager.IsBonus()) {
				if (GameManager.Instance.IsLastBallInGame ())
					GameManager.Instance.GameWin ();
			} else
				GameManager.Instance.GameWin();
			// The collider stays off until HandleLevelLoadIsDone turns it back on.
			collider.enabled = false;
			ResetRigidbody();
		}
	}



	// Update is called once per frame
	void Update () 
	{
		if (Input.GetMouseButton(0) || Input.GetKey(KeyCode.Space)) 
		{
			// A cast distance of 0 makes this an overlap test of the circle at the ball's
			// position.
			RaycastHit2D[] hits = Physics2D.CircleCastAll(trans.position, circleCastDistance, trans.position, 0f);
			foreach (RaycastHit2D hit in hits) 
			{
				FallingBallBubble b = hit.collider.GetComponent<FallingBallBubble>();
				if (b != null) 
				{
					b.Disable();
					PointsManager.Instance.AddPoint();
				}
			}
			
		} 
		else 
		{
			RaycastHit2D[] hits = Physics2D.CircleCastAll(trans.position, circleCastDistance, trans.position, 0f);
			foreach (RaycastHit2D hit in hits) {
				FallingBallBubble b = hit.collider.GetComponent<FallingBallBubble>();
				if (b != null) {
					b.Mark ();
				}
			}
		}

	}

	public void Bigger(bool enable = true)
	{
		bigger = enable;
		if (enable)
		{
			trans.localScale = Vector3.one * 1.5f;
			// With the default 2.33 the radius becomes 3.495.
			circleCastDistance = startCircleCastDistance*1.5f;
		}
		else
		{
			trans.localScale = Vector3.one;
			circleCastDistance = startCircleCastDistance;
		}
	}

	public void ContinueGame(Vector3 gameOverPos)
	{
		// The ball reappears parked at the game-over point and stays kinematic until the next
		// OnGameRun.
		ResetRigidbody(gameOverPos);
	}
	
}
