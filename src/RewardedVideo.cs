using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// Test screen for rewarded video ads, with request and show buttons and a frame-rate readout.
/// </summary>
public class RewardedVideo : MonoBehaviour {
    private RewardBasedVideoAd rewardBasedVideo;

    private string adUnitId = "ca-app-pub-0000000000000000/0000000000";

    private float deltaTime = 0.0f; 
    // Use this for initialization
    void Start () {

        // Handlers are attached in Start, so events are only logged after this component has
        // started.
        this.rewardBasedVideo = RewardBasedVideoAd.Instance;
		
        // Called when an ad request has successfully loaded.
        rewardBasedVideo.OnAdLoaded += OnRewardBasedVideoLoaded;
        // Called when an ad request failed to load.
        rewardBasedVideo.OnAdFailedToLoad += OnRewardBasedVideoFailedToLoad;
        // Called when an ad is shown.
        rewardBasedVideo.OnAdOpening += OnRewardBasedVideoOpened;
        // Called when the ad starts to play.
        rewardBasedVideo.OnAdStarted += OnRewardBasedVideoStarted;
        // Called when the user should be rewarded for watching a video.
        rewardBasedVideo.OnAdRewarded += OnRewardBasedVideoRewarded;
        // Called when the ad is closed.
        rewardBasedVideo.OnAdClosed += OnRewardBasedVideoClosed;
        // Called when the ad click caused the user to leave the application.
        rewardBasedVideo.OnAdLeavingApplication += OnRewardBasedVideoLeftApplication;
    }
	
	// Update is called once per frame
	void Update ()
	{
		// Moving average: each frame moves the estimate 10% toward the new frame time. At 60 fps a
		// single 50 ms frame lifts it only from about 16.7 ms to 20 ms.
		this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
	}

	void OnGUI()
	{
		drawFps();
	}

	void drawFps()
	{
		GUIStyle style = new GUIStyle();
		style.alignment = TextAnchor.LowerRight;
		// Text size scales with screen height: 6% of 1080 px is about 64 px.
		style.fontSize = (int)(Screen.height * 0.06f);
		style.normal.textColor = new Color (0.0f, 0.0f, 0.5f, 1.0f);
		Rect rect = new Rect(0, 0, Screen.width, Screen.height);
		// Stays finite once Update has run, since Unity frame times are above zero.
		float fps = 1.0f / this.deltaTime;
		string text = string.Format("{0:0.} fps", fps);
		GUI.Label(rect, text, style);

		if (GUI.Button(GetButtonRect(0.4f * Screen.height),
			"Request\nRewarded Video"))
		{
			this.LoadRewardBasedVideo();
		}
		if (GUI.Button(GetButtonRect(0.575f * Screen.height),
			"Show\nRewarded Video"))
		{
			this.ShowRewardBasedVideo();
		}
	}

	private Rect GetButtonRect(float yPosition)
	{
		// This changes the shared GUI skin, so every GUI button drawn afterwards takes this font
		// size.
		GUI.skin.button.fontSize = (int)(0.035f * Screen.width);
		float buttonWidth = 0.35f * Screen.width;
		float buttonHeight = 0.15f * Screen.height;
		// Both buttons sit at 10% of screen width from the left; their y values 0.4 and 0.575 of
		// height leave a 2.5% gap between 15%-high buttons.
		return new Rect(0.1f * Screen.width, yPosition, buttonWidth, buttonHeight);
	}

    private void LoadRewardBasedVideo()
    {
        AdRequest request = new AdRequest.Builder().Build();
        this.rewardBasedVideo.LoadAd(request, this.adUnitId);
    }

    private void ShowRewardBasedVideo()
    {
		// Show is called only after a load has completed; otherwise the request button must be
		// pressed first.
		if (this.rewardBasedVideo.IsLoaded())
		{
			this.rewardBasedVideo.Show();
		}
		else
		{
			print("Rewarded based video ad is not ready yet");
		}
    }
	
	//--------------------------------------------------------------------
	public void OnRewardBasedVideoLoaded(object sender, System.EventArgs args)
	{
		print("OnRewardBasedVideoLoaded");
	}

	public void OnRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		print("OnRewardBasedVideoFailedToLoad: " + args.Message);
	}

	public void OnRewardBasedVideoOpened(object sender, System.EventArgs args)
	{
		print("OnrewardBasedVideoOpened");
	}

	public void OnRewardBasedVideoStarted(object sender, System.EventArgs args)
	{
		print("OnRewardBasedVideoStarted");
	}

	public void OnRewardBasedVideoClosed(object sender, System.EventArgs args)
	{
		print("OnRewardBasedVideoClosed");
	}

	public void OnRewardBasedVideoRewarded(object sender, Reward reward)
	{
		print(
			"OnRewardBasedVideoRewarded: type=" + reward.Type + " amount=" + reward.Amount);
	}

	public void OnRewardBasedVideoLeftApplication(object sender, System.EventArgs args)
	{
		print("OnRewardBasedVideoLeftApplication");
	}

 

}
