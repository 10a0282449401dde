/*
 * Runs a UI bar with a gold label, a back button, a set of objects switched on at enable, and
 * event buttons that pay a one-time gold reward for visiting social pages. OnClick routes taps by
 * GameObject name, and a social tap opens a confirmation popup whose answer reaches
 * SocialOpenUrlCallBack. Accepting opens the page and arms a flag if the reward is unclaimed. When
 * the app resumes, OnApplicationPause turns that flag into a delayed reward. Each reward is
 * recorded under a stored key built from GOLD_EVENT and a number, which hides its button from then
 * on.
 */
using UnityEngine;
using System.Collections;

public class TitleView : EventManager
{
    // UIObject 관련
    //count Label
    public UILabel goldTxt;
    public UILabel[]  uLabelPopupGoldTxt;

    public GameObject gObjBack;
    public GameObject[] hideADObject;

    //event button
    public GameObject[] mEventBtns;

    //event share flag
    private bool mSocialFacebookFlag = false;
    private bool mSocialYoutubeFlag = false;
    private bool mSocialInstagramFlag = false;


    /// <summary>
    /// Event buttons are shown only for language "TW"; viewEventBtnUI then hides any already
    /// claimed. This order has to stay, because that method never turns a button back on.
    /// </summary>
    void OnEnable()
    {
        if(!"TW".Equals(Localization.language))
        {
            for (int i = 0; i < mEventBtns.Length; i++)
            {
                mEventBtns[i].SetActive(false);
            }
        }

        else
        {
            for (int i = 0; i < mEventBtns.Length; i++)
            {
                mEventBtns[i].SetActive(true);
            }
        }

        // 이벤트 버튼 UI 표시 유무
        viewEventBtnUI();

        // gold text UI 사용할때
        viewGoldUI();
        //if customer is in special event no back button
        hideBackBtn();

        ActiveObject(hideADObject, true);
    }

    /// <summary>
    /// Runs with pause false when the app returns to the foreground, e.g. after the page opened by
    /// Application.OpenURL; each armed flag is cleared before its coroutine starts, so one return
    /// pays each armed reward once.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        //pause is paused
        if (pause)
        {
           
        }
        else
        {
            //share button flag 
            if(mSocialFacebookFlag)
            {
                mSocialFacebookFlag = false;
                StartCoroutine(DelayGivePopup(1));
            }

            if(mSocialYoutubeFlag)
            {
                mSocialYoutubeFlag = false;
                StartCoroutine(DelayGivePopup(2));
            }

            if(mSocialInstagramFlag)
            {
                mSocialInstagramFlag = false;
                StartCoroutine(DelayGivePopup(3));
            }
        }
    }
    

    public override void OnClick(GameObject gui)
    {
        // Back 버튼 (click)
        if ("back".Equals(gui.name))
        {
            Main.Instance.onClickBackBtn();
        }
        else if ("free1".Equals(gui.name))
        {
            Day7OfferwallAds.Instance.ShowOfferwallTapjoy();
        }
        else if("facebook".Equals(gui.name))
        {
            string popupString = Localization.Get("TEXT1");

            // The button name travels with the popup, so SocialOpenUrlCallBack can cast it back
            // from caller and tell which of the three pages was chosen.
            Popup.Instance.OpenPopUP("notice", popupString, SocialOpenUrlCallBack, "facebook", true);
        }
        else if("youtube".Equals(gui.name))
        {
            string popupString = Localization.Get("TEXT2");

            Popup.Instance.OpenPopUP("notice", popupString, SocialOpenUrlCallBack, "youtube", true);
        }
        else if("instagram".Equals(gui.name))
        {
 			string popupString = Localization.Get("TEXT3");

           Popup.Instance.OpenPopUP("notice", popupString, SocialOpenUrlCallBack, "instagram", true);
        }
        else if("heart".Equals(gui.name))
        {
            Popup.Instance.OpenPopUP("heart", null, null, null, false);
        }
    }


    private void SocialOpenUrlCallBack(bool bOK, object caller)
    {
        string gameObjectName = (string)caller;
        if(bOK)
        {   
            //facebook
            if("facebook".Equals(gameObjectName))
            {
                // The flag is armed only while key 1 is unclaimed, so reopening the page after the
                // reward pays nothing more.
                if(!checkEventKey(1))
                    mSocialFacebookFlag = true;

                string url= string.Empty;
				if("KR".Equals(Localization.language) || "TW".Equals(Localization.language) || "CH".Equals(Localization.language)) {
                    url = "https://www.facebook.com/ExampleGameTW/";
                } else if("JP".Equals(Localization.language)) {
                    url = "https://www.facebook.com/ExampleGameJP/";
                }
            
                Application.OpenURL(url);
            }
            else if("youtube".Equals(gameObjectName))
            {
                if(!checkEventKey(2))
                    mSocialYoutubeFlag = true;

                string url = "https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID";
                Application.OpenURL(url);
            }
            else if("instagram".Equals(gameObjectName))
            {
                if(!checkEventKey(3))
                    mSocialInstagramFlag = true;

                string url = "https://www.instagram.com/examplegame_tw";
                Application.OpenURL(url);
            }
        }
        else
        {
            // Declining stores the matching key as claimed with no gold, which viewEventBtnUI then
            // reads to hide that button; e.g. declining "youtube" stores true under the GOLD_EVENT
            // value followed by _2.
            int keyNo = 0;
            if("facebook".Equals(gameObjectName))
            {
                keyNo = 1;
            }
            else if("youtube".Equals(gameObjectName))
            {
                keyNo = 2;
            }
            else if("instagram".Equals(gameObjectName))
            {
                keyNo = 3;
            }


            string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, keyNo).ToString();
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey, true);

            viewEventBtnUI();
        }
    }

    // 이벤트 체크
    private bool checkEventKey(int keyNo)
    {
        // The key is the GOLD_EVENT value, an underscore and keyNo; keys 1, 2 and 3 belong to the
        // "facebook", "youtube" and "instagram" paths.
        string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT, keyNo).ToString();
        bool check = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsBoolean(eventKey);
        return check;
    }

    // 이벤트 버튼
    public void viewEventBtnUI()
    {
        for (int i = 0; i < mEventBtns.Length; i++)
        {
            // Button i checks key i + 1, so mEventBtns[0] follows the key set by the "facebook"
            // path.
            if (checkEventKey(i + 1))
            {
                //event button unactivity 
                mEventBtns[i].SetActive(false);
            }
        }
    }


    public void viewGoldUI()
    {
        // PlayerPrefs.GetInt returns 0 when the key has never been stored.
        int count = PlayerPrefs.GetInt(MonoSingleton<PlayerPrefsManager>.Instance.PREFS_GOLD);
        goldTxt.text = count.ToString();
    }

    // 같은 팝업을 호출했을 때 따로 관리하기 위함
    public void popupViewGoldUI()
    {
        int count = PlayerPrefs.GetInt(MonoSingleton<PlayerPrefsManager>.Instance.PREFS_GOLD);
        
        // Every popup label gets the same value, so several copies of one popup stay in step.
        for(int i=0; i<uLabelPopupGoldTxt.Length; i++)
        {
            uLabelPopupGoldTxt[i].text = count.ToString();
        }
    }

    public void hideBackBtn()
    {
        // Either static flag being set hides the back button; it shows again only when both are
        // clear.
        if (MagicTest_Event.mMagicTestFlag || Home_Event.mDateStartFlag)
        {
            gObjBack.SetActive(false);
        }

        else
        {
            gObjBack.SetActive(true);
        }
    }

    private IEnumerator DelayGivePopup(int keyNo)
    {
        yield return new WaitForSeconds(0.2f);
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsGold(300);
        viewGoldUI();
        // Storing the key here makes checkEventKey true, so later visits to the same page no
        // longer arm a flag, and viewEventBtnUI hides the button.
        string eventKey = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}",MonoSingleton<PlayerPrefsManager>.Instance.GOLD_EVENT ,keyNo).ToString();
        MonoSingleton<PlayerPrefsManager>.Instance.setPrefsBoolean(eventKey, true);
        viewEventBtnUI();
        // There are two formatting passes: the first wraps the localized text in the bracketed
        // markup, and the second puts 300 into its {0}; e.g. text "Got {0}" becomes "[1a2e45]Got
        // 300[-]".
        string strKey = string.Format("[1a2e45]{0}[-]", Localization.Get("GET_HEART"));
        string popupString =string.Format(strKey,300);

        Popup.Instance.OpenPopUP("notice", popupString , null, null, false);
    }

    private void ActiveObject(GameObject[] _obj,bool _isActive)
    {
        for(int i=0; i<_obj.Length; i++)
        {
            _obj[i].SetActive(_isActive);
        }
    }


    
}
