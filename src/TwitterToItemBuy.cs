/*
 * Runs a screen that shows a character and posts a screenshot to Twitter through TwitterManager,
 * for a one-time heart reward per item. Callers set the item with SetPostData, which also shows
 * the reward. Setting showChr then moves that character under twitterPivot, restores the buttons
 * and plays the enter animation while fading out the title bar and, if open, the magic box. A post
 * success is received only while the object is enabled; it adds the hearts through setPrefsGold
 * once per item name and hides the Next button. The back click plays the exit animation and fades
 * the hidden parts back in.
 */
using UnityEngine;
using System.Collections;

public class TwitterToItemBuy : EventManager
{
    public enum EItemType
    {
        single,
        set,
        package
    }

    public enum EShowChr
    {
        Saebom,
        Taro,
    }

    /// <summary>
    /// 새봄
    /// </summary>
    public GameObject saebomChr;

    /// <summary>
    /// 타로
    /// </summary>
    public GameObject taroChr;

    /// <summary>
    /// 메인카메라로 Attach
    /// </summary>
    public Transform basePivot;

    /// <summary>
    /// UI카메라 Attach
    /// </summary>
    public Transform twitterPivot;

    public UILabel labelHeart;

    public GameObject hideUI;

    /// <summary>
    /// 0 : Back, 1 : Next
    /// </summary>
    public GameObject[] buttons;
    /// <summary>
    /// The Back button's position from Awake, restored by SetButtons(true) after SetButtons(false)
    /// moved it to the Next button's place.
    /// </summary>
    private Vector3 mInitBackBtnPos;

    /// <summary>
    /// Remembers whether entering faded out the magic box, so leaving fades it back in only in that
    /// case.
    /// </summary>
    private bool mIsMagicBoxOpen = false;

    /// <summary>
    /// 트위터를 통해 구매할 아이템이름(ImageType이 _001_ 이런식이면 001이름)
    /// </summary>
    private string mItemName = string.Empty;

    /// <summary>
    /// 단일인지, 세트인지에 따라 지급될 하트개수가 다름
    /// </summary>
    private EItemType mItemType;

    private string mCharmPoint = string.Empty;

    private EShowChr mShowChr;

    public string itemName { get { return mItemName; } }
    public string charmPoint { get { return mCharmPoint; } }

    /// <summary>
    /// 보여줄 캐릭터에 따라 분리(상태 값 세팅으로만 인터페이스가 가능하도록)
    /// </summary>
    public EShowChr showChr
    {
        get { return mShowChr; }
        set
        {
            // Without twitterPivot the setter returns before storing the value, so showChr keeps
            // its old value and nothing is shown.
            if (twitterPivot == null) return;

            mShowChr = value;
            switch (value)
            {
                case EShowChr.Saebom: ChrInit(saebomChr); break;
                case EShowChr.Taro: ChrInit(taroChr); break;
            }

            SetButtons();
            AnimPlay(true);
        }
    }

    void Awake()
    {
        if (!object.Equals(buttons[0], null)) mInitBackBtnPos = buttons[0].transform.localPosition;
    }

    void OnEnable()
    {
        // Added on enable and removed on disable, so a post result reaches only an active window
        // and the handler is not added twice.
        Singleton<TwitterManager>.Instance.OnTwitterPostSuccess += this.OnPostSuccess;
    }

    void OnDisable()
    {
        Singleton<TwitterManager>.Instance.OnTwitterPostSuccess -= this.OnPostSuccess;
    }

    public override void OnClick(GameObject gui)
    {
        if ("back".Equals(gui.name))
        {
            HidePostWindow();
        }
        else if ("post".Equals(gui.name))
        {
            string sRes = string.Empty;
            sRes = Localization.Get("REVIEW-AND-URL", true);

            int width = Screen.width;
            int height = Screen.height;
            // The capture leaves out a strip 8% of the screen height. On a 1920x1080 screen
            // (int)(1080*0.08) is 86, so a 1920x994 texture is read starting at y=86.
            Texture2D tex = new Texture2D(width, (height - (int)((float)height * 0.08f)), TextureFormat.RGB24, false);
            tex.ReadPixels(new Rect(0, (int)((float)height * 0.08f), width, height - (int)((float)height * 0.08f)), 0, 0);
            tex.Apply();
            // The localized post text gets the REVIEW-AND-URL text as its {0}.
            Singleton<TwitterManager>.Instance.TwitterPostSend(string.Format(Localization.Get("TWITTER_ITEM_GET_LINES", true), sRes), tex);

            Destroy(tex);
        }
    }

    /// <summary>
    /// 메인카메라에 잡힐 캐릭터 붙이기(보유하지 않는 캐릭터를 보여줄 때만 동작함)
    /// </summary>
    public void SendByBasePivot()
    {
        // Only Saebom and Taro are handled: the current character moves under basePivot and is
        // restarted through ObjRenew.
        switch (showChr)
        {
            case EShowChr.Saebom:
                saebomChr.transform.parent = basePivot;
                StartCoroutine(ObjRenew(saebomChr));
                break;

            case EShowChr.Taro:
                taroChr.transform.parent = basePivot;
                StartCoroutine(ObjRenew(taroChr));
                break;
        }
    }

    public void HidePostWindow()
    {
		Home_Event.mHeartPackageFlag = false;
		
        AnimPlay(false);
    }

    /// <summary>
    /// Deactivates the object, waits for the end of the frame, then reactivates it and plays its
    /// default Animation.
    /// </summary>
    IEnumerator ObjRenew(GameObject obj)
    {
        obj.SetActive(false);
        yield return new WaitForEndOfFrame();
        obj.SetActive(true);
        obj.GetComponent<Animation>().Play();
    }

    /// <summary>
    /// 애니메이션
    /// </summary>
    private void AnimPlay(bool _isForward)
    {
        if (_isForward)
        {
            StartCoroutine(MonoSingleton<Main>.Instance.onFadeOut(MonoSingleton<Main>.Instance.titleBar));
            GetComponent<Animation>().Play("Twitter_Anim");

            // The magic box is faded only if it is active, and the flag records this for the exit
            // path.
            if (tallaDexSingleTone<Popup>.Instance.magicBox.activeSelf)
            {
                StartCoroutine(MonoSingleton<Main>.Instance.onFadeOut(tallaDexSingleTone<Popup>.Instance.magicBox));
                mIsMagicBoxOpen = true;
            }
        }
        else
        {
            StartCoroutine(MonoSingleton<Main>.Instance.onFadeIn(MonoSingleton<Main>.Instance.titleBar));
            GetComponent<Animation>().Play("Twitter_Exit_Anim");

            if (mIsMagicBoxOpen)
            {
                StartCoroutine(MonoSingleton<Main>.Instance.onFadeIn(tallaDexSingleTone<Popup>.Instance.magicBox));
                mIsMagicBoxOpen = false;
            }
        }
    }

    private void ChrInit(GameObject _obj)
    {
        // skeleton type일 때는 캐릭터가 안 보이는 현상 발생하므로 change Parent
        twitterPivot.localPosition = Vector3.zero;
        _obj.transform.parent = twitterPivot;

        // Taro gets its own pivot offset of (-100, -220, 0); any other object keeps the zero
        // position set above.
        if (object.Equals(_obj, taroChr))
            twitterPivot.localPosition = new Vector3(-100f, -220f, 0);

        // Alpha is forced to 1 so a character that faded earlier shows fully.
        if (_obj.GetComponent<AnimatedAlpha>() != null)
            _obj.GetComponent<AnimatedAlpha>().alpha = 1f;
    }

    /// <summary>
    /// PostData Setter(이미지 파일명, 아이템타입, 아이템매력)
    /// </summary>
    public void SetPostData(string _itemName, EItemType _itemType, string _charmPoint = "+0")
    {
        mItemName = _itemName;
        mItemType = _itemType;					// 타입에 따른 하트 차등 지급을 위함
        mCharmPoint = _charmPoint;

        // The label shows the reward for the type at once; for example, set shows 1000.
        labelHeart.text = GetHeartByType(mItemType).ToString();
    }

    private void OnPostSuccess(bool isSuccess)
    {
        // A failed post does nothing here.
        if (isSuccess)
        {
            // 아이템 획득 성공에 따른 매력 상승
            string sname = mItemName;
            string skeyName = MonoSingleton<Strings>.Instance.sbBuilder()
                .AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.DRESS_TWITTER_POST, sname).ToString();

            // The flag key is DRESS_TWITTER_POST, an underscore and the item name, so each item
            // name pays only once; any later successful post shows only GET_HEART_FAIL.
            if (!MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(skeyName))
            {
                int iHeart = GetHeartByType(mItemType);
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(iHeart);
                MonoSingleton<Main>.Instance.titleBar.GetComponent<TitleView>().viewGoldUI();
                MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(skeyName, true);

                // The localized text is wrapped in color markup first and then formatted again, so
                // its own {0} receives the heart count: a text "Got {0}" ends as "[1a2e45]Got
                // 200[-]" for a single item.
                string sresult = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART", true));
                string scontent = string.Format(sresult, iHeart);
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", scontent);

                // Hides Next and moves Back into the place where Next was.
                SetButtons(false);
            }
            else
            {
                string sresult = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART_FAIL", true));
                tallaDexSingleTone<Popup>.Instance.OpenPopUP("notice", sresult);
            }
        }
    }

    private void ActiveUI(bool _isActive)
    {
        hideUI.SetActive(_isActive);
    }

    /// <summary>
    /// 이미지타입에 따른 하트 결정
    /// </summary>
    private int GetHeartByType(EItemType _type)
    {
        // single gives 200, while set and package both give 1000; the switch covers all three
        // values, and iResult stays 0 only for a value outside them.
        int iResult = 0;

        switch (_type)
        {
            case EItemType.single: iResult = 200; break;
            case EItemType.set: iResult = 1000; break;
            case EItemType.package: iResult = 1000; break;
        }

        return iResult;
    }

    /// <summary>
    /// 0 : Back, 1 : Next
    /// </summary>
    private void SetButtons(bool _isInit = true)
    {
        if (_isInit)
        {
            buttons[0].transform.localPosition = mInitBackBtnPos;
            buttons[1].SetActive(true);
        }
        else
        {
            buttons[0].transform.localPosition = buttons[1].transform.localPosition;
            buttons[1].SetActive(false);
        }
    }
}
