/*
 * Opens and closes named popup panels as a stack. OpenPopUP maps a name to an assigned panel,
 * plays a sound, fills in panel-specific labels or card content, starts fade and scale tweens, and
 * pushes the panel with its callback and caller. ClosPopUP pops the newest entry, hides its panel
 * and calls its callback with the OK flag and the stored caller. OnClick sends the yes and close
 * buttons to ClosPopUP, so popups close last-opened first.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Popup : EventManagerSingleTone<Popup>
{
    /// <summary>
    /// Receives whether the popup was closed through the yes button, and the caller object that was
    /// passed to OpenPopUP.
    /// </summary>
    public delegate void CALLBACK(bool bOK, object caller);

    /// <summary>
    /// Set by OpenPopUP to the resolved panel, or to null for an unknown name; ClosPopUP clears it
    /// only when popupStack is already empty.
    /// </summary>
    public GameObject checkGameobject;
    public GameObject attend;
    public GameObject notice;
    public GameObject magicBox;
    public GameObject card;
    public GameObject buySkinShip;
    public GameObject charm;
    public GameObject hiddenStory;
    public GameObject heart;
    public GameObject heartEvent;
    public GameObject coupon;
    public GameObject magicTest;
    public GameObject videoAd;
    public GameObject magicItemUpgrade;
    public GameObject couponReward;
    public GameObject kakaoYellow;
    public GameObject package;
    public GameObject timeEvent;
    public GameObject package2;

    /// <summary>
    /// Card prefabs indexed by magic type minus one.
    /// </summary>
    public GameObject[] gObjCards;

    /// <summary>
    /// One entry per open popup, holding the panel, callback and caller under fixed keys that
    /// ClosPopUP reads back.
    /// </summary>
    private Stack<Hashtable> stack = new Stack<Hashtable>();

    public Stack<GameObject> popupStack = new Stack<GameObject>();

	void Start(){


	}

    /// <summary>
    /// Buttons with any other name are ignored here.
    /// </summary>
    public override void OnClick(GameObject gui)
    {

        if (gui.name.Equals("yes"))
        {
            ClosPopUP(true);
        }

        if (gui.name.Equals("close"))
        {
            ClosPopUP(false);
        }
    }

    /// <summary>
    /// Closes only the newest popup. With nothing open it only clears checkGameobject. bOK defaults
    /// to false, the same value the close button passes.
    /// </summary>
    public void ClosPopUP(bool bOK = false)
    {
        if (stack.Count > 0)
        {

            Hashtable table = stack.Pop();
            GameObject gObj = table["gameObject"] as GameObject;
            gObj.SetActive(false);
            // A null stored callback stays null through the as-cast, so a popup opened without one
            // closes silently.
            Popup.CALLBACK callback = table["callback"] as Popup.CALLBACK;
            if (callback != null)
            {
                object caller = table["caller"];

                callback(bOK, caller);
            }
        }

        // OpenPopUP pushes popupStack together with stack, so the two normally have the same
        // depth.
        if (popupStack.Count > 0)
        {
            popupStack.Pop();
        }
        else
        {
            checkGameobject = null;
        }
    }

    /// <summary>
    /// An unknown name returns early with no sound, tween or stack entry. For the card and charm
    /// panels, caller also carries an int.
    /// </summary>
    public void OpenPopUP(string objName, string text = null, Popup.CALLBACK callback = null, object caller = null, bool twoBtn = false)
    {        
        checkGameobject = checkGameObject(objName);

        if (checkGameobject == null)
            return;
        

        // The card and magicTest panels each get their own effect; every other panel uses
        // playSingleffect.
        if ("card".Equals(checkGameobject.name))
            Main.Instance.playEffect("e_openmagicbox");

        else if ("magicTest".Equals(checkGameobject.name))
            Main.Instance.playEffect("e_changelook");
        else
            Main.Instance.playSingleffect("e_popup");

        if ("notice".Equals(checkGameobject.name))
        {
            if (text != null)
            {
                checkGameobject.transform.Find("boxGroup").transform.Find("comment").GetComponent<UILabel>().text = text;
            }

            // 버튼 1개 또는 2개
            if(twoBtn)
            {
                checkGameobject.transform.Find("boxGroup").Find("btnGroup").Find("one").gameObject.SetActive(false);
                checkGameobject.transform.Find("boxGroup").Find("btnGroup").Find("two").gameObject.SetActive(true);
            }
            else
            {
                checkGameobject.transform.Find("boxGroup").Find("btnGroup").Find("one").gameObject.SetActive(true);
                checkGameobject.transform.Find("boxGroup").Find("btnGroup").Find("two").gameObject.SetActive(false);
            }
        }
        else if ("card".Equals(checkGameobject.name))
        {
            NGUITools.DestroyChildren(checkGameobject.transform.Find("boxGroup").Find("card"));
            // caller must be a boxed int or the unbox throws. Magic type 1 picks gObjCards[0], and
            // type 3 picks gObjCards[2].
            int magicType = (int)caller;
            GameObject cardObj = (GameObject)Instantiate(gObjCards[magicType - 1]);
            cardObj.transform.parent = checkGameobject.transform.Find("boxGroup").Find("card").transform;
            // These lines reset local position and scale after reparenting, so the card sits at
            // the slot's origin.
            cardObj.transform.localPosition = new Vector3(0,0,0);
            cardObj.transform.localScale = new Vector3(1,1,1);
            
            TweenAlpha t = checkGameobject.transform.Find("boxGroup").GetComponent<TweenAlpha>();
            // Resetting before playing makes the fade restart from the beginning each time the
            // panel reopens.
            t.ResetToBeginning();
            t.PlayForward();
        }
        else if ("heart".Equals(checkGameobject.name) || "heartEvent".Equals(checkGameobject.name) || "buySkinShip".Equals(checkGameobject.name))
        {
            // These three panels show the player's gold, read from PlayerPrefs on each open.
            int gold = PlayerPrefs.GetInt(MonoSingleton<PlayerPrefsManager>.Instance.PREFS_GOLD);
            checkGameobject.transform.Find("boxGroup").Find("heart").Find("txt").GetComponent<UILabel>().text = gold.ToString();
        }
        else if ("charm".Equals(checkGameobject.name))
        {
            int charmcount = (int)caller;
            // A count of 5 gives the localized LOVE_AB text followed by " +5".
            string count = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat( Localization.Get("LOVE_AB")+" +{0}",charmcount).ToString();
            checkGameobject.transform.Find("boxGroup").Find("charm").Find("txt").GetComponent<UILabel>().text = count;

            TweenAlpha t = checkGameobject.transform.Find("boxGroup").GetComponent<TweenAlpha>();
            t.ResetToBeginning();
            t.PlayForward();
        }else if ("timeEvent".Equals(checkGameobject.name))
        {
            if (text != null)
            {
                checkGameobject.transform.Find("boxGroup").Find("reward").Find("Label").GetComponent<UILabel>().text = text;
                // The same text fills the reward label and is also substituted into the localized
                // comment template.
                string comment = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat(Localization.Get("EVENT_REWARD_COMMENT_LINES"), text).ToString();
                checkGameobject.transform.Find("boxGroup").Find("comment").GetComponent<UILabel>().text = comment;
            }
        }

        // Fade in
        TweenAlpha fade = checkGameobject.transform.Find("bg").GetComponent<TweenAlpha>();
        fade.ResetToBeginning();
        fade.PlayForward();

        // Scale in
        TweenScale scale = checkGameobject.transform.Find("boxGroup").GetComponent<TweenScale>();
        scale.ResetToBeginning();
        scale.PlayForward();

        // Callback and caller are stored even when null, so ClosPopUP can read them by the same
        // keys.
        Hashtable table = new Hashtable();
        table.Add("gameObject", checkGameobject);
        table.Add("callback", callback);
        table.Add("caller", caller);
        stack.Push(table);

        popupStack.Push(checkGameobject);

        checkGameobject.SetActive(true);

    }

    /// <summary>
    /// Maps an exact, case-sensitive name to its assigned panel. Any other name, including null,
    /// returns null.
    /// </summary>
    private GameObject checkGameObject(string objName)
    {
        if ("attend".Equals(objName))
            return attend;
        else if ("notice".Equals(objName))
            return notice;
        else if ("magicBox".Equals(objName))
            return magicBox;
        else if ("card".Equals(objName))
            return card;
        else if ("buySkinShip".Equals(objName))
            return buySkinShip;
        else if ("charm".Equals(objName))
            return charm;
        else if ("hiddenStory".Equals(objName))
            return hiddenStory;
        else if ("heart".Equals(objName))
            return heart;
        else if ("heartEvent".Equals(objName))
            return heartEvent;
        else if ("coupon".Equals(objName))
            return coupon;
        else if ("magicTest".Equals(objName))
            return magicTest;
        else if ("videoAd".Equals(objName))
            return videoAd;
        else if ("magicItemUpgrade".Equals(objName))
            return magicItemUpgrade;
        else if ("couponReward".Equals(objName))
            return couponReward;
        else if ("kakaoYellow".Equals(objName))
            return kakaoYellow;
        else if ("package".Equals(objName))
            return package;
        else if ("timeEvent".Equals(objName))
            return timeEvent;
        else if ("package2".Equals(objName))
            return package2;
        return null;
    }
}
