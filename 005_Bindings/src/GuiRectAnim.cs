/*
 * Slides a UI RectTransform between its shown local position and a hidden one, either past a
 * chosen canvas edge or by a custom offset. Awake captures the shown position and can start the
 * element hidden or begin the show slide. Show and Hide set the target through the show flag,
 * stamp the start time and enable the component. Update then lerps toward the target until it is
 * within 0.03 units, snaps to it and disables itself. The Button stays non-interactable while
 * moving, and related image anims and objects are switched along with each show or hide.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class GuiRectAnim: MonoBehaviour, IShowable {

	public AnimDirection myDirection;

	public float				speed = .5f;

	public AnimDirection oppositeDirection 
	{ 
		get
		{ 
			switch(myDirection)
			{ 
			case AnimDirection.up:
				return AnimDirection.down;
			case AnimDirection.down:
				return AnimDirection.up;
			case AnimDirection.left:
				return AnimDirection.right;
			case AnimDirection.right:
				return AnimDirection.left;
			default:
				return myDirection;
			}
		}
	}

	/// <summary>
	/// When set, the element enters from hidePosLocal but leaves toward the mirrored offset on the
	/// other side, so it crosses the view in one direction.
	/// </summary>
	public bool useOppositeExitDirection;
	public Vector2	hideOrDeltaPos;
	public bool 	hideImmediatelyAtAwake;
	public bool	 	showShowAnimAtAwake;
	public bool 	disableObjectOnHide;
	/// <summary>
	/// Makes the first Show recompute the hide position and start from it, even if show was already
	/// true.
	/// </summary>
	private bool     	fixFirstShow = true;

	public float 					zakladka = 0.01f;

	private Vector3				showPosLocal;
	private Vector3				hidePosLocal;

	private Vector3				showPos;
	private Vector3				hidePos;
	
	public bool show;

	private RectTransform trans;
	private RectTransform canvasRect;

	private float tmpTime;
	private float deltaTime;

	[HideInInspector]
	public bool 					dontChangeButton;
	private Button					myButton;

	public GuiImageAnim[] relatedImageAnims;
	public GameObject[] relatedGameObjects;
	private bool					awaked;


	void	Awake()
	{ 
		if(awaked)
			return;
		myButton = GetComponent<Button>();
		Canvas canvas = GetComponentInParent<Canvas>();

        // Without a parent Canvas the object is switched off and awaked stays false, so a later
        // Show or Hide runs Awake again.
        if (canvas == null)
        {
            gameObject.SetActive(false);
            Debug.LogError("canvas==null " + name);
            return;
        }
		canvasRect = canvas.GetComponent<RectTransform>();
		awaked = true;
		trans = GetComponent<RectTransform>();

		showPosLocal = trans.localPosition;
		hidePos = showPosLocal + (Vector3)hideOrDeltaPos;
		hidePos.z = showPosLocal.z;

		if(showShowAnimAtAwake)
		{
			UpdateHidePos();
			// The element is first placed at the hidden position, so Show slides it in from there.
			trans.localPosition = hidePos;

			Show(null);
		}
		hidePosLocal = hidePos;
		if(hideImmediatelyAtAwake)
		{
			UpdateHidePos();
			show = false;
			trans.localPosition = hidePosLocal;
			if(disableObjectOnHide)
				gameObject.SetActive(false);
		}
		// Starts idle unless the show animation runs; Update runs only after Show or Hide enables it.
		if(!showShowAnimAtAwake)
			enabled = false;
	}

	private Vector3	oppositeHidePos;
	private Vector3	oppositeHidePosLocal;
	/// <summary>
	/// Rebuilds hideOrDeltaPos from the current canvas and element sizes: half of each, each padded
	/// by zakladka. For example, canvas height 1000, element height 200, zakladka 0.01 and
	/// direction up give 1000*0.51 + 200*0.51 = 612.
	/// </summary>
	void	UpdateHidePos()
	{
		if(myDirection == AnimDirection.custom)
			return;

		hideOrDeltaPos.x = 0;
		hideOrDeltaPos.y = 0;

		switch(myDirection)
		{
		case AnimDirection.up:
			hideOrDeltaPos.y = canvasRect.rect.height * (.5f + zakladka) + trans.rect.height * (0.5f + zakladka);
			break;
		case AnimDirection.down:
			hideOrDeltaPos.y = -canvasRect.rect.height * (.5f + zakladka) - trans.rect.height * (0.5f + zakladka);
			break;

		case AnimDirection.left:
			hideOrDeltaPos.x = -canvasRect.rect.width * (.5f + zakladka) - trans.rect.width * (0.5f + zakladka);
			break;
		case AnimDirection.right:
			hideOrDeltaPos.x = canvasRect.rect.width * (.5f + zakladka) + trans.rect.width * (0.5f + zakladka);
			break;
		}
		hidePos = showPosLocal + (Vector3)hideOrDeltaPos;
		hidePosLocal = hidePos;

		if(useOppositeExitDirection)
		{
			// The mirrored offset uses the same sizes with the sign reversed, so in the example
			// above, up exits downward by 612.
			Vector2 oppositeDeltaPos = Vector2.zero;
			switch(myDirection)
			{
			case AnimDirection.down:
				oppositeDeltaPos.y = canvasRect.rect.height * (.5f + zakladka) + trans.rect.height * (.5f + zakladka);
				break;
			case AnimDirection.up:
				oppositeDeltaPos.y = -canvasRect.rect.height * (.5f + zakladka) - trans.rect.height * (.5f + zakladka);
				break;
				
			case AnimDirection.right:
				oppositeDeltaPos.x = -canvasRect.rect.width * (.5f + zakladka) - trans.rect.width * (.5f + zakladka);
				break;
			case AnimDirection.left:
				oppositeDeltaPos.x = canvasRect.rect.width * (.5f + zakladka) + trans.rect.width * (.5f + zakladka);
				break;
			}
			oppositeHidePos = showPosLocal + (Vector3)oppositeDeltaPos;
			oppositeHidePosLocal = oppositeHidePos;
		}
	}

	public void	HideImmediately()
	{
		if(myButton && !dontChangeButton)
			myButton.interactable = false;
		Hide();
		// Jumps straight to the hidden position, in local space, and stops the slide Hide started.
		trans.localPosition = hidePosLocal;
		enabled = false;
		if(disableObjectOnHide)
			gameObject.SetActive(false);
		
		if(relatedImageAnims != null)
		{
			for(int i=0; i<relatedImageAnims.Length; ++i)
				relatedImageAnims[i].Hide();
		}
		if(relatedGameObjects != null)
		{
			for(int i=0; i<relatedGameObjects.Length; ++i)
				relatedGameObjects[i].SetActive(false);
		}
	}

	/// <summary>
	/// Ignored before Awake, since Awake overwrites showPosLocal from the transform.
	/// </summary>
	public void	SetShowPosition(Vector3	pos)
	{
		if(awaked)
			showPosLocal = pos;
	}

	/// <summary>
	/// Shifts both stored positions and the transform by the same delta, so a slide in progress
	/// aims at the moved targets; before Awake only the transform moves.
	/// </summary>
	public void	EditPositions(Vector3 del)
	{
		if(awaked)
		{ 
			showPosLocal += del;
			hidePosLocal += del;
		}
		transform.Translate(del);
	}

	public void	EditHideDeltaPosition(Vector2 del)
	{ 
		hideOrDeltaPos += del;
		hidePosLocal += (Vector3)del;
	}

	public void		Show(Action onComplete = null)
	{
		if(!awaked)
			Awake();

		// On the first Show the hide position is recomputed and the element placed there; show is
		// cleared so the guard below lets this first call through.
		if(fixFirstShow)
		{
			fixFirstShow = false;
			UpdateHidePos();
			show = false;
			trans.localPosition = hidePos;
		}

		if(show)
			return;

		// With opposite exit, the last hide left the element on the far side, so it jumps back to
		// the entry side before sliding in.
		if(useOppositeExitDirection)
			trans.localPosition = hidePosLocal;

		if(myButton && !dontChangeButton)
			myButton.interactable = false;

		tmpTime = Time.realtimeSinceStartup;

		show = true;
		enabled = true;

		if(disableObjectOnHide)
			gameObject.SetActive(true);
		
		if(relatedImageAnims != null)
		{
			for(int i=0; i<relatedImageAnims.Length; ++i)
				relatedImageAnims[i].Show();
		}
		if(relatedGameObjects != null)
		{
			for(int i=0; i<relatedGameObjects.Length; ++i)
				relatedGameObjects[i].SetActive(true);
		}

		// onComplete runs here, when the slide has only been started, not when it lands.
		if(onComplete != null)
			onComplete();
	}

	public void		ShowImmediately()
	{
		if(!awaked)
			Awake();

		if(myButton && !dontChangeButton)
			myButton.interactable = true;

		show = true;

		trans.localPosition = showPosLocal;

		if(disableObjectOnHide)
			gameObject.SetActive(true);
		
		if(relatedImageAnims != null)
		{
			for(int i=0; i<relatedImageAnims.Length; ++i)
				relatedImageAnims[i].Show();
		}
		if(relatedGameObjects != null)
		{
			for(int i=0; i<relatedGameObjects.Length; ++i)
				relatedGameObjects[i].SetActive(true);
		}
	}

	public void		Hide(Action onComplete = null)
	{
		if(!awaked)
			Awake();

		if(relatedImageAnims != null)
		{
			for(int i=0; i<relatedImageAnims.Length; ++i)
				relatedImageAnims[i].Hide();
		}
		if(relatedGameObjects != null)
		{
			for(int i=0; i<relatedGameObjects.Length; ++i)
				relatedGameObjects[i].SetActive(false);
		}
		if(myButton && !dontChangeButton)
			myButton.interactable = false;

		UpdateHidePos();
		tmpTime = Time.realtimeSinceStartup;
		show = false;
		enabled = true;

		if(onComplete != null)
			onComplete();
	}

	void	Update()
	{
		// The lerp weight is the seconds since the slide began times speed, so each frame closes a
		// growing share of the gap; with speed 0.5 the weight reaches 1 after 2 s and the element
		// lands on the target.
		deltaTime = Time.realtimeSinceStartup - tmpTime;
		
		if(show)
		{
			// Within 0.03 units the slide snaps to the target and stops; only a finished show
			// makes the button interactable again.
			if(Vector3.Distance(trans.localPosition, showPosLocal) > 0.03f)
				trans.localPosition = Vector3.Lerp(trans.localPosition, showPosLocal, deltaTime * speed);
			else
			{
				trans.localPosition = showPosLocal;
				enabled = false;
				if(myButton && !dontChangeButton)
					myButton.interactable = true;
			}
		}
		else
		{
			if(useOppositeExitDirection)
			{
				if(Vector3.Distance(trans.localPosition, oppositeHidePosLocal) > 0.03f)
					trans.localPosition = Vector3.Lerp(trans.localPosition, oppositeHidePosLocal, deltaTime * speed);
				else
				{
					trans.localPosition = oppositeHidePosLocal;
					enabled = false;
					if(disableObjectOnHide)
						gameObject.SetActive(false);
				}
			}
			else
			{
				if(Vector3.Distance(trans.localPosition, hidePosLocal) > 0.03f)
					trans.localPosition = Vector3.Lerp(trans.localPosition, hidePosLocal, deltaTime * speed);
				else
				{
					trans.localPosition = hidePosLocal;
					enabled = false;
					if(disableObjectOnHide)
						gameObject.SetActive(false);
				}
			}
		}
	}


	public enum AnimDirection{ up, down, right, left, custom }
}
