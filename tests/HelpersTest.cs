/*
 * These tests exercise small helper components on bare GameObjects: Util's screen and mouse
 * scaling, its timed pause of Time.timeScale and its hierarchy lookups, CameraShake's two-second
 * shake, ChangeFontType's label reports and font swap, MyComponent's start-up line and iRandom's
 * range. Each test builds its own objects and moves time with the GameTest run and frames helpers.
 * The output is read back from transforms, Debug.lines and a GUIText.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Util, CameraShake, ChangeFontType, MyComponent and iRandom.
public class HelpersTest : GameTest
{
	[Fact]
	public void util_maps_screen_and_mouse_and_pauses_time()
	{
		GameObject go = new GameObject("Util");
		Util util = go.AddComponent<Util>();
		// The screen size is set before SetChangeScreen so the rate and the mouse mapping are
		// computed from 400 by 960. The finally block restores 720 by 1280 even when an assert
		// fails, so the later steps and tests see the default size.
		Screen.width = 400; Screen.height = 960;
		try
		{
			util.SetChangeScreen();
			Assert.Equal(new Vector2(0.5f, 2f), util.SCREENRATE);
			Input.mousePosition = new Vector3(100, 240, 0);
			util.UpdateMousePosition();
			Assert.Equal(new Vector2(200, 360), util.GetMousePosition());
		}
		finally { Screen.width = 720; Screen.height = 1280; }
		// This runs after the restore, so the centred rect is taken at 720 by 1280. The two rects
		// are compared through ToString rather than as structs.
		Rect r = util.GetCenterScreen(100, 80);
		Assert.Equal(new Rect(350, 200, 100, 80).ToString(), r.ToString());

		// The scale drops to 0.1 at once. After 0.09 s it is still 0.1, and after 0.11 s in all it
		// is back to 1.
		util.StartCoroutine(util.TimeEventPause(0.1f, 1f));
		Assert.Equal(0.1f, Time.timeScale);
		run(0.09f);
		Assert.Equal(0.1f, Time.timeScale);
		run(0.02f);
		Assert.Equal(1f, Time.timeScale);

		GameObject tree = new GameObject("root");
		GameObject leaf = child(tree, "a/b", typeof(UILabel));
		// The leaf is inactive, yet FindInChildren still finds "b" two levels down.
		// SetActiveRecursively with true has to reach it through "a" to make it active in the
		// hierarchy.
		leaf.SetActive(false);
		Assert.Same(util, Util.GetSafeComponent<Util>(go));
		Assert.Null(Util.GetSafeComponent<Util>(tree));
		Assert.Same(leaf, Util.FindInChildren(tree, "b"));
		Assert.Null(Util.FindInChildren(tree, "c"));
		Util.SetActiveRecursively(tree, true);
		Assert.True(leaf.activeInHierarchy);
		Util.SetActiveRecursively(tree, false);
		Assert.False(leaf.activeSelf);
	}

	[Fact]
	public void camera_shake_moves_for_two_seconds_then_returns()
	{
		GameObject cam = new GameObject("camera");
		cam.transform.localPosition = new Vector3(1, 2, 3);
		CameraShake shake = cam.AddComponent<CameraShake>();
		// One frame lets the component start before the shake is played.
		frames(1);
		shake.PlayCameraShake();
		frames(2);
		Assert.NotEqual(new Vector3(1, 2, 3), cam.transform.localPosition);
		// The camera is still displaced at 1.5 s but is back exactly at (1, 2, 3) after 2.1 s.
		run(1.5f);
		Assert.NotEqual(new Vector3(1, 2, 3), cam.transform.localPosition);
		run(0.6f);
		Assert.Equal(new Vector3(1, 2, 3), cam.transform.localPosition);
	}

	[Fact]
	public void change_font_type_reports_labels_and_swaps_fonts()
	{
		GameObject root = new GameObject("ui");
		ChangeFontType tool = root.AddComponent<ChangeFontType>();
		child(root, "title", typeof(UILabel)).GetComponent<UILabel>().text = "Hello";
		GameObject local = child(root, "menu/local", typeof(UILabel), typeof(UILocalize));
		// The localized label is inactive, but it is still counted below, so the reports include
		// inactive children.
		local.SetActive(false);

		tool.OnShowStaticLabel();
		Assert.Contains("- LabelName : title, Text : Hello", Debug.lines);
		Assert.Contains("*** Static Label Count : 1 ***", Debug.lines);
		tool.OnShowLocalizeLabel();
		Assert.Contains("*** Localize Label Count : 1 ***", Debug.lines);
		tool.OnShowLabelText();
		Assert.Contains("**** Label Count : 2 ****", Debug.lines);

		UIFont font = new GameObject("font").AddComponent<UIFont>();
		tool.OnRevertFontType(font);
		Assert.All(root.GetComponentsInChildren<UILabel>(true), l => Assert.Same(font, l.bitmapFont));
	}

	[Fact]
	public void my_component_appends_its_line_and_random_stays_in_range()
	{
		GameObject text = new GameObject("GUI Text");
		text.AddComponent<GUIText>().text = "log";
		GameObject go = new GameObject("c");
		// The component is added while its object is inactive so that MyName and JustSomething are
		// set before its start-up runs. The expected text shows the line appended after the
		// existing "log" with a newline.
		go.SetActive(false);
		MyComponent c = go.AddComponent<MyComponent>();
		c.MyName = "cube"; c.JustSomething = 7;
		go.SetActive(true);
		frames(1);
		Assert.Equal("log\nComponent started! cube [7]", text.GetComponent<GUIText>().text);

		// Fifty draws of Range(3, 6) all land in 3 to 5, so the upper bound is never returned.
		Assert.All(Enumerable.Range(0, 50).Select(i => iRandom.Range(3, 6)), n => Assert.InRange(n, 3, 5));
	}
}
