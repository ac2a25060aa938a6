/*
 * Runs an in-game ad layer seen through ValvitixCamera: full-screen and small banner quads whose
 * textures load from Resources, a close button, and a dimming overlay. Awake detects the device
 * from the screen size, sizes the screen quad and the pixel-to-local scale for that device and
 * orientation, and then hides everything. Callers show ads directly or through SeqAction, which
 * steps through digit sequences parsed by UpdateSequences and maps each code to an ad action.
 * Update raycasts held presses against the close button and banners, closes the layer on a hit,
 * and raises EndOfFullscreenAdEvent for the close button and the full-screen banner.
 */
using System;
using GARRILIA.Utils;
using UnityEngine;


/// <summary>
/// Ad banner layer. It survives scene loads and takes input from a raycast on ValvitixCamera.
/// </summary>
public class ValvitixBanner : MonoBehaviour
{
	private enum TYPE
	{
		FULLSCREEN,
		BANNER,
		POP_UP
	}
	public enum SEQ_TYPE
	{
		MORE_SCREEN,
		MAIN_MENU,
		BACKGROUND
	}
	
	public enum InterestitialProvider
	{
		AM = 0,
		RM = 1,	
		CB = 2,	
		PH = 3,	
		IA = 4,	
		MP = 5,	
		MM = 6,	
		BP = 7,		
		AL = 8,		
		whatever = 9,		
	}
	
	public const string FULLSCREEN_PREFIX = "FullScreen_";
	public const string BANNER_PREFIX = "Banner_";
	
	public InterestitialProvider interestitialProvider = InterestitialProvider.whatever;
	
	
	public Camera ValvitixCamera;
	
	public GameObject ValvitixFullScreenBanner;
	
	public GameObject ValvitixSmallBanner;
	public GameObject ValvitixSmallBannerTopLeftPoint;
	public GameObject ValvitixCloseButton;
	public GameObject ValvitixScreen;
	public GameObject TopLeftPoint;
	public GameObject Lights;
	
	public String ValvitixPopUpTitle = "ValvitixPopUpTitle";
	public String ValvitixPopUpText = "ValvitixPopUpText";
	
	private static ValvitixBanner instance;
	private Vector3 position;
	    
	/// <summary>
	/// Latches after the first hit during one press so a held button acts only once; it is cleared
	/// when the button is released.
	/// </summary>
	private bool buttonHitted;
	
	public bool ValvitixBannersOn = false;
	
	public bool landscapeOrientation = true;
	
	/// <summary>
	/// Reference resolution in pixels for the detected device and orientation, set by
	/// SetScreenSize; ShowSmallBannerWithSpecificPosition divides pixel rectangles by it.
	/// </summary>
	private float actWidth = IPHONE_WIDTH;
	private float actHeight = IPHONE_HEIGHT;
	
	private const float IPAD_WIDTH		= 1024.0f;
	private const float IPAD_HEIGHT		= 768.0f;
	
	private const float IPHONE_WIDTH	= 480.0f;
	private const float IPHONE_HEIGHT	= 320.0f;
	
	
	
	/// <summary>
	/// Next texture number for each kind; it starts at 1 and wraps after maxBanners or
	/// maxFullscreen.
	/// </summary>
	private int bannerCounter = 1;
	private int fullscreenCounter = 1;
	
	public const int maxFullscreen = 9;
	public const int maxBanners = 5;
	
	public String moreScreenSeqString;	//sequence of banners on the more screen
	public String backgroundSeqString;	//sequences of small screens on the background
	public String mainMenuSeqString;	//sequences of small screens on the main menu
	
	/// <summary>
	/// Parsed from the matching strings by UpdateSequences and empty until then.
	/// </summary>
	private int[] moreScreenSeq = new int[0];
	private int[] backgroundSeq = new int[0];
	private int[] mainMenuSeq = new int[0];
	
	/// <summary>
	/// Index of the next code to play in each sequence.
	/// </summary>
	private int moreScreenSeqPos = 0;
	private int backgroundSeqPos = 0;
	private int mainMenuSeqPos = 0;
	
	public enum DeviceType
	{
		IPAD2 = 0,
		IPAD3,
		IPHONE3GS,
		IPHONE4
	}
	
	public DeviceType actDeviceType;
	
	public delegate void ValvitixBannerDelegate();
	
	public event ValvitixBannerDelegate EndOfFullscreenAdEvent;
	
	void OnEndOfFullscreenAd()
	{
		if(EndOfFullscreenAdEvent != null)
		{
			EndOfFullscreenAdEvent();	
		}
	}
	
	/// <summary>
	/// Found lazily in the scene and cached. Returns null when no ValvitixBanner exists.
	/// </summary>
	public static ValvitixBanner Instance
	{
	   get
		{
			if (instance == null) 
			{
		        instance = FindObjectOfType (typeof(ValvitixBanner)) as ValvitixBanner;
		        if (instance == null) 
				{
			    	return null;
		        }
	    	}
		    return instance;
		}
	}
	
	// Use this for initialization
	void Awake () 
	{
		// Device detection has to come before SetScreenSize, which picks its sizes from
		// actDeviceType.
		DiscoverDeviceType();
		SetScreenSize();
		
		// The layer is kept across scene loads, and CloseButtonClicked then starts it with every
		// banner hidden.
		DontDestroyOnLoad(gameObject);
		CloseButtonClicked();
	
	}
	
	
	// Update is called once per frame
	void Update () 
	{
		// Raycasts on every frame the button is held, not only the first; buttonHitted keeps one
		// press from acting more than once.
		if (Input.GetMouseButton(0))
		{
			
			CreateRayCastOnButton();
			
		}//mouse button down
		else if(Input.GetMouseButtonUp(0))
		{
			// GetMouseButton is false on the release frame, so this branch runs then and rearms
			// the hit check.
			buttonHitted = false;	
		}
		
	}
	 
	
	void LoadGraphics(ValvitixBanner.TYPE actType,int number)
	{
		// The graphics are Resources textures named by type and number, e.g. "FullScreen_3" or
		// "Banner_2"; the small banner's graphic shows under its top-left point.
		GameObject banner = actType == TYPE.FULLSCREEN ? ValvitixFullScreenBanner : ValvitixSmallBanner;
		banner.GetComponent<Renderer>().material.mainTexture = Resources.Load<Texture2D>((actType == TYPE.FULLSCREEN ? FULLSCREEN_PREFIX : BANNER_PREFIX) + number);
		banner.SetActive(true);
	}
		
	
	void SetFullScreenBkg()
	{
		
	}
		
	
	public void ShowFullScreen()
	{
		BBLogger.Info("ShowFullScreen");
		// SetBanners(true) first turns every banner object off, so afterward only the full-screen
		// banner is active.
		SetBanners(true);
		// The counter cycles from 1 to maxFullscreen: after FullScreen_9, the next call loads
		// FullScreen_1.
		if(fullscreenCounter > maxFullscreen)
		{
			
			this.fullscreenCounter = 1;
		}

		this.ValvitixFullScreenBanner.SetActive(true);
		
			if(interestitialProvider == InterestitialProvider.whatever)
			{
				LoadGraphics(TYPE.FULLSCREEN, this.fullscreenCounter);
			}
			else
			{
				// A fixed provider picks its own texture by enum value plus one, so CB (2) loads
				// FullScreen_3; the counter still advances.
				LoadGraphics(TYPE.FULLSCREEN, (int)interestitialProvider + 1 );
			}
		
		this.fullscreenCounter++;
		
	}
	
	public void ShowSmallBanner()
	{
		BBLogger.Info("ShowSmallBanner");
		// Positions are pixel rectangles (left, top, width, height) in the reference resolution
		// that SetScreenSize chose for this device and orientation.
		if(landscapeOrientation)
		{
			switch(actDeviceType)
			{
				case DeviceType.IPAD2:
				case DeviceType.IPAD3:
					ShowSmallBannerWithSpecificPosition(20f,350f,728f,90f);
				
					break;
				case DeviceType.IPHONE3GS:
				case DeviceType.IPHONE4:
					ShowSmallBannerWithSpecificPosition(80f,270f,320f,50f);
				
					break;
			}
		}
		else
		{
			switch(actDeviceType)
			{
				case DeviceType.IPAD2:
				case DeviceType.IPAD3:
					ShowSmallBannerWithSpecificPosition(20f,934f,728f,90f);
				
					break;
				case DeviceType.IPHONE3GS:
				case DeviceType.IPHONE4:
					ShowSmallBannerWithSpecificPosition(0f,430f,320f,50f);
				
					break;
			}
		}
	}
	public void ShowSmallBannerWithSpecificPosition(float left,float top, float width, float height)
	{
		SetBanners(true);
		
		// The counter wraps after maxBanners, so Banner_1 to Banner_5 repeat in order.
		if(bannerCounter > maxBanners)
		{
		
			bannerCounter = 1;
		}
		
		this.ValvitixSmallBannerTopLeftPoint.SetActive(true);
		// Pixels become local units by dividing by the reference size, with top negated so it runs
		// downward: iPhone landscape (80, 270) over 480x320 gives (0.167, -0.844).
		this.ValvitixSmallBannerTopLeftPoint.transform.localPosition = new Vector3(left/actWidth,  -top/actHeight, ValvitixSmallBanner.transform.localPosition.z);
		// Width and height scale the same way: 320x50 over 480x320 gives 0.667 by 0.156.
		this.ValvitixSmallBannerTopLeftPoint.transform.localScale = new Vector3(width/actWidth,  height/actHeight, ValvitixSmallBannerTopLeftPoint.transform.localScale.z);
		this.LoadGraphics(TYPE.BANNER,this.bannerCounter);
		bannerCounter++;
		
	}
	
	public void HideSmallBanner()
	{
		BBLogger.Info("HideSmallBanner");
		SetBanners(false);
	}
	
	public void ShowPopUp()
	{
		BBLogger.Info("Valvitix ShowPopUp");
	}
	
	
	public void Sequencer()
	{
	}
	

	
	
	void SetScreenSize()
	{
		if(landscapeOrientation)
		{
			// Orthographic size 1 shows 2 world units of height, the same as the screen quad's
			// height of 2; the quad's width is the aspect ratio times 2, so an iPad gets
			// 1024/768*2 = 2.667.
			ValvitixCamera.orthographicSize = 1;
			
			switch(actDeviceType)
			{
				case DeviceType.IPAD2:
				case DeviceType.IPAD3:
					ValvitixScreen.transform.localScale = new Vector3(
        				IPAD_WIDTH / IPAD_HEIGHT * 2f,
        				2f,
        				0.1f);
					
					actWidth = IPAD_WIDTH; //1024;
					actHeight = IPAD_HEIGHT; //768;
					
					break;
					
				case DeviceType.IPHONE3GS:
				case DeviceType.IPHONE4:
					ValvitixScreen.transform.localScale = new Vector3(
        				IPHONE_WIDTH / IPHONE_HEIGHT * 2f,
        				2f,
        				0.1f);
					
					actWidth = IPHONE_WIDTH;// 480;
					actHeight = IPHONE_HEIGHT;// 320;
					
					
					break;
			}
		}
		else if(!landscapeOrientation)
		{
			// Portrait swaps the quad's axes so the long side is vertical, and it widens the view
			// to 3 units of height.
			ValvitixCamera.orthographicSize = 1.5f;
			switch(actDeviceType)
			{
				
				case DeviceType.IPAD2:
				case DeviceType.IPAD3:
					
					ValvitixScreen.transform.localScale = new Vector3(
        				2f,
        				IPAD_WIDTH / IPAD_HEIGHT * 2f,
        				0.1f);
					
					// The reference width and height swap too, so small-banner pixel positions use
					// portrait dimensions such as 768x1024.
					actWidth = IPAD_HEIGHT;// 768;
					actHeight = IPAD_WIDTH;// 1024;
					
					break;
					
				case DeviceType.IPHONE3GS:
				case DeviceType.IPHONE4:
				
					ValvitixScreen.transform.localScale = new Vector3(
        				2f,
        				IPHONE_WIDTH / IPHONE_HEIGHT * 2f,
        				0.1f);

					actWidth = IPHONE_HEIGHT;// 320;
					actHeight = IPHONE_WIDTH;// 480;
					break;
			}
		}
		
	}
	
	/// <summary>
	/// Either value turns off every banner object and the screen renderer, and only
	/// ValvitixBannersOn differs, so the show methods reactivate what they need after calling this.
	/// </summary>
	private void SetBanners(bool status)
	{
		BBLogger.Info("SetBanners: " + status.ToString());
		ValvitixBannersOn = status;
		
		ValvitixSmallBanner.SetActive(false);
		ValvitixFullScreenBanner.SetActive(false);
		
		ValvitixSmallBannerTopLeftPoint.SetActive(false);
		
		ValvitixScreen.GetComponent<Renderer>().enabled = false;
		
	}
	
	private void CloseButtonClicked()
	{
		BBLogger.Info("CloseButtonClicked");
		
		SetBanners(false);
	}
	
	/// <summary>
	/// Both branches log differently and then close the layer the same way.
	/// </summary>
	private void BannerClicked()
	{
		if(Application.isEditor)
		{
			BBLogger.Info("BannerClicked in Editor");
			CloseButtonClicked();
		} else 
		{
			BBLogger.Info("BannerClicked but not in editor");
			CloseButtonClicked();
		}
	}
	
	public void LightsOn()
	{
		// Stopping by name first keeps a single fade running; the string form is used because
		// StopCoroutine by name only stops coroutines that were started by name.
		StopCoroutine("ChangeCameraAlpha");
		StartCoroutine("ChangeCameraAlpha", true);
	}
	
	public void LightsOff()
	{
		StopCoroutine("ChangeCameraAlpha");
		StartCoroutine("ChangeCameraAlpha", false);
	}
    private System.Collections.IEnumerator ChangeCameraAlpha(bool show)
    {
		Color camColor = Color.black;
        // When fading out the lights, the overlay restarts from transparent black, whatever its
        // current alpha is.
        if(!show)
        {
			camColor.a = 0;
			// Lerp toward 0.47 only approaches that value, so the loop stops at 0.4 instead; with
			// t = deltaTime*3 at 60 fps, the first step goes from 0 to 0.0235.
			while (camColor.a<0.4f)
			{
				camColor.a = Mathf.Lerp(camColor.a, 0.47f, Time.deltaTime*3);
				Lights.GetComponent<Renderer>().material.color = camColor;
				yield return new WaitForEndOfFrame();
			}
		} 
		else
		{
			// Fading the lights back in starts from the overlay's current color.
			camColor = Lights.GetComponent<Renderer>().material.color;
			
			while (camColor.a>0)
			{
				// The target sits below zero so that alpha really reaches 0 and ends the loop, and
				// the clamp keeps it from going negative.
				camColor.a = Mathf.Lerp(camColor.a, -0.07f, Time.deltaTime*3);
				if(camColor.a<0)camColor.a = 0;
				Lights.GetComponent<Renderer>().material.color = camColor;
				yield return new WaitForEndOfFrame();
			}
		}
 	}


	/// <summary>
	/// The three strings must be set and non-null first, since SeqReader calls ToCharArray on them;
	/// positions are kept, and SeqAction wraps them if a new sequence is shorter.
	/// </summary>
	public void UpdateSequences()
	{
		moreScreenSeq = SeqReader(moreScreenSeqString);
		backgroundSeq = SeqReader(backgroundSeqString);
		mainMenuSeq = SeqReader(mainMenuSeqString);
	}
	
	private int[] SeqReader(String sequence)
	{
		char[] charSeq = sequence.ToCharArray();
		int[] intSeq = new int[charSeq.Length];
		
		for(int i = 0; i < charSeq.Length; i++)
		{
			// Each character becomes one code, so "104" gives [1, 0, 4]; a non-digit gives -1,
			// which SeqAction handles as the default case.
			intSeq[i] = (int)Char.GetNumericValue(charSeq[i]);	
		}
		
		return intSeq;
	}
	
	public void SeqAction(SEQ_TYPE actType)
	{
		switch(actType)
		{
		case SEQ_TYPE.MAIN_MENU:
			// The position wraps before use, so sequences repeat. The arrays stay empty until
			// UpdateSequences runs, and an empty sequence does nothing.
			if(mainMenuSeqPos >= mainMenuSeq.Length)
			{
				mainMenuSeqPos = 0;	
			}
			
			SeqAction(actType, mainMenuSeqPos, mainMenuSeq);
			
			// Advancing after the action means the next call plays the following code.
			mainMenuSeqPos++;
			
			break;
		case SEQ_TYPE.BACKGROUND:
			if(backgroundSeqPos >= backgroundSeq.Length)
			{
				backgroundSeqPos = 0;	
			}
					
			SeqAction(actType, backgroundSeqPos, backgroundSeq);
			
			backgroundSeqPos++;
				
			break;
		case SEQ_TYPE.MORE_SCREEN:
			if(moreScreenSeqPos >= moreScreenSeq.Length)
			{
				moreScreenSeqPos = 0;	
			}
			
			SeqAction(actType, moreScreenSeqPos, moreScreenSeq);
			
			moreScreenSeqPos++;
			
			break;
		}
		
	}
	
	private void SeqAction(SEQ_TYPE actType, int actPos, int[] intSeq)
	{
		// Only an empty sequence reaches this guard, because the public overload has already
		// wrapped the position.
		if(actPos >= intSeq.Length)
			return;
		// Codes 1, 4 and any unlisted value show the full-screen ad, but 4 and unlisted values
		// skip it on the more screen; 2 calls ShowPopUp, and 0, 3 and 5 only log.
		switch(intSeq[actPos])
		{
		case 0:
			BBLogger.Info("!!!\tBanner Off" );
			break;
		case 1:
			BBLogger.Info("!!!\tRevMob fullScreen");
			ShowFullScreen();
			break;
		case 2:
			BBLogger.Info("!!!\tRevMob popUp");
			ShowPopUp();
			break;
		case 3:
			BBLogger.Info("!!!\tChartboost MoreScreen" );
			break;
		case 4:
			BBLogger.Info("!!!\tRevMob AdLink" );
			if(actType != SEQ_TYPE.MORE_SCREEN)
				ShowFullScreen();
			break;
		case 5:
			BBLogger.Info("!!!\tChartboost Interstitial" );
			break;
		default:
			BBLogger.Info("!!!\tDefault: RevMob AdLink");
			if(actType != SEQ_TYPE.MORE_SCREEN)
				ShowFullScreen();
			break;
		}
		
	}
	
	
	
	public void DiscoverDeviceType()
	{
		int width = Screen.width;
		int height = Screen.height;
		
		// In the editor, the device type stays at its inspector value.
		if(Application.isEditor)
		{
			return;	
		}
		
		// Either dimension is checked so both orientations match: a 480-pixel side means
		// IPHONE3GS, 960 means IPHONE4, 1024 means IPAD2 and 2048 means IPAD3; any other size
		// keeps the current value.
		if(width == IPHONE_WIDTH || height == IPHONE_WIDTH) //480
		{
			actDeviceType = DeviceType.IPHONE3GS;
			
		} else if(width == 960 || height == 960)
		{
			actDeviceType = DeviceType.IPHONE4;
			
		}
		else if(width == IPAD_WIDTH || height == IPAD_WIDTH)	//1024	
		{
			actDeviceType = DeviceType.IPAD2;
		}
		else if(width == 2048 || height == 2048)
		{
			actDeviceType = DeviceType.IPAD3;
		}
		
	}
	
	private Vector2 GetScreenMousePosition()
	{
		// On Android and iPhone players the first touch is used when one exists; otherwise, and on
		// other platforms, the mouse position is used.
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)//  Check for mobile app not for the editor!
		{
		    if(Input.touchCount > 0)
			{
		        return new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
			}
		}
		return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
	
	private Vector3 GetMousePosition()
	{
		if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)//  Check for mobile app not for the editor!
		{
		    if(Input.touchCount>0)
			{
		        return GetComponent<Camera>().ScreenToWorldPoint(
					new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 10));
			}
		}
		return GetComponent<Camera>().ScreenToWorldPoint(
					new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
		
	}
	
	public void CreateRayCastOnButton()
	{
		RaycastHit mouse_hit = new RaycastHit();
		Ray ray = new Ray();
		
		// The Vector2 result converts to a Vector3 with z set to 0.
		position = GetScreenMousePosition();
        ray = ValvitixCamera.ScreenPointToRay(new Vector3(position.x,position.y,position.z));
		
        // Int32.MinValue as a layer mask has only bit 31 set, so only colliders on layer 31 are
        // hit, out to the camera's far clip plane.
        if (buttonHitted == false && Physics.Raycast(ray, out mouse_hit, ValvitixCamera.farClipPlane, Int32.MinValue))
        {
			// The close button and the full-screen banner raise EndOfFullscreenAdEvent after
			// closing, while a hit on the small banner's top-left point only closes.
			if(mouse_hit.collider.gameObject.Equals(ValvitixCloseButton))
			{
				BBLogger.Info("ValvitixBanners: CloseButton hit");
				buttonHitted = true;
				CloseButtonClicked();
				OnEndOfFullscreenAd();
			}
			else if(mouse_hit.collider.gameObject.Equals(ValvitixFullScreenBanner))
			{
				BBLogger.Info("ValvitixBanners: FullScreenBanner hit");
				buttonHitted = true;
				BannerClicked();
				OnEndOfFullscreenAd();
			}
			else if(mouse_hit.collider.gameObject.Equals(ValvitixSmallBannerTopLeftPoint))
			{
				BBLogger.Info("ValvitixBanners: SmallBanner hit");
				buttonHitted = true;	
				BannerClicked();
			}
			
		}
		
	}
}
