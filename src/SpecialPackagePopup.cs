/*
 * Drives a purchase popup for one of two special packages, chosen by mPupupType. On enable it
 * picks a language-specific background sprite, subscribes to that package's purchase event on
 * Main, and restores the check mark from a stored boolean. On disable it removes that
 * subscription. Clicking buy starts the in-app purchase of that package's product, check toggles
 * and stores the mark, and close closes the popup; a completed purchase also closes it through
 * OnBuypackage.
 */
using UnityEngine;


public class SpecialPackagePopup : EventManager {

	public GameObject checkObj;

	public Sprite[] bgImg;
	public UI2DSprite background;

	public POPUP_TYPE mPupupType;

	public enum POPUP_TYPE {
		package1,
		package2,
	}

	void OnEnable() {
		if(POPUP_TYPE.package1 == mPupupType) {
			background.sprite2D = findBg();
			Main.Instance.OnBuyPakage += OnBuypackage;
		} else if(POPUP_TYPE.package2 == mPupupType) {
			background.sprite2D = findBg2();
			Main.Instance.OnBuyPakage2 += OnBuypackage;
		}

		// The check mark is optional; without it the stored flag is neither read nor shown.
		if(!Equals(checkObj, null)) {
			if(POPUP_TYPE.package1 == mPupupType) {
				checkObj.SetActive(PlayerPrefsManager.Instance.getPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY));
			} else if(POPUP_TYPE.package2 == mPupupType) {
				checkObj.SetActive(PlayerPrefsManager.Instance.getPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY));
			}
		}
	}

	/// <summary>
	/// Removes the handler of the same event chosen in OnEnable, so mPupupType must not change
	/// while the popup is enabled or the handler stays attached.
	/// </summary>
	void OnDisable() {
		if(POPUP_TYPE.package1 == mPupupType) {
			Main.Instance.OnBuyPakage -= OnBuypackage;
		} else if(POPUP_TYPE.package2 == mPupupType) {
			Main.Instance.OnBuyPakage2 -= OnBuypackage;
		}
	}


	public override void OnClick(GameObject gui) {
		if(gui.name.Equals("buy")) {
			Main.Instance.playSingleffect("e_button");

			if(POPUP_TYPE.package1 == mPupupType) {
				Day7InappManager.Instance.InappPurchase(Strings.Instance.INAPP_PRODUCT_NAME[3]);	// daily 스페셜패키지
			} else if(POPUP_TYPE.package2 == mPupupType) {
				Day7InappManager.Instance.InappPurchase(Strings.Instance.INAPP_PRODUCT_NAME[4]);
			}

		} else if(gui.name.Equals("check")) {
			SetCheck();

		} else if(gui.name.Equals("close")) {
			Popup.Instance.ClosPopUP(false);

		}
	}

    void OnBuypackage()
    {
        Popup.Instance.ClosPopUP(false);
    }

	void GiveHeart(int _value) {
		PlayerPrefsManager.Instance.setPrefsGold(_value);
		Main.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
	}

	public void SetCheck() {
		if(Equals(checkObj,null)) {
			return;
		}

		// Flips the mark and writes the new state under this package's key, so the next OnEnable
		// shows it again.
		if(checkObj.activeSelf) {
			checkObj.SetActive(false);
			if(POPUP_TYPE.package1 == mPupupType) {
				PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY, false);
			} else if(POPUP_TYPE.package2 == mPupupType) {
				PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY, false);
			}
		} else {
			checkObj.SetActive(true);
			if(POPUP_TYPE.package1 == mPupupType) {
				PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_POPUP_TODAY_KEY, true);
			} else if(POPUP_TYPE.package2 == mPupupType) {
				PlayerPrefsManager.Instance.setPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE2_POPUP_TODAY_KEY, true);
			}
		}
	}

	/// <summary>
	/// Returns the bgImg sprite named for the current language, using the TW name when the language
	/// is neither TW nor CH, and null when no sprite has that name.
	/// </summary>
	Sprite findBg() {
		string _findStr = "package_popup_tw";

		if(Localization.language.Equals("TW")) {
			_findStr = "package_popup_tw";
		} else if(Localization.language.Equals("CH")) {
			_findStr = "package_popup_ch";
		}

		for(int i=0; i<bgImg.Length; i++) {
			if(_findStr.Equals(bgImg[i].name)) {
				return bgImg[i];
			}
		}

		return null;
	}

	Sprite findBg2() {
		string _findStr = "package2_popup_tw";

		if(Localization.language.Equals("TW")) {
			_findStr = "package2_popup_tw";
		} else if(Localization.language.Equals("CH")) {
			_findStr = "package2_popup_ch";
		}

		for(int i=0; i<bgImg.Length; i++) {
			if(_findStr.Equals(bgImg[i].name)) {
				return bgImg[i];
			}
		}

		return null;
	}
}
