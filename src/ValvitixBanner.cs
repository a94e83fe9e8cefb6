/*
 * Draws in-house ads with a dedicated camera: a fullscreen banner with a close button and a small
 * banner placed by a pixel rectangle. Awake detects the device from the screen resolution, sets
 * the reference size and screen scale, then hides every ad object. While the mouse or a touch is
 * held, Update raycasts through ValvitixCamera; hitting the close button or the fullscreen banner
 * hides the ads and raises EndOfFullscreenAdEvent, while hitting the small banner only hides them.
 * Wrapping counters pick picture numbers, and digit strings parsed by UpdateSequences drive
 * SeqAction.
 */
using UnityEngine;
using System.Collections;

public class ValvitixBanner : MonoBehaviour {
	private static ValvitixBanner instance;
	
	public const string FULLSCREEN_PREFIX = "FullScreen_";
	public const string BANNER_PREFIX = "Banner_";
	
	public Camera ValvitixCamera;
	
	public GameObject ValvitixFullScreenBanner;
	public GameObject ValvitixSmallBanner;
	public GameObject ValvitixSmallBannerTopLeftPoint;
	public GameObject ValvitixCloseButton;
	public GameObject ValvitixScreen;
	public GameObject TopLeftPoint;
	public GameObject Lights;
	
	private Vector3 position;
	/// <summary>
	/// Latch set when a ray hits one of the targets and cleared on button release, so a held press
	/// acts only once.
	/// </summary>
	bool buttonHitted;
	
	public bool ValvitixBannersOn = false;
	
	private const float IPAD_WIDTH = 1024f;
	private const float IPAD_HEIGHT = 768f;
	
	private const float IPHONE_WIDTH = 480f;
	private const float IPHONE_HEIGHT = 320f;
	
	//Variables for ValvitixBanners
	public const int maxFullscreen = 9;
	public const int maxBanners = 5;
	
	/// <summary>
	/// When not whatever, ShowFullScreen uses this value plus one as the picture number, so AM
	/// gives 1 and AL gives 9, matching maxFullscreen.
	/// </summary>
	public InterestitialProvider interestitialProvider = InterestitialProvider.whatever;
	
	/// <summary>
	/// Reference screen size in points, used to turn pixel rectangles into screen fractions;
	/// SetScreenSize swaps the sides in portrait.
	/// </summary>
	private float actWidth = IPHONE_WIDTH;
	private float actHeight = IPHONE_HEIGHT;
	
	//counter type
	int bannerCounter = 1;
	int fullscreenCounter = 1;
	
	public enum InterestitialProvider
	{
		AM=0,RM,CB,PH,IA,MP,MM,BP,AL,whatever  
	}
	
	public string ValvitixPopUpTitle="ValvitixPopUpTitle";
	public string ValvitixPopUpText="ValvitixPopUpText";
	
	
	public delegate void ValvitixBannerDelegate();
	public event ValvitixBannerDelegate EndOfFullscreenAdEvent;
	
	/// <summary>
	/// SetScreenSize reads this only from Awake, so changing it later affects ShowSmallBanner but
	/// not the screen scale or the reference size.
	/// </summary>
	public bool landscapeOrientation = true;
	
	void OnEndOfFullscreenAd()
	{
		if (EndOfFullscreenAdEvent != null)
			EndOfFullscreenAdEvent();
	}
	
	/// <summary>
	/// Searches the scene only while the cache is null, and returns null if no ValvitixBanner
	/// exists.
	/// </summary>
	public static ValvitixBanner Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(ValvitixBanner)) as ValvitixBanner;	
			}
			return instance;
		}
	}
	
	
	/// <summary>
	/// Device detection must run first because SetScreenSize picks scale and reference size from
	/// it; closing at the end hides every ad object at startup.
	/// </summary>
	private void Awake()
	{
		DiscoverDeviceType();
		SetScreenSize();
		
		DontDestroyOnLoad(gameObject);
		CloseButtonClicked();
	}
	
	private void Update()
	{
		if (Input.GetMouseButton(0))
		{
			CreateRayCastOnButton();	
		}
		else
			if (Input.GetMouseButtonUp(0))
		{
			buttonHitted=false;	
		}
	}
	
	public enum SEQ_TYPE
	{
		MORE_SCREEN=0,MAIN_MENU,BACKGROUND
	}
	
	private enum TYPE
	{
		FULLSCREEN=0,BANNER,POP_UP
	}

	public enum DeviceType
	{
		IPAD2=0,IPAD3,IPHONE3GS,IPHONE4
	}
	
	private void LoadGraphics(TYPE actType, int number)
	{
	}
	
	private void SetFullScreenBkg()
	{
	}
	
	/// <summary>
	/// SetBanners(true) first hides every ad object, including a shown small banner. The counter
	/// wraps before use: after the ninth show it is 10, so the next call resets it to 1; it
	/// advances even when a provider picture is used.
	/// </summary>
	public void ShowFullScreen()
	{
		PM.Utils.PMLogger.Log("ShowFullScreen");
		SetBanners(true);
		
		//play circular in fullscreen pics
		if (fullscreenCounter>maxFullscreen) fullscreenCounter=1;
		
		ValvitixFullScreenBanner.SetActive(true);
		
		if (interestitialProvider == InterestitialProvider.whatever)
			LoadGraphics(TYPE.FULLSCREEN, fullscreenCounter);
		else
			LoadGraphics(TYPE.FULLSCREEN, ((int)interestitialProvider)+1);
		
		//prepare for the next fullscreen banner
		fullscreenCounter++;
	}

	public void ShowSmallBanner()
	{
		PM.Utils.PMLogger.Log("ShowSmallBanner");
		if (landscapeOrientation)
		{
			if (actDeviceType == ValvitixBanner.DeviceType.IPAD2 || actDeviceType == ValvitixBanner.DeviceType.IPAD3)
				ShowSmallBannerWithSpecificPosition(20f, 350f, 728f, 90f);
			else
				ShowSmallBannerWithSpecificPosition(80f, 270f, 320f, 50f);
		}
		else
		{
			if (actDeviceType == ValvitixBanner.DeviceType.IPAD2 || actDeviceType == ValvitixBanner.DeviceType.IPAD3)
				ShowSmallBannerWithSpecificPosition(20f, 934f, 728f, 90f);
			else
				ShowSmallBannerWithSpecificPosition(0f, 430f, 320f, 50f);
		}
	}
	
	/// <summary>
	/// Pixel rectangles with a top-left origin become fractions of the reference size, with y
	/// negated because top grows downward: for iPad landscape, top 678 gives -678/768≈-0.883 and
	/// width 728 gives 728/1024≈0.711. The banner counter wraps from 5 back to 1 like the
	/// fullscreen one.
	/// </summary>
	public void ShowSmallBannerWithSpecificPosition (float left, float top, float width, float height)
	{
		SetBanners(true);
		
		//play circular in banner pics
		if (bannerCounter>maxBanners) bannerCounter=1;
		
		ValvitixSmallBannerTopLeftPoint.SetActive(true);
		
		ValvitixSmallBannerTopLeftPoint.transform.localPosition = new Vector3(left/actWidth,-top/actHeight,ValvitixSmallBanner.transform.localPosition.z);
		ValvitixSmallBannerTopLeftPoint.transform.localScale = new Vector3(width/actWidth,height/actHeight,ValvitixSmallBannerTopLeftPoint.transform.localScale.z);
		
		//load the texture
		LoadGraphics(TYPE.BANNER, bannerCounter);
		bannerCounter++;
	}
	
	public void HideSmallBanner()
	{
		PM.Utils.PMLogger.Log("HideSmallBanner");
		SetBanners(false);
	}
	
	public void ShowPopUp()
	{
		PM.Utils.PMLogger.Log("Valvitix ShowPopUp");
	}
	
	public void Sequencer()
	{
	}
	
	/// <summary>
	/// Called from Awake after DiscoverDeviceType; sets actWidth and actHeight for the device and
	/// orientation.
	/// </summary>
	void SetScreenSize()
	{
		if (landscapeOrientation)
		{	
			// Orthographic size 1 shows a view 2 units tall, so the screen quad is 2 high and
			// 2×1024/768≈2.667 wide for iPad, or 2×480/320=3 for iPhone.
			ValvitixCamera.orthographicSize = 1f;
			if (actDeviceType == ValvitixBanner.DeviceType.IPAD2 || actDeviceType == ValvitixBanner.DeviceType.IPAD3)
			{
				ValvitixScreen.transform.localScale = new Vector3(2.6666667f, 2f, 0.1f);
				actWidth = IPAD_WIDTH;
				actHeight = IPAD_HEIGHT;
			}
			else
				if (actDeviceType == ValvitixBanner.DeviceType.IPHONE3GS || actDeviceType == ValvitixBanner.DeviceType.IPHONE4)
			{
				ValvitixScreen.transform.localScale = new Vector3(3f, 2f, 0.1f);
				actWidth = IPHONE_WIDTH;
				actHeight = IPHONE_HEIGHT;
			}
		}
		else
			if (!landscapeOrientation)
		{
			// Portrait uses size 1.5, a view 3 units tall, with the quad 2 wide and 2.667 or 3
			// high.
			ValvitixCamera.orthographicSize = 1.5f;
			if (actDeviceType == ValvitixBanner.DeviceType.IPAD2 || actDeviceType == ValvitixBanner.DeviceType.IPAD3)
			{
				ValvitixScreen.transform.localScale = new Vector3(2f, 2.6666667f, 0.1f);
				actWidth = IPAD_HEIGHT;
				actHeight = IPAD_WIDTH;
			}
			else
				if (actDeviceType == ValvitixBanner.DeviceType.IPHONE3GS || actDeviceType == ValvitixBanner.DeviceType.IPHONE4)
			{
				ValvitixScreen.transform.localScale = new Vector3(2f, 3, 0.1f);
				actWidth = IPHONE_HEIGHT;
				actHeight = IPHONE_WIDTH;
			}
		}
	}
	
	//ValvitixBanners//////////////////////////////
	
	
	private void SetBanners(bool status)
	{
		// status only sets ValvitixBannersOn; all ad objects are hidden either way.
		PM.Utils.PMLogger.Log("SetBanners: "+status);
		
		ValvitixBannersOn = status;
		
		ValvitixSmallBanner.SetActive(false);
		ValvitixFullScreenBanner.SetActive(false);
		ValvitixSmallBannerTopLeftPoint.SetActive(false);
		
		ValvitixScreen.GetComponent<Renderer>().enabled=false;
	}
	
	private void CloseButtonClicked()
	{
		PM.Utils.PMLogger.Log("CloseButtonClicked");
		SetBanners(false);
	}
	
	/// <summary>
	/// Both branches close the ads the same way; only the log message differs.
	/// </summary>
	private void BannerClicked()
	{
		if (Application.isEditor)
		{	
			PM.Utils.PMLogger.Log("BannerClicked in Editor");
			CloseButtonClicked();
		}
		else
		{
			PM.Utils.PMLogger.Log("BannerClicked but not in editor");
			CloseButtonClicked();
		}
	}
	
	/// <summary>
	/// Stops any running fade first so that two fades do not fight over the Lights color.
	/// </summary>
	public void LightsOn()
	{
		StopCoroutine("ChangeCameraAlpha");
		StartCoroutine ("ChangeCameraAlpha", true);
	}
	
	public void LightsOff()
	{
		StopCoroutine("ChangeCameraAlpha");
		StartCoroutine ("ChangeCameraAlpha", false);
	}
	
	/// <summary>
	/// show false fades a black overlay in from alpha 0 toward 0.47 and stops once past 0.4; show
	/// true fades from the current alpha toward -0.07, clamped at 0. Aiming beyond the end value
	/// lets each loop finish, since the lerp only approaches its target; at 60 frames a second each
	/// step covers about 5% of the gap.
	/// </summary>
	IEnumerator ChangeCameraAlpha(bool show)
	{
		Color c = Color.black;
		
		if (!show)
		{
			c.a=0f;
			
			while (c.a < 0.4f)
			{
				c.a = Mathf.Lerp(c.a, 0.47f, Time.deltaTime*3);
				Lights.GetComponent<Renderer>().material.color=c;
				
				yield return new WaitForEndOfFrame();
			}
		}
		else
		{
			c = Lights.GetComponent<Renderer>().material.color;
			
			while (c.a > 0f)
			{
				c.a = Mathf.Lerp(c.a, -0.07f, Time.deltaTime*3);
				if (c.a<0f) c.a = 0f;
				Lights.GetComponent<Renderer>().material.color=c;
				
				yield return new WaitForEndOfFrame();
			}
		}
	}
	
	/// <summary>
	/// The sequence arrays stay null until this runs, and SeqAction reads their Length, so this
	/// must be called first.
	/// </summary>
	public void UpdateSequences()
	{
		moreScreenSeq = SeqReader(moreScreenSeqString);
		backgroundSeq = SeqReader(backgroundSeqString);
		mainMenuSeq = SeqReader(mainMenuSeqString);
	}
	
	/// <summary>
	/// Each character becomes its digit, so "1203" yields [1,2,0,3]; char.GetNumericValue returns
	/// -1 for a non-digit, which SeqAction treats as its default case. An empty string gives an
	/// empty array, which SeqAction cannot index.
	/// </summary>
	private int[] SeqReader(string sequence)
	{
		char[] charSeq = sequence.ToCharArray();
		int[] intSeq = new int[charSeq.Length];
		
		for (int i=0; i<charSeq.Length; i++) intSeq[i]=(int)char.GetNumericValue(charSeq[i]);
		
		return intSeq;
	}
	
	public string moreScreenSeqString;
	public string backgroundSeqString;
	public string mainMenuSeqString;
	
	private int[] moreScreenSeq;
	private int[] backgroundSeq;
	private int[] mainMenuSeq;
	
	private int moreScreenSeqPos = 0;
	private int backgroundSeqPos = 0;
	private int mainMenuSeqPos = 0;
	
	/// <summary>
	/// Wraps the position before use and advances it after, so a length-3 sequence plays indexes 0,
	/// 1, 2, then 0 again.
	/// </summary>
	public void SeqAction(SEQ_TYPE actType)
	{
		switch (actType)
		{
		case ValvitixBanner.SEQ_TYPE.MORE_SCREEN:
			if (moreScreenSeqPos>=moreScreenSeq.Length) moreScreenSeqPos=0;
			SeqAction(actType, moreScreenSeqPos, moreScreenSeq);
			moreScreenSeqPos++;
			break;
		case ValvitixBanner.SEQ_TYPE.BACKGROUND:
			if (backgroundSeqPos>=backgroundSeq.Length) backgroundSeqPos=0;
			SeqAction(actType, backgroundSeqPos, backgroundSeq);
			backgroundSeqPos++;
			break;
		case ValvitixBanner.SEQ_TYPE.MAIN_MENU:
			if (mainMenuSeqPos>=mainMenuSeq.Length) mainMenuSeqPos=0;
			SeqAction(actType, mainMenuSeqPos, mainMenuSeq);
			mainMenuSeqPos++;
			break;
		}
	}
	
	/// <summary>
	/// Digits 0, 3 and 5 only log; 1 shows the fullscreen; 2 calls ShowPopUp; 4 and any other value
	/// show the fullscreen except in the more-games sequence.
	/// </summary>
	private void SeqAction(SEQ_TYPE actType, int actPos, int[] intSeq) 
	{
		switch(intSeq[actPos])
		{
		case 0:
			PM.Utils.PMLogger.Log("!!!\tBanner Off");
			break;
		case 1:
			PM.Utils.PMLogger.Log("!!!\tRevMob fullScreen");
			ShowFullScreen();
			break;
		case 2:
			PM.Utils.PMLogger.Log("!!!\tRevMob popUp");
			ShowPopUp();
			break;
		case 3:
			PM.Utils.PMLogger.Log("!!!\tChartboost MoreScreen");
			break;
		case 4:
			PM.Utils.PMLogger.Log("!!!\tRevMob AdLink");
			if (actType!=ValvitixBanner.SEQ_TYPE.MORE_SCREEN) ShowFullScreen();
			break;
		case 5:
			PM.Utils.PMLogger.Log("!!!\tChartboost Interstitial");
			break;
		default:
			PM.Utils.PMLogger.Log("!!!\tDefault: RevMob AdLink");
			if (actType!=ValvitixBanner.SEQ_TYPE.MORE_SCREEN) ShowFullScreen();
			break;
		}
	}
	
	/// <summary>
	/// Outside the editor the first matching side wins, tested in the order 480, 960, 1024, 2048,
	/// so a 768x1024 screen gives IPAD2. In the editor, or when no side matches, actDeviceType
	/// keeps its previous value.
	/// </summary>
	public void DiscoverDeviceType()
	{
		// Each test matches either side, so orientation does not matter.
		int width = Screen.width;
		int height = Screen.height;
		
		if (!Application.isEditor)
		{
			if (width==480 || height==480)
			{
				actDeviceType = ValvitixBanner.DeviceType.IPHONE3GS;
			}
			else
			if (width==960 || height==960)
			{
				actDeviceType = ValvitixBanner.DeviceType.IPHONE4;
			}
			else
			if (width==1024 || height==1024)
			{
				actDeviceType = ValvitixBanner.DeviceType.IPAD2;
			}
			else
			if (width==2048 || height==2048)
			{
				actDeviceType = ValvitixBanner.DeviceType.IPAD3;
			}
		}
	}
	
	/// <summary>
	/// Set by DiscoverDeviceType or, in the editor, left at its serialized value; its zero value is
	/// IPAD2.
	/// </summary>
	public ValvitixBanner.DeviceType actDeviceType;
	
	Vector2 GetScreenMousePosition()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0) return new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
		}
		
		return new Vector2(Input.mousePosition.x, Input.mousePosition.y);
	}
	
	Vector3 GetMousePosition()
	{
		if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (Input.touchCount > 0) return GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.touches[0].position.x, Input.touches[0].position.y, 10));
		}
		return GetComponent<Camera>().ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 10));
	}
	
	/// <summary>
	/// The layer mask int.MinValue has only bit 31 set, so only colliders on layer 31 can be hit,
	/// up to the camera's far clip plane. Targets are checked in the order close button, fullscreen
	/// banner, small banner; only the first two raise the end event.
	/// </summary>
	public void CreateRayCastOnButton()
	{
		RaycastHit hit = new RaycastHit();
		Ray ray = new Ray();
		position = GetScreenMousePosition();
		
		ray = ValvitixCamera.ScreenPointToRay(new Vector3(position.x, position.y, position.z));
		
		if (!buttonHitted && Physics.Raycast(ray, out hit, ValvitixCamera.farClipPlane, int.MinValue))
		{
			if(hit.collider.gameObject.Equals(ValvitixCloseButton))
			{
				PM.Utils.PMLogger.Log("ValvitixBanners: CloseButton hit");
				buttonHitted=true;
				CloseButtonClicked();
				OnEndOfFullscreenAd();
			}
			else if(hit.collider.gameObject.Equals(ValvitixFullScreenBanner))
			{
				PM.Utils.PMLogger.Log("ValvitixBanners: FullScreenBanner hit");
				buttonHitted=true;
				BannerClicked();
				OnEndOfFullscreenAd();
			}
			else if(hit.collider.gameObject.Equals(ValvitixSmallBannerTopLeftPoint))
			{
				PM.Utils.PMLogger.Log("ValvitixBanners: SmallBanner hit");
				buttonHitted=true;
				BannerClicked();
			}
		}
	}
}
