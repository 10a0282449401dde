// The base of every test: one collection, run one at a time, with the engine, the game's static
// state, the stand-ins and PlayerPrefs (a temporary file) reset before each test.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

[CollectionDefinition("game", DisableParallelization = true)]
public class GameCollection {}

[Collection("game")]
public abstract class GameTest : IDisposable
{
	static Dictionary<FieldInfo, object> initialStatics;
	readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
	string artRoot;

	protected GameTest()
	{
		Engine.Reset();
		if (initialStatics == null)
			initialStatics = gameStatics().ToDictionary(f => f, f => f.GetValue(null));
		foreach (KeyValuePair<FieldInfo, object> pair in initialStatics) pair.Key.SetValue(null, pair.Value);
		Day7ADLib.Instance = new Day7ADLib();
		Day7OfferwallAds.Instance = new Day7OfferwallAds();
		GoogleMobileAds.Api.RewardBasedVideoAd.Instance = new GoogleMobileAds.Api.RewardBasedVideoAd();
		ScreenshotManager.savedImages.Clear();
		UnityEngine.Application.openedUrls.Clear();
		UnityEngine.Debug.lines.Clear();
		UnityEngine.Debug.quiet = true;
		PlayerPrefs.path = prefsFile;
		Localization.language = "TW";
		Localization.Reload();
	}

	static IEnumerable<FieldInfo> gameStatics()
	{
		return typeof(Main).Assembly.GetTypes()
			.Where(t => t.Namespace == null && !t.IsGenericTypeDefinition)
			.SelectMany(t => t.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			.Where(f => !f.IsInitOnly && !f.IsLiteral);
	}

	public virtual void Dispose()
	{
		Engine.Reset();
		if (File.Exists(prefsFile)) File.Delete(prefsFile);
		Resources.root = null;
		if (artRoot != null) Directory.Delete(artRoot, true);
	}

	/// <summary>Runs n frames of a thirtieth of a second.</summary>
	protected static void frames(int n = 1) { for (int i = 0; i < n; i++) Engine.Step(1f / 30f); }
	/// <summary>Runs frames until the game time has moved on by seconds.</summary>
	protected static void run(float seconds) { Engine.run(seconds); }

	/// <summary>A child object of parent (made when it is not there), with the components given.</summary>
	protected static GameObject child(GameObject parent, string path, params Type[] components)
	{
		GameObject cur = parent;
		foreach (string part in path.Split('/'))
		{
			Transform t = cur.transform.Find(part);
			cur = t != null ? t.gameObject : MainScene.child(cur, part);
		}
		foreach (Type type in components) if (cur.GetComponent(type) == null) cur.AddComponent(type);
		return cur;
	}

	/// <summary>A button under parent whose ClickEventReceiver passes clicks on to receiver, as NGUI's buttons do.</summary>
	protected static GameObject button(GameObject parent, string path, GameObject receiver)
	{
		GameObject b = child(parent, path, typeof(BoxCollider2D));
		ClickEventReceiver r = b.GetComponent<ClickEventReceiver>() ?? b.AddComponent<ClickEventReceiver>();
		r.Reciver = receiver;
		return b;
	}

	/// <summary>Clicks a button: NGUI sends OnClick to the clicked object.</summary>
	protected static void click(GameObject button) { button.SendMessage("OnClick"); }

	protected static string prefString(string key) { return PlayerPrefs.GetString(key); }
	protected static GameObject at(Component c, string path) { return c.transform.Find(path).gameObject; }
	protected static string text(GameObject parent, string path) { return parent.transform.Find(path).GetComponent<UILabel>().text; }

	/// <summary>Steps frames of real time until done, as the start does while a request is under way.</summary>
	protected static void waitFor(Func<bool> done)
	{
		for (int i = 0; i < 500 && !done(); i++) { Engine.Step(0.01f); System.Threading.Thread.Sleep(5); }
	}

	/// <summary>A dialog of Popup (its inspector field of that name) with the bg and boxGroup tweens, the button groups and the labels named under boxGroup.</summary>
	protected static GameObject dialog(Popup popup, string name, params string[] labels)
	{
		GameObject d = child(popup.gameObject, name);
		child(d, "bg", typeof(UISprite), typeof(TweenAlpha));
		child(d, "boxGroup", typeof(TweenScale), typeof(TweenAlpha));
		foreach (string l in labels) child(d, "boxGroup/" + l, typeof(UILabel));
		child(d, "boxGroup/btnGroup/one"); child(d, "boxGroup/btnGroup/two");
		d.SetActive(false);
		typeof(Popup).GetField(name).SetValue(popup, d);
		return d;
	}

	/// <summary>Every GameObject or UILabel field of s still empty gets a child named after it.</summary>
	protected static void fill(MonoBehaviour s)
	{
		foreach (FieldInfo f in s.GetType().GetFields().Where(f => f.GetValue(s) == null))
			if (f.FieldType == typeof(GameObject)) f.SetValue(s, child(s.gameObject, f.Name, typeof(UISprite), typeof(UI2DSprite)));
			else if (f.FieldType == typeof(UILabel)) f.SetValue(s, child(s.gameObject, f.Name, typeof(UILabel)).GetComponent<UILabel>());
	}

	/// <summary>A bundle of the type ("sound", "illust" ...) with blank assets listed under their paths, as the asset-loading scene fills Main's tables.</summary>
	protected static void bundle(Main main, string type, params string[] paths)
	{
		AssetBundle b = new AssetBundle();
		foreach (string p in paths)
		{
			string name = Path.GetFileNameWithoutExtension(p);
			b.add(p, type == "sound" ? (UnityEngine.Object)new AudioClip { name = name } : Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero));
		}
		main.mAssetBundleTable[type] = b;
		main.mAssetBundleNameTable[type] = b.GetAllAssetNames();
	}

	/// <summary>Blank placeholder images under a Resources root of this test only.</summary>
	protected void art(params string[] paths)
	{
		artRoot = Path.Combine(Path.GetTempPath(), "art-" + Guid.NewGuid().ToString("N"));
		foreach (string p in paths)
		{
			string f = Path.Combine(artRoot, p + ".png");
			Directory.CreateDirectory(Path.GetDirectoryName(f));
			File.WriteAllBytes(f, new byte[0]);
		}
		Resources.root = artRoot;
	}
}
