/*
 * Runs the intro menu. Start reads shared flags on Globals to hide the debug and video buttons,
 * starts the owl shake and the intro audio, and fills the version and win labels. It then opens
 * the win, lost or upsell dialog according to how the last game ended. Opening a dialog hides the
 * main buttons through DisableMainButtons, and ClosePressed brings them back and hides every
 * dialog. The win dialog chains its animations: WinPressed punches the label, iTween calls
 * StartExplode when that ends, and OnGUI then steps the explosion frames until the store buttons
 * appear.
 */
using UnityEngine;
using System;
using System.Collections;

public class IntroButtons : MonoBehaviour
{
	public GameObject logo;
	public GameObject owl;

	public AudioClip introSnd;
	public AudioClip explode;
	public AudioClip operaSnd;

	public GameObject buyDialog;
	public GameObject infoDialog;
	public GameObject videoButton;
	public GameObject startButton;
	public GameObject lifeExtenderButton;
	public GameObject debugButton;
	public UILabel lifeExtenderLabel;
	public UILabel versionText;
	public UILabel totalWins;
	public UILabel priceField;

	public GameObject upsellDialog;
	public GameObject bannerPop;

	public GameObject winDialog;
	public GameObject winLabel;
	public GameObject winLabel1;
	public GameObject storeBtn1;
	public GameObject storeBtn2;
	public GameObject closeBtn;
	public GameObject winOwl;
	public GameObject winBurst;
	public GameObject confetti;
	public GameObject explosion;
	
	/// <summary>
	/// upsellOpen and winOpen record which dialogs ClosePressed must tear down.
	/// </summary>
	private bool upsellOpen = false;
	private bool winOpen = false;
	/// <summary>
	/// exploding, hitCounter and lastAnimTime hold the state of the explosion sequence that OnGUI
	/// steps through.
	/// </summary>
	private bool exploding  = false;
	private int hitCounter = 0;
	private float lastAnimTime = 0;
	
	string redirectUrl = string.Empty;

	void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{
		AnalyticsHelper.GetInstance();

		Globals.GetInstance();

		if (!Globals.DEBUG_MODE && debugButton) {
			debugButton.SetActive(false);
		}

		if (Globals.GL_MODE && videoButton && lifeExtenderButton) {
			videoButton.SetActive(false);
			lifeExtenderButton.SetActive(false);
		}

		iTween.ShakePosition(owl, iTween.Hash("y", 0.05, "x", 0.05, "time", 0.8, "looptype", "loop"));
		
		AudioSource aud = Camera.main.gameObject.GetComponent<AudioSource>();
		
		if (introSnd) 
		{
			aud.clip = introSnd;
			aud.Play();
		}

		string version = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version.ToString();

		if (versionText)
		{
			versionText.text = version;
		}

		if (totalWins)
		{
			// The count is shown only when it is positive, and zero leaves the label empty.
			if (Globals.totalWins > 0) totalWins.text = "Total Wins: " + Globals.totalWins.ToString();
			else totalWins.text = string.Empty;
		}

		if (operaSnd)
		{
			AudioSource.PlayClipAtPoint(operaSnd, new Vector3(0,0,0));
		}
		
		//fix - if they leave app and come back
		SetLifeExtenderButton();

		// Only one dialog opens. A won game takes priority over a lost one, and the upsell opens
		// only when neither flag is set and the dialog is assigned.
		if (Globals.wonGlGame)
		{
			WinPressed();
		}
		else if (Globals.lostGlGame)
		{
			LostPressed();
		}
		else if (upsellDialog && !Globals.wonGlGame)
		{
			UpsellPressed();
		}
		
		//video ad after level 5
		if (Globals.GL_MODE) return;
		
		// After level 5, with fewer than five helps used, the life extender button replaces the
		// video button and a helper ad is loaded. Setting isFGLLoading makes EndGame ignore
		// presses while the ad loads.
		if (videoButton && Globals.passedLevel5 && Globals.helpCount < 5)
		{
			videoButton.SetActive(false);
			lifeExtenderButton.SetActive(true);
			Globals.isFGLLoading = true;
			AdsorbAds.LoadHelperAd("Need more lives?", "Watch a short message and get an extra", "2 lives", "Tap to get more lives", false);
		}
	}
	
	void OnDestroy()
	{
		Debug.Log("OnDestroy");
		AudioSource aud = Camera.main.gameObject.GetComponent<AudioSource>();
		aud.Stop();	

	}

	/// <summary>
	/// Shows one of the two buttons. The video button appears once level 10 is passed and no video
	/// ad has been offered; otherwise the life extender button appears. ContinueGame sets
	/// offeredVideoAd, so any later call picks the life extender button.
	/// </summary>
	public void SetLifeExtenderButton()
	{
		//video ad
		if (Globals.GL_MODE) return;
		
		if (videoButton && Globals.passedLevel10 && !Globals.offeredVideoAd)
		{
			videoButton.SetActive(true);
			if (lifeExtenderButton) lifeExtenderButton.SetActive(false);
		}
		else
		{
			if (videoButton) videoButton.SetActive(false);
			if (lifeExtenderButton) lifeExtenderButton.SetActive(true);
		}
	}
	
	void OnGUI()
	{
		if (Globals.localPrice != null)
		{
			if (priceField)
			{
				priceField.text = "Get 4 Lives\nEVERY TIME YOU PLAY!\n(Lasts 24 Hours)\n\nOnly " + Globals.localPrice;
			}
		}

		//life extender stuff
		if (Globals.lifeExtenderTimeLeft - Globals.GetRealTime() >= 0)
		{
			// The remaining seconds are truncated to an int. For example, 3725.9 gives 3725, which
			// is shown as 01:02.05, since 3725/3600 = 1, 62 % 60 = 2 and 3725 % 60 = 5. Hours wrap
			// at 24.
			int time = (int)(Globals.lifeExtenderTimeLeft - (Globals.GetRealTime()));
			Debug.Log("Time Left: " + time + " LIFE EXT: " + Globals.lifeExtenderTimeLeft + " time: " + Globals.GetRealTime() );
			int hour;
			int min;
			int sec;
			
			hour = (time / 3600) % 24;
			min = (time / 60) % 60;
			sec = time % 60;
			
			lifeExtenderLabel.text = "Life Extender ACTIVATED!\n" + string.Format("{0:00}:{1:00}.{2:00}", hour, min, sec);
			
			// This branch runs only while the difference is not negative, so the collider is
			// re-enabled during the pass whose truncated time is 0. Until then it is disabled on
			// every pass.
			if (time == 0)
			{
				lifeExtenderLabel.text = "Goodies to Buy";
				if (lifeExtenderButton)
				{
					//Force box to update
					lifeExtenderButton.GetComponent<BoxCollider>().enabled = true;
				}
			}
			else 
			{
				if (lifeExtenderButton) 
				{
					//Force box to update
					lifeExtenderButton.GetComponent<BoxCollider>().enabled = false;
				}
			}
		}
		
		// Each step takes at least 0.1 seconds of Time.time. Steps 1 to 8 show the frames
		// explode-01 to explode-08, and confetti pops at step 5. Step 9 ends the sequence and
		// returns before drawing another frame.
		if (exploding && (Time.time - lastAnimTime > 0.1))
		{
			lastAnimTime = Time.time;
			hitCounter++;
			if (hitCounter == 5)
			{
				confetti.SetActive(true);
				iTween.PunchScale(confetti, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 0), "time", 0.8f));
			}
			if (hitCounter > 8)
			{
				exploding = false;

				explosion.SetActive(false);
				confetti.SetActive(false);
				
				winLabel.SetActive(false);
				winLabel1.SetActive(true);
				storeBtn1.SetActive(true);
				storeBtn2.SetActive(true);
				closeBtn.SetActive(true);
				winOwl.SetActive(true);
				winBurst.SetActive(true);	
				
				iTween.PunchScale(winBurst, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 0), "time", 0.4f));			
				return;
			}
			
			explodeAnim();
		}
	}	

	public void EndGame()
	{
		// Presses are ignored while the helper ad started in Start is loading.
		if (Globals.isFGLLoading) return;

		Globals.GetInstance();
		// Clears every continue flag before reloading the intro scene that matches the current
		// mode.
		Globals.SetContinueGame(false);
		Globals.SetContinueGameNext(false);
		Globals.SetContinueGameHelper(false);
		if (Globals.GL_MODE) Application.LoadLevel("IntroGL");
		else Application.LoadLevel("Intro");
	}

	public void LoadGame()
	{
		Globals.GetInstance();
		Globals.SetContinueGame(false);
		Globals.SetContinueGameHelper(false);
		LoadMainGame();
	}
	
	public void ContinueGameQA()
	{
		// Unlike LoadGame, this sets the continue flag, so the main scene loads as a continued
		// game.
		Globals.SetContinueGame(true);
		Globals.SetContinueGameHelper(false);
		LoadMainGame();
	}
	
	/// <summary>
	/// Marks the video ad as offered, shows the ad and sets the continue flag. It does not load a
	/// scene.
	/// </summary>
	public void ContinueGame()
	{
		Globals.offeredVideoAd = true;
		AnalyticsHelper.LogEvent("Watch Ad Pressed");	
		Globals.ShowAd();
		Globals.SetContinueGame(true);		
	}

	public void LoadMainGame()
	{
		AsyncOperation async = Application.LoadLevelAsync("Main");
        StartCoroutine(loadLevelAsync(async));
	}
	
	/// <summary>
	/// Keeps the device activity indicator running until the load finishes, checking once per
	/// frame.
	/// </summary>
	IEnumerator loadLevelAsync(AsyncOperation async) {
		Handheld.StartActivityIndicator();
        while (!async.isDone) {
           yield return null;
        }
		Handheld.StopActivityIndicator();
	}
	
	public void TestGyro()
	{
		Application.LoadLevel("Gyro");
	}
	
	public void WinPressed()
	{
		DisableMainButtons();
		
		explosion.SetActive(false);
		winDialog.SetActive(true);
		// When the one-second punch ends, iTween sends StartExplode to this object.
		iTween.PunchScale(winLabel, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 0), "time", 1.0f, "oncomplete", "StartExplode", "oncompletetarget", this.gameObject));
		winOpen = true;
	}

	public void LostPressed()
	{
		DisableMainButtons();
		
		explosion.SetActive(false);
		infoDialog.SetActive(true);
	}
	
	public void StartExplode()
	{
		AudioSource.PlayClipAtPoint(explode, new Vector3(0,0,0));
		
		explosion.SetActive(true);
		// Resetting the counter makes OnGUI replay the frames from the start.
		hitCounter = 0;
		exploding = true;
	}
	
	private void explodeAnim()
	{
		string spriteName = "explode-0" + hitCounter;
		// The first sprite found is skipped and keeps its colour. Every other sprite is made
		// opaque if its name matches the current frame and transparent otherwise, so one frame
		// shows at a time.
		bool skip = true;
		UISprite[] sprites = explosion.GetComponentsInChildren<UISprite>();
		foreach (UISprite sprite in sprites)
		{
			if (skip)
			{
				skip = false;
				continue;
			}
			if (sprite.spriteName == spriteName)
			{
				sprite.color = new Color(1f, 1f, 1f, 1.0f);
			}
			else
			{
				sprite.color = new Color(1f, 1f, 1f, 0f);
			}
		}
	}
	
	public void InfoPressed()
	{
		infoDialog.SetActive(true);
		DisableMainButtons();
	}
	
	public void UpsellPressed()
	{
		upsellOpen = true;
		upsellDialog.SetActive(true);
		DisableMainButtons();
		
		iTween.PunchScale(upsellDialog, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 0), "time", 0.5f));
		// The banner's punch waits 0.5 seconds, so it starts as the dialog's punch ends.
		iTween.PunchScale(bannerPop, iTween.Hash("amount", new Vector3(2.5f, 2.5f, 0), "delay", 0.5f, "time", 0.5f));
	}
	
	/// <summary>
	/// startButton must be assigned. The other two buttons are optional.
	/// </summary>
	void DisableMainButtons()
	{
		startButton.SetActive(false);
		
		if (lifeExtenderButton)
			lifeExtenderButton.SetActive(false);
		
		if (debugButton)
			debugButton.SetActive(false);
	}
	
	public void TermsPressed()
	{
		LaunchURL("http://m.gameportal.example/mobilehub/terms.jsp");
	}
	
	public void PrivacyPressed()
	{
		LaunchURL("http://m.gameportal.example/mobilehub/privacypolicy.jsp");
	}
	
	public void GooglePlayPressed()
	{
		LaunchURL("http://links.gameportal.example/upsell-main-android");
	}
		
	private void LaunchURL(string url)
	{
		Application.OpenURL(url);
	}
	
	void Redirect()
	{
		// Runs browser script that sets the page location to redirectUrl.
		Application.ExternalEval(
			"document.location.href = '"
				+ redirectUrl +
				"'"
			);
	}
	
	public void iTunesPressed()
	{
		LaunchURL("http://links.gameportal.example/upsell-main-ios");
	}


	public void BuyGoodies()
	{
		AnalyticsHelper.LogEvent("Buy Goodies Shown");
		buyDialog.SetActive(true);
		DisableMainButtons();
	}
	
	public void BuyPressed()
	{
		Globals.BuyProductExt();
	}
	
	public void ClosePressed()
	{
		startButton.SetActive(true);
		
		if (winDialog && winOpen)
		{
			winDialog.SetActive(false);
			winOpen = false;
		}
		
		SetLifeExtenderButton();
		
		if (debugButton && Globals.DEBUG_MODE) 
		{
			debugButton.SetActive(true);
		}
		
		if (buyDialog) buyDialog.SetActive(false);
		
		if (infoDialog) infoDialog.SetActive(false);
		
		if (upsellDialog && upsellOpen)
		{
			upsellOpen = false;
			// The banner shrinks to zero over 0.6 seconds after a 0.6-second delay and sends
			// BuyButtonPressed to this object when done. The dialog itself is deactivated at once.
			Hashtable args = iTween.Hash("scale", new Vector3(0.0f, 0.0f, 0), "time", 0.6f);
			args.Add("oncomplete", "BuyButtonPressed");
			args.Add("oncompletetarget", this.gameObject); 
			args.Add("delay", 0.6);
			iTween.ScaleTo(bannerPop, args);
			upsellDialog.SetActive(false);
		}
	}
}
