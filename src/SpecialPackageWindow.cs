/*
 * Shows, for each of the three girl item slots, whether the special package item can be bought,
 * equipped or stripped, and swaps to a magic-use button inside story or ending scenes. On enable
 * it refreshes the buttons and subscribes to SpecialPackageMng.OnBuyProcessFinish, so a finished
 * purchase refreshes them again; on disable it unsubscribes. Clicks open the package popup for buy
 * and pass equip, strip and use to SpecialPackageMng.
 */
using UnityEngine;


public class SpecialPackageWindow : EventManager {

	public GameObject[] btnObjs;

	public GameObject magicUseBtn;

	enum btnName {
		buy,
		equip,
		strip,
	}

	/// <summary>
	/// The declaration order gives the slot index used in prefs keys and in GIRL_ITEM_NO[3], and
	/// each name must match a btnObjs object name and a button's parent name.
	/// </summary>
	enum equipType {
		hair,
		closet,
		acc,
	}


	void OnEnable() {

		SetBtn();
		MagicBtnSetting();

		SpecialPackageMng.OnBuyProcessFinish += BuyProcessFinish;
	}
	
	void OnDisable() {
		SpecialPackageMng.OnBuyProcessFinish -= BuyProcessFinish;
	}
	
	void BuyProcessFinish() {
		SetBtn();
	}

	public override void OnClick(GameObject gui) {
        switch (gui.name)
        {
            case "buy":
                Main.Instance.playSingleffect("e_button");

                Popup.Instance.OpenPopUP("package", null, null, null, false);

                break;
            case "equip":
                Main.Instance.playSingleffect("e_button");

                // The button's parent is named after its slot, so a parent named closet gives
                // index 1, which selects that slot's item number from the package item list.
                int _itemType = GetItemType(gui.transform.parent.gameObject.name);
                int _itemNo = int.Parse(Strings.Instance.GIRL_ITEM_NO[3][_itemType]);
                SpecialPackageMng.Instance.EquipItem(_itemType, _itemNo, true);

                break;
            case "strip":
                Main.Instance.playSingleffect("e_button");

                int _itemTypeS = GetItemType(gui.transform.parent.gameObject.name);
                SpecialPackageMng.Instance.StripItem(_itemTypeS);

                break;
            case "use":
                Main.Instance.playSingleffect("e_button");

                SpecialPackageMng.Instance.UseSpecialMagicItem();

                break;
        }
	}


	void SetBtn() {

		// Not owned shows buy, owned and currently worn shows strip, and owned but not worn shows
		// equip; ownership uses the GIRL_ITEM prefix, slot and item number joined by underscores,
		// and the worn item is read from GIRL_ITEM_ON plus the slot.
		for(int i=0; i<System.Enum.GetValues(typeof(equipType)).Length; i++) {
			int item = int.Parse(Strings.Instance.GIRL_ITEM_NO[3][i]);

			string _equipItems = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}_{2}", PlayerPrefsManager.Instance.GIRL_ITEM, i, item).ToString();
			if(PlayerPrefsManager.Instance.getPrefsBoolean(_equipItems)) {
				string _equipItemOn = Strings.Instance.sbBuilder().AppendFormat("{0}_{1}", PlayerPrefsManager.Instance.GIRL_ITEM_ON, i).ToString();
				if(item == PlayerPrefsManager.Instance.getPrefsInt(_equipItemOn)) {
					BtnSetActive(btnName.strip, (equipType)i);
				} else {
					BtnSetActive(btnName.equip, (equipType)i);
				}
			} else {
				BtnSetActive(btnName.buy, (equipType)i);
			}

		}
	}

	void BtnSetActive(btnName _btnName, equipType _equipType) {
		string _btnStr = _btnName.ToString();
		GameObject _equipTypeBtnObj = GetEquipTypeBtnObj(_equipType);

		// Only the child whose name equals the button name stays active; every other child is
		// hidden.
		for(int i=0; i<_equipTypeBtnObj.transform.childCount; i++) {
			if(string.Equals(_equipTypeBtnObj.transform.GetChild(i).name, _btnName.ToString())) {
				_equipTypeBtnObj.transform.GetChild(i).gameObject.SetActive(true);
			} else {
				_equipTypeBtnObj.transform.GetChild(i).gameObject.SetActive(false);
			}
		}
	}

	GameObject GetEquipTypeBtnObj(equipType _equipType) {
		GameObject _btnObj = null;

		for(int i=0; i<btnObjs.Length; i++) {
			if(string.Equals(btnObjs[i].name, _equipType.ToString())) {
				_btnObj = btnObjs[i];
			}
		}

		return _btnObj;
	}

	int GetItemType(string _typeName) {
		int _typeNo = -1;

		switch(_typeName) {
		case "hair":
			_typeNo = (int)equipType.hair;
			break;
		case "closet":
			_typeNo = (int)equipType.closet;
			break;
		case "acc":
			_typeNo = (int)equipType.acc;
			break;
		}

		return _typeNo;
	}

	void MagicBtnSetting() {
		// Without the package flag, the slot buttons are hidden while a Story_Event or
		// Ending_Event instance exists and shown otherwise, and the magic button and its label are
		// left untouched.
		if(!PlayerPrefsManager.Instance.getPrefsBoolean(PlayerPrefsManager.Instance.SPECIAL_PACKAGE_KEY)) {

			if(tallaDexSingleTone<Story_Event>.Instance != null || tallaDexSingleTone<Ending_Event>.Instance != null) {

				for(int i=0; i<btnObjs.Length; i++) {
					btnObjs[i].SetActive(false);
				}

			} else {

				for(int i=0; i<btnObjs.Length; i++) {
					btnObjs[i].SetActive(true);
				}

			}

			return;
		}

		// Only open numbers 2 and 3 change the label; any other value keeps the current text.
		switch(MagicBox_Event.mBtnOpenNo) {
		case 2:
			magicUseBtn.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("TRANS_MAGICGIRL", true);
			break;
		case 3:
			magicUseBtn.transform.GetChild(0).GetComponent<UILabel>().text = Localization.Get("USE", true);
			break;
		}

		if(tallaDexSingleTone<Story_Event>.Instance != null || tallaDexSingleTone<Ending_Event>.Instance != null) {
			for(int i=0; i<btnObjs.Length; i++) {
				btnObjs[i].SetActive(false);
			}

			magicUseBtn.SetActive(true);
		} else {
			for(int i=0; i<btnObjs.Length; i++) {
				btnObjs[i].SetActive(true);
			}

			magicUseBtn.SetActive(false);
		}
	}

}
