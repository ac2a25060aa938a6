/*
 * Rotates a barrier joint between a closed and an open angle and switches between red and green
 * glow sprites. Start closes it, shows red and adds a trigger box. A Train entering the trigger
 * turns the light red and schedules green after a delay that shrinks as the train gets faster, and
 * Update turns the light green once that time passes. Open and Close only set the target rotation,
 * which Update approaches every frame.
 */
using UnityEngine;

public class Szlaban : MonoBehaviour {

	public Transform joint;

	Quaternion closedRot=Quaternion.Euler(0, 0, 0);
	Quaternion openRot=Quaternion.Euler(0, 0, -90);

	Quaternion targetRot;

	public SpriteRenderer glowRed;
	public SpriteRenderer glowGreen;

    public SpriteRenderer glowRedCenter;
    public SpriteRenderer glowGreenCenter;

    public Renderer rendRed;
	public Renderer rendGreen;

	bool isOpen=false;

	/// <summary>
	/// Opening eases in by lerping with openSpeed per second, while closing turns at a constant
	/// closeSpeed degrees per second.
	/// </summary>
	float openSpeed=14;
	float closeSpeed=180;


	public void Open(){
		targetRot=openRot;
		isOpen=true;
	}


	public void Close(){
		targetRot=closedRot;
		isOpen=false;
	}



	void Start () {
		Close ();
        EnableRed();

        var c = gameObject.AddComponent<BoxCollider>();
        c.isTrigger = true;

        c.center = new Vector3(0, 3, -5);
        c.size = new Vector3(10, 5, 10);
    }
	
	// Update is called once per frame
	void Update () {

		if(Quaternion.Angle(joint.rotation,targetRot)>0.1f){
			if(isOpen)
			joint.localRotation=Quaternion.Lerp(joint.localRotation,targetRot,Time.unscaledDeltaTime*openSpeed);
			else joint.localRotation=Quaternion.RotateTowards(joint.localRotation,targetRot,Time.unscaledDeltaTime*closeSpeed);
		}

		// timeOfEnableGreen starts at 0, so the light turns green on the first Update after Start.
		if (timeOfEnableGreen <= Time.unscaledTime)
		{
			EnableGreen();
		}

		if (debugInUpdate)
		{
			Debug.LogError("Szlaban ::: IsGreen = " + IsGreen + ", timeOfEnableGreen = "+ timeOfEnableGreen+", Time.unscaledTime = "+ Time.unscaledTime +", Time.timeScale = "+Time.timeScale);
		}
	}

	public bool debug = false;
	public bool debugInUpdate = false;

	private float timeOfEnableGreen = 0f;
	private float backToGreenDelay = 0.25f;

	void OnTriggerEnter(Collider c)
	{
		if(debug)
            Debug.LogError("::: OnTriggerEnter ::: " + c.name);

        Train t = c.GetComponentInParent<Train>();

		if (t != null)
		{
			EnableRed();

		    // Delay is 0.75 − 0.005 × |speed|: a speed of 60 gives 0.45 s, and any speed of 130 or
		    // more is held at 0.1 s.
		    backToGreenDelay = (-0.005f * Mathf.Abs(t.speed) + 0.75f);
            if (backToGreenDelay < 0.1f)
                backToGreenDelay = 0.1f;

			timeOfEnableGreen = Time.unscaledTime + backToGreenDelay;
        }
	}

	/// <summary>
	/// The light state is read from glowGreen's enabled flag; EnableGreen and EnableRed return
	/// early when the light already has that state.
	/// </summary>
	public bool IsGreen
	{
		get
		{
			return glowGreen.enabled;
		}
	}

	void EnableGreen()
	{
		if (IsGreen)
			return;

		glowRed.enabled = false;
        glowRedCenter.enabled = false;
        glowGreen.enabled = true;
        glowGreenCenter.enabled = true;
    }

    void EnableRed()
	{
		if (!IsGreen)
			return;

        glowRed.enabled = true;
        glowRedCenter.enabled = true;
        glowGreen.enabled = false;
        glowGreenCenter.enabled = false;
    }
}
