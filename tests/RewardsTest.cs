/*
 * Drives the reward screens on a freshly built main scene and checks what they pay in hearts,
 * which prefs they set and which notices they show. scene() builds the popup's notice and
 * couponReward dialogs and assigns them to the popup by field name, so the screens can report
 * through them. screen<T>() creates each screen inactive, so its fields are filled before OnEnable
 * runs. Hearts are read through getPrefsGold. The notice property reads the comment label only
 * while the notice dialog is up. Only the coupon test starts a GameServer, and it passes that
 * server's port to the scene as its URL.
 */
using UnityEngine;
using Xunit;

// Coupon, buy hearts, heart events, Kakao and the rewarded video test screen.
public class RewardsTest : GameTest
{
	Main main;
	static PlayerPrefsManager pm { get { return MonoSingleton<PlayerPrefsManager>.Instance; } }

	/// <summary>The main scene with the notice and couponReward dialogs the popup opens.</summary>
	void scene(string url = null)
	{
		// Without a URL, the scene points at a free local port on which these tests start no
		// server.
		main = MainScene.build(url ?? "http://127.0.0.1:" + GameServer.freePort() + "/");
		foreach (string name in new[] { "notice", "couponReward" })
		{
			GameObject d = child(main.popup.gameObject, name);
			child(d, "bg", typeof(TweenAlpha));
			// child creates boxGroup/comment, and its parent, boxGroup, gets the TweenScale.
			child(d, "boxGroup/comment", typeof(UILabel)).transform.parent.gameObject.AddComponent<TweenScale>();
			child(d, "boxGroup/btnGroup/one");
			button(d, "boxGroup/btnGroup/two/yes", main.popup.gameObject);
			button(d, "boxGroup/btnGroup/two/close", main.popup.gameObject);
			d.SetActive(false);
			// Assigns by reflection to the Popup field with the same name, so each dialog name
			// must match a public field. Otherwise GetField returns null and SetValue throws.
			typeof(Popup).GetField(name).SetValue(main.popup, d);
		}
	}

	/// <summary>An inactive screen object with its component, to fill its fields before OnEnable.</summary>
	static T screen<T>(string name) where T : MonoBehaviour
	{
		GameObject go = new GameObject(name);
		// Deactivating before AddComponent holds back the component's Awake and OnEnable until the
		// caller activates the object.
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	static UILabel label(MonoBehaviour s, string path) { return child(s.gameObject, path, typeof(UILabel)).GetComponent<UILabel>(); }
	/// <summary>
	/// Null while the notice dialog is hidden, which lets waitFor poll until a notice appears.
	/// </summary>
	string notice { get { return main.popup.notice.activeSelf ? main.popup.notice.transform.Find("boxGroup/comment").GetComponent<UILabel>().text : null; } }
	/// <summary>
	/// Example: got(100) puts 100 in place of {0} in GET_HEART and wraps the result in the markup
	/// of the payout notices.
	/// </summary>
	static string got(int hearts) { return "[1a2e45]" + Localization.Get("GET_HEART").Replace("{0}", hearts.ToString()) + "[-]"; }
	/// <summary>
	/// Pausing and then unpausing stands for leaving the app and coming back. The 0.3 s run gives
	/// the screens' resume handling time to finish before the asserts.
	/// </summary>
	static void resume() { Engine.pause(true); Engine.pause(false); run(0.3f); }

	[Fact]
	public void coupon_fetches_user_once_and_redeems_a_known_coupon_once()
	{
		GameServer server = new GameServer();
		int port = GameServer.freePort();
		// The server knows only this one coupon, in its dashed upper-case form.
		server.start(port, new[] { "ABCD-1234-EF" });
		try
		{
			scene("http://127.0.0.1:" + port + "/");
			Coupon_Event c = screen<Coupon_Event>("coupon");
			c.uInput = child(c.gameObject, "input", typeof(UIInput)).GetComponent<UIInput>();
			GameObject yes = button(c.gameObject, "yes", c.gameObject);
			c.gameObject.SetActive(true);
			// no user number back yet: the service is not ready
			c.uInput.value = "abcd1234ef";
			// Clicked before the user number has come back, the screen refuses with
			// COUPON_VALIDITY_FAIL.
			click(yes);
			Assert.Equal(Localization.Get("COUPON_VALIDITY_FAIL"), notice);
			main.popup.ClosPopUP();
			// Enabling the screen started the user-number request. The server answers 1, which is
			// stored under COUPON_USER.
			waitFor(() => pm.getPrefsString(pm.COUPON_USER) != "");
			Assert.Equal("1", pm.getPrefsString(pm.COUPON_USER));

			// reopening clears the input and asks no new user; empty input only asks for a code
			c.gameObject.SetActive(false);
			c.gameObject.SetActive(true);
			click(yes);
			Assert.Equal(Localization.Get("COUPON_INSERT_MESSAGE"), notice);
			main.popup.ClosPopUP();

			// typed plainly, sent as ABCD-1234-EF: check, use, confirm, reward
			c.uInput.value = "abcd1234ef";
			click(yes);
			waitFor(() => main.popup.couponReward.activeSelf);
			Assert.True(main.popup.couponReward.activeSelf);
			// The coupon pays 2000 hearts, the girl_item_0_4 item and 30 charm, and the title bar
			// text follows the stored gold.
			Assert.Equal(2000, pm.getPrefsGold());
			Assert.Equal("2000", main.titleBar.GetComponent<TitleView>().goldTxt.text);
			Assert.True(pm.getPrefsBoolean("girl_item_0_4"));
			Assert.Equal(30, pm.getPrefsInt(pm.LOOK_CHARM_SCORE));
			Assert.Equal("", c.uInput.value);
			main.popup.ClosPopUP();

			// the same coupon again: the service's code as a message, nothing more given
			c.uInput.value = "ABCD-1234-EF";
			click(yes);
			waitFor(() => notice != null);
			// The service's error code E02 is used as a Localization key.
			Assert.Equal(Localization.Get("E02"), notice);
			Assert.Equal(2000, pm.getPrefsGold());
			Assert.Equal(30, pm.getPrefsInt(pm.LOOK_CHARM_SCORE));
			Assert.Equal("1", pm.getPrefsString(pm.COUPON_USER));
		}
		finally
		{
			// Stopping the server in finally frees the port even when an assert fails.
			server.stop();
		}
	}

	[Fact]
	public void buy_heart_pays_videos_up_to_the_lock_and_asks_billing_for_the_row()
	{
		scene();
		// Three videos are already watched out of a limit of ten, so the count shows (3/10) and
		// the lock stays hidden.
		pm.setPrefsInt(pm.VIDEOAD_COUNT_KEY, 3);
		BuyHeart_Event s = screen<BuyHeart_Event>("buyHeart");
		s.uLabelHeartTxt = label(s, "heart");
		s.uLabelVideoAdCount = label(s, "count");
		s.mVideoAdLockObj = child(s.gameObject, "lock");
		s.gObjBillingItems = new GameObject[0];
		s.hideADObject = new GameObject[0];
		main.buyHeartEvent = s;	// the scene's inspector field
		s.gameObject.SetActive(true);
		Assert.Equal("(3/10)", s.uLabelVideoAdCount.text);
		Assert.False(s.mVideoAdLockObj.activeSelf);

		GameObject video = button(s.gameObject, "free2", s.gameObject);
		click(video);
		// Two frames let the video result arrive. Each finished video pays 100 and adds one to
		// VIDEOAD_COUNT_KEY.
		frames(2);
		Assert.Equal(100, pm.getPrefsGold());
		Assert.Equal("100", s.uLabelHeartTxt.text);
		Assert.Equal("(4/10)", s.uLabelVideoAdCount.text);
		Assert.Equal(got(100), notice);

		// Example: a count of 9 plus one finished video reaches the limit of 10 and shows the
		// lock. That video is still paid, so gold goes from 100 to 200.
		pm.setPrefsInt(pm.VIDEOAD_COUNT_KEY, 9);
		click(video);
		frames(2);
		Assert.Equal(10, pm.getPrefsInt(pm.VIDEOAD_COUNT_KEY));
		Assert.True(s.mVideoAdLockObj.activeSelf);
		Assert.Equal(200, pm.getPrefsGold());

		// closed, the screen no longer hears finished videos; reopened, it hears them once
		s.gameObject.SetActive(false);
		Singleton<Day7VideoAdManager>.Instance.reportVideoFinished();
		Assert.Equal(200, pm.getPrefsGold());
		s.gameObject.SetActive(true);
		Singleton<Day7VideoAdManager>.Instance.reportVideoFinished();
		// One report pays 100 once (300, not 400), so enabling the screen again leaves only one
		// listener.
		Assert.Equal(300, pm.getPrefsGold());

		click(button(s.gameObject, "item_2/buy", s.gameObject));
		frames(2);
		// item_2 only asks billing for g_heart_9900; no hearts arrive until a purchase is
		// reported.
		Assert.Equal(new[] { "g_heart_9900" }, Singleton<Day7InappManager>.Instance.requestedProducts);
		Assert.Equal(300, pm.getPrefsGold());
	}

	[Fact]
	public void heart_event_pays_twitter_and_social_links_once_and_locks_them()
	{
		scene();
		HeartEvent_Event s = screen<HeartEvent_Event>("heartEvent");
		s.items = new GameObject[4];
		// Four reward rows, each with a hidden lock. Each of the three event buttons gets children
		// a, b and c, and the test reads child 2 (c) to see a button change.
		for (int i = 0; i < 4; i++) { s.items[i] = child(s.gameObject, "item_" + i); child(s.items[i], "lock").SetActive(false); }
		s.mEventBtns = new GameObject[3];
		for (int i = 0; i < 3; i++) { s.mEventBtns[i] = child(s.gameObject, "btn" + i); foreach (string c in new[] { "a", "b", "c" }) child(s.mEventBtns[i], c); }
		s.uLabelHeartTxt = label(s, "heart");
		s.uLabelVideoAdCount = label(s, "count");
		s.mVideoAdLockObj = child(s.gameObject, "videoLock");
		s.hideADObject = new GameObject[0];
		s.gameObject.SetActive(true);

		// Twitter: row 0 posts; the first success pays 300 and locks the row, the next one says so
		TwitterManager twitter = Singleton<TwitterManager>.Instance;
		click(button(s.gameObject, "item_0/take", s.gameObject));
		// Row 0 queues a post whose text carries REVIEW-AND-URL, and reportPostForTest then
		// reports it as posted.
		Assert.Contains(Localization.Get("REVIEW-AND-URL"), twitter.posts[0].text);
		twitter.reportPostForTest(true);
		Assert.Equal(300, pm.getPrefsGold());
		Assert.Equal("300", s.uLabelHeartTxt.text);
		Assert.True(s.items[0].transform.Find("lock").gameObject.activeSelf);
		Assert.Equal(got(300), notice);
		main.popup.ClosPopUP();
		twitter.reportPostForTest(true);
		Assert.Equal(300, pm.getPrefsGold());
		Assert.Equal("[1a2e45]" + Localization.Get("GET_HEART_FAIL") + "[-]", notice);
		main.popup.ClosPopUP();

		// Facebook: asks first, "yes" opens the page, resuming pays 300 once
		click(button(s.gameObject, "item_1/take", s.gameObject));
		Assert.Equal(Localization.Get("TEXT1"), notice);
		click(main.popup.notice.transform.Find("boxGroup/btnGroup/two/yes").gameObject);
		Assert.Equal(new[] { "https://www.facebook.com/SampleStudioTW/" }, Application.openedUrls);
		Assert.Equal(300, pm.getPrefsGold());
		// The 300 is paid on return to the app, not on yes: gold goes from 300 to 600 only after
		// the resume.
		resume();
		Assert.Equal(600, pm.getPrefsGold());
		Assert.Equal(got(300), notice);
		Assert.True(s.items[1].transform.Find("lock").gameObject.activeSelf);
		// Item row 1 maps to event button 0, and row 2 to button 1. Their child c hides once the
		// reward is taken or declined.
		Assert.False(s.mEventBtns[0].transform.GetChild(2).gameObject.activeSelf);
		main.popup.ClosPopUP();
		resume();
		Assert.Equal(600, pm.getPrefsGold());

		// YouTube declined: the reward is given up, its button changes, resuming pays nothing
		click(button(s.gameObject, "item_2/take", s.gameObject));
		click(main.popup.notice.transform.Find("boxGroup/btnGroup/two/close").gameObject);
		// Declining still records GOLD_EVENT_2, so the following resume owes nothing.
		Assert.True(pm.getPrefsBoolean(pm.GOLD_EVENT + "_2"));
		Assert.False(s.mEventBtns[1].transform.GetChild(2).gameObject.activeSelf);
		resume();
		Assert.Equal(600, pm.getPrefsGold());
	}

	[Fact]
	public void kakao_pays_on_resume_after_yes_once_and_keeps_the_cover()
	{
		scene();
		Kakao_Event k = screen<Kakao_Event>("kakao");
		k.gObjBlck = child(k.gameObject, "cover");
		k.gObjBlck.SetActive(false);
		k.gameObject.SetActive(true);
		// Resuming before yes pays nothing; only yes sets up the payout.
		resume();
		Assert.Equal(0, pm.getPrefsGold());

		click(button(k.gameObject, "yes", k.gameObject));
		Assert.Equal(new[] { "https://goto.kakao.com/@samplestudio" }, Application.openedUrls);
		resume();
		Assert.Equal(300, pm.getPrefsGold());
		Assert.Equal("300", main.titleBar.GetComponent<TitleView>().goldTxt.text);
		Assert.True(pm.getPrefsBoolean("kakao_yellow_key"));
		Assert.True(k.gObjBlck.activeSelf);
		resume();
		Assert.Equal(300, pm.getPrefsGold());

		k.gObjBlck.SetActive(false);
		k.gameObject.SetActive(false);
		// Re-enabling reads kakao_yellow_key and shows the cover again, even though the test hid
		// it.
		k.gameObject.SetActive(true);
		Assert.True(k.gObjBlck.activeSelf);
	}

	[Fact]
	public void rewarded_video_shows_only_after_a_load_and_prints_its_events()
	{
		new GameObject("video").AddComponent<RewardedVideo>();
		frames(1);
		// Show before any request only logs that the ad is not ready.
		GUI.clickButton("Show\nRewarded Video");
		frames(1);
		Assert.Equal(new[] { "Rewarded based video ad is not ready yet" }, Debug.lines);

		Debug.lines.Clear();
		GUI.clickButton("Request\nRewarded Video");
		frames(1);
		// After a request, show runs the whole event chain, logged in order, with a reward of type
		// coins and amount 1.
		GUI.clickButton("Show\nRewarded Video");
		frames(1);
		Assert.Equal(new[] { "OnRewardBasedVideoLoaded", "OnrewardBasedVideoOpened", "OnRewardBasedVideoStarted",
			"OnRewardBasedVideoRewarded: type=coins amount=1", "OnRewardBasedVideoClosed" }, Debug.lines);
	}
}
