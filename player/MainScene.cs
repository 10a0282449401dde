// The main scene that the engine would load from the scene file: the objects Main holds, set up as the
// scene's inspector fields give them, then activated so Awake runs with them in place.
using UnityEngine;

public static class MainScene
{
	/// <summary>Builds the main scene with WWWNetwork pointed at serverUrl, and returns its Main.</summary>
	public static Main build(string serverUrl)
	{
		GameObject network = new GameObject("WWWNetwork");
		network.SetActive(false);
		WWWNetwork www = network.AddComponent<WWWNetwork>();
		www.ServerURL = serverUrl;
		www.CouponServerURL = serverUrl;
		network.SetActive(true);

		GameObject root = new GameObject("Main");
		root.SetActive(false);
		Main main = root.AddComponent<Main>();
		main.popup = child(root, "Popup").AddComponent<Popup>();
		main.gObjBlack = child(root, "Black");
		main.gObjBlack.AddComponent<UISprite>();
		main.gObjBlack.SetActive(false);
		main.mMainCamera = child(root, "Camera").AddComponent<Camera>();
		main.gObjClickParticle = child(root, "ClickParticle");

		main.titleBar = child(root, "TitleBar");
		main.titleBar.SetActive(false);
		TitleView title = main.titleBar.AddComponent<TitleView>();
		title.goldTxt = child(main.titleBar, "gold").AddComponent<UILabel>();
		title.uLabelPopupGoldTxt = new UILabel[0];
		title.gObjBack = child(main.titleBar, "back");
		title.hideADObject = new GameObject[0];
		title.mEventBtns = new GameObject[] { child(main.titleBar, "facebook"), child(main.titleBar, "youtube"), child(main.titleBar, "instagram") };
		root.SetActive(true);
		return main;
	}

	public static GameObject child(GameObject parent, string name)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go;
	}
}
