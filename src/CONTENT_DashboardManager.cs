/*
 * Runs the home screen. On the first visit in a run it plays the intro video, then waits for the
 * title animation before showing the Play menu. Later visits go straight to Play. The static flags
 * last across scene loads, while hasVideoEnded makes sure the move from video to animation happens
 * only once. Pressing the button checks the subscription, then either fades into the game scene or
 * logs an error event.
 */
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Analytics = UnityEngine.Analytics.Analytics;

public class CONTENT_DashboardManager : MonoBehaviour {
	public MeshRenderer VideoMesh;
	public GameObject Animation;
	public MediaPlayerCtrl scrMedia;
	public string TargetScene;
	/// <summary>
	/// Static, so Amplitude is set up only on the first Awake of a run.
	/// </summary>
	private static bool hasOpenedApp = false;
	private bool hasVideoEnded;
	private float startupTime = -100f;
	public Button button;

	public Graphic backgroundGraphic;
	public GameObject Language;

	public Vector2 canvasPortraitScale;
	public CanvasScaler canvasScalar;

	public GameObject titlePortrait;
	public GameObject titleLandscape;

	public Canvas canvas;


	public void Awake() {
		// Stays hidden until a few frames after the first video frame is ready.
		VideoMesh.enabled = false;

		if(!hasOpenedApp) {
			var amp = Amplitude.Instance;
			amp.logging = true;
			amp.useAdvertisingIdForDeviceId();
			amp.init(DATA_Dashboard.Instance.AmplitudeKey);
			amp.trackSessionEvents(true);
			hasOpenedApp = true;
		}

		Amplitude.Instance.logEvent("View Home Screen");

		// portrait or landscape: switch assets
		if (Screen.height > Screen.width) {
			// Only portrait changes the reference resolution. Landscape keeps whatever the scaler
			// already has.
			canvasScalar.referenceResolution = canvasPortraitScale;
			titlePortrait.SetActive(true);
			titleLandscape.SetActive(false);
		} else {
			titlePortrait.SetActive(false);
			titleLandscape.SetActive(true);
		}


		Language.GetComponent<CONTENT_Language>().Initialize();


		startupTime = Time.realtimeSinceStartup;

		button.targetGraphic = backgroundGraphic;

		TRIGGER_ExternalB triggerExtB = GetComponent<TRIGGER_ExternalB>();
		// Both listeners run on each click, the external trigger first and then OnPlayPress.
		button.onClick.AddListener (triggerExtB._TRIGGER_ExternalB);
		button.onClick.AddListener (this.OnPlayPress);

		scrMedia.OnEnd += OnEnd;
		scrMedia.OnVideoFirstFrameReady += OnFirstFrameReady;
		
		
		// hasPlayed is static, so coming back to this scene skips the intro and shows Play at
		// once.
		if (!hasPlayed) {
			hasPlayed = true;
			PlayVideo();
		} else {
			OnAnimationEnd();
		}
	}
	static bool hasPlayed = false;
	
	public void OnPlayPress() {
		bool canPlayBullshit = true;
		// The starting true is always overwritten, so play depends only on the plugin's answer for
		// this bundle identifier.
		canPlayBullshit = MyPlugin.unityValidateSubscription(Application.bundleIdentifier);
		print("UNITY_CORE: Can Play: " + canPlayBullshit);
		if(canPlayBullshit) {
			Dictionary <string, object> eventProps = new Dictionary<string, object>();
			eventProps.Add (key: "Method", value:"Play Button");
			Amplitude.Instance.logEvent("Start Game", eventParams: eventProps);
			enterGame ();
		} else {
			Dictionary <string, object> errorDict = new Dictionary<string, object>();
			// The type tells apart a pass app that is installed but unsubscribed from one that is
			// not installed.
			errorDict.Add (key: "Type", value: MyPlugin.isAppInstalled("com.daltevio.keyapp") ? "Subscription Invalid" : "Pass Not Installed");
			errorDict.Add (key:"Text", value: "Oops! You need to install and subscribe to Daltevio Explorer’s Pass to access this app.");
			Amplitude.Instance.logEvent("View Subscription Error", eventParams: errorDict);
		}
	}

	private void enterGame() {
				// The scene loads only once the added fade reports that it has finished.
				CONTENT_GuiFade guiFade = gameObject.AddComponent<CONTENT_GuiFade>();
				guiFade.onFinish = delegate {
						SceneManager.LoadScene (DATA_Dashboard.Instance.GotoScene);
				};
		}

		private static System.Action iv;

		private void launchingGooglePlayStore(string data){
			string [] delimeters = {"::::"};
			// The data holds a package id and a campaign source joined by the delimiter. With
			// fewer than two parts, the event is logged with null properties.
			string[] necessaryData = data.Split (separator: delimeters, options: System.StringSplitOptions.RemoveEmptyEntries);
		Dictionary<string,object> dict = null;
		if (necessaryData.Length > 1) {
			dict = new Dictionary<string, object>();
			dict.Add (key: "URL", value: "market://details?id=" + necessaryData [0] + "&referrer=utm_source%3D" + necessaryData [1] + "%26utm_medium%3Dpop-up");
			dict.Add (key: "Campaign Parameters", value: necessaryData [1]);
			dict.Add (key: "Method", value: "Alert CTA");
		}
		Amplitude.Instance.logEvent("Open Google Play", eventParams: dict);
	}

	private void launchingKeyApplication(string msg) {
		Dictionary<string,object> dict = new Dictionary<string, object>();
		dict.Add (key: "Type", value: MyPlugin.isAppInstalled("com.daltevio.keyapp") ? "Subscription Invalid" : "Pass Not Installed");
		dict.Add (key: "Method", value: "Alert CTA");
		Amplitude.Instance.logEvent("Open Explorers Pass", eventParams: dict);
	}

	private void canceledLaunchingGooglePlayStore(string msg) {
		Amplitude.Instance.logEvent("Close Subscription Error");
	}

	private void canceledLaunchingKeyApplication(string msg) {
		Amplitude.Instance.logEvent("Close Subscription Error");
	}

	public void SetPreferencesText() {
		// If the current language is absent, LanguagesSetByUser must hold at least one entry,
		// since its first one becomes the new language.
		if (!CONTENT_LanguageCode.inst.LanguagesSetByUser.Contains(External.DashboardGetLanguage())) {
			External.DashboardSetLanguage(CONTENT_LanguageCode.inst.LanguagesSetByUser[0]);
		}
		// refresh translations
		TranslationManager.Instance.Refresh();
		TranslationManager.Instance.UpdatePairDictionary();
	}

	public void ShowLanguage() {
		CONTENT_MenuManager.Set("Language");
		Amplitude.Instance.logEvent("Tap Settings Button");
	}


	public void ShowPlay() {
		SetPreferencesText();
		CONTENT_MenuManager.Set("Play");
	}


	public void FixedUpdate() {
		// Polling stops once the move to the animation has happened.
		if (!hasVideoEnded) {
			var state = scrMedia.GetCurrentState();
			// Polling catches the end even without the OnEnd callback. A paused player also counts
			// as ended.
			if (state == MediaPlayerCtrl.MEDIAPLAYER_STATE.ERROR || state == MediaPlayerCtrl.MEDIAPLAYER_STATE.END || state == MediaPlayerCtrl.MEDIAPLAYER_STATE.PAUSED) {
				OnEnd();
			}

			// Sixteen seconds after Awake, the screen moves on even if the video stalls or never
			// loads.
			if (Time.realtimeSinceStartup - startupTime > 16) {
				OnEnd();
			}
		}
	}

	private void PlayVideo() {
		CONTENT_MenuManager.Set("Video");
		// Example: a 1920x1080 screen has a short side of 1080 and gets the high video, while
		// 720x1280 gets the low one.
		var Dim = Mathf.Min(Screen.width, Screen.height);
		
		if (Dim < 1080) {
			scrMedia.Load("Intro Low.mkv");
		} else {
			scrMedia.Load("Intro High.mkv");
		}
	}
	
	private void OnFirstFrameReady() {
		StartCoroutine(ShowVideoMesh());
	}

	IEnumerator ShowVideoMesh() {
		var startTime = Time.realtimeSinceStartup;
        // The mesh is shown only after six end-of-frame waits past the first ready frame.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
		VideoMesh.enabled = true;
	}

	private void OnEnd() {
		// OnEnd can come from the callback, from polling and from the timeout. The flag lets only
		// the first one start the animation.
		if (!hasVideoEnded) {
			hasVideoEnded = true;
			PlayAnimation();
		}
	}

	private void PlayAnimation() {
		hasVideoEnded = true;
		CONTENT_MenuManager.Set("Animation");
		StartCoroutine(WaitForAnimation());
	}

	public IEnumerator WaitForAnimation() {
		var a = Animation.GetComponent<Animator>();
		var t = Animation.GetComponent<CONTENT_TitleAnimation>();

		while (a.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
			// Waits until the title animation has started and layer 0 has played through once
			// (normalized time 1).
			while (a.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f || !t.Started) {
				yield return new WaitForEndOfFrame();
			}
		}

		OnAnimationEnd();
	}

	public void OnAnimationEnd() {
		// Also called directly from Awake when the intro has already played, so it sets both flags
		// itself.
		hasVideoEnded = true;
		hasPlayed = true;
		SetPreferencesText();
		
		CONTENT_MenuManager.Set("Play");
	}
}
