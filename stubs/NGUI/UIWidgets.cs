// Stand-in for NGUI's drawn elements (UIRect, UIWidget, UILabel, UISprite, UI2DSprite, UIPanel, UIFont, UILocalize, UI2DSpriteAnimation, AnimatedAlpha): they keep their state, nothing is drawn.
using UnityEngine;

public abstract class UIRect : MonoBehaviour {
	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect {
	public Color color = new Color(1f, 1f, 1f, 1f);

	public override float alpha {
		get { return color.a; }
		set { Color c = color; c.a = value; color = c; }
	}
}

public class UIPanel : UIRect {
	[SerializeField] float mAlpha = 1f;

	public override float alpha {
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}
}

public class UIFont : MonoBehaviour {
}

public class UILabel : UIWidget {
	[SerializeField] string mText = "";
	public UIFont bitmapFont;

	public string text {
		get { return mText; }
		set { mText = value ?? ""; }
	}
}

public class UISprite : UIWidget {
	public string spriteName;
}

public class UI2DSprite : UIWidget {
	public Sprite sprite2D;
}

// Sets the label on its object to the localized text of key (the label's own text when key is empty).
public class UILocalize : MonoBehaviour {
	public string key;
	bool mStarted;

	public string value {
		set {
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) lbl.text = value;
		}
	}

	void OnEnable() {
		if (mStarted) OnLocalize();
	}

	void Start() {
		mStarted = true;
		OnLocalize();
	}

	void OnLocalize() {
		if (string.IsNullOrEmpty(key)) {
			UILabel lbl = GetComponent<UILabel>();
			if (lbl != null) key = lbl.text;
		}
		if (!string.IsNullOrEmpty(key)) value = Localization.Get(key);
	}
}

// Shows frames one after another on the UI2DSprite of its object.
public class UI2DSpriteAnimation : MonoBehaviour {}

// An animated alpha value that it applies to the widget or panel on its object.
public class AnimatedAlpha : MonoBehaviour {
	public float alpha = 1f;

	void OnEnable() {
		LateUpdate();
	}

	void LateUpdate() {
		UIRect rect = GetComponent<UIRect>();
		if (rect != null) rect.alpha = alpha;
	}
}
