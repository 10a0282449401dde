/*
 * Builds the list of ending candidates each time the object is enabled, then lets the player step
 * through them and pick one. Entries 0 to 2 of gObjChoiceObjs are kept only if their stored charm
 * total plus the shared look score reaches their threshold, and entry 3 is always kept. The
 * "ending" click shows the candidate at mChoiceNo, "next" cycles through the list, and "choice"
 * saves the number for the object in openObj and loads the ending scene. Main.mBtnClickOff blocks
 * clicks while a fade runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Home_Ending_Event : EventManager
{
    public Home_Event mHomeEvent;
    public GameObject gObjTaroMent;
    public GameObject gObjTaro;
    public GameObject gObjBtnGroup1;
    public GameObject gObjBtnGroup2;

    public GameObject[] gObjChoiceObjs;

    public UILabel uLabelName;
    public UILabel uLabelTalk;
    public UILabel gObjTaroMentTxt;

    private List<GameObject> mChoiceGroupList;
    private int mChoiceNo;
    private int mChoiceTotalCount;

    private GameObject openObj;


    private void OnEnable()
    {
        // A new list on each enable stops candidates from an earlier enable being added twice;
        // mChoiceNo and openObj are not reset here.
        mChoiceGroupList = new List<GameObject>();
        makeChoiceMenGroup();
    }

    private void makeChoiceMenGroup()
    {
        // Needs gObjChoiceObjs to hold at least four entries and HAPPY_ENDING_POINT at least
        // three.
        for (int i = 0; i < 4; i++)
        {
            //엔딩 통과할 점수 제한과 비교하여 클리어한 캐릭터 리스트
            if (i == 3) //타로는 홉샙보장 결말
            {
                mChoiceGroupList.Add(gObjChoiceObjs[i]);
            }
            else
            {
                //캐릭터별 매력 스코어
                int mCharmLookScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.LOOK_CHARM_SCORE);//현재 보고 있는 매력 점수
                // The key is the CHARM_SCORE constant, an underscore and the index, so index 1
                // reads "<CHARM_SCORE>_1".
                string key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MonoSingleton<PlayerPrefsManager>.Instance.CHARM_SCORE, i).ToString();//캐릭터별 매력 점수 합계

                int mMenCharmScore = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsInt(key);
                // For example, a stored total of 40 plus a look score of 15 gives 55, which passes
                // a threshold of 50.
                mMenCharmScore += mCharmLookScore;

                // The threshold is parsed on every check, and int.Parse throws on a non-numeric
                // entry.
                if (mMenCharmScore >= int.Parse(MonoSingleton<Strings>.Instance.HAPPY_ENDING_POINT[i]))
                {
                    mChoiceGroupList.Add(gObjChoiceObjs[i]);
                }
            }
        }

        // Entry 3 is always added, so the count is at least 1: the help text shows when only that
        // entry qualifies, and the select prompt shows otherwise.
        mChoiceTotalCount = mChoiceGroupList.Count;
        if (mChoiceTotalCount == 1)
        {
            gObjTaroMentTxt.text = Localization.Get("ENDING_HELP");
        }
        else if (mChoiceTotalCount > 1)
        {
            gObjTaroMentTxt.text = Localization.Get("BOTTOM_TALKBOX_SELECT");
        }
        gObjBtnGroup1.SetActive(true);
    }

    public override void OnClick(GameObject gui)
    {
        // Ignores clicks while a fade coroutine holds the flag.
        if (Main.mBtnClickOff == true) return;
        MonoSingleton<Main>.Instance.playSingleffect("e_button");
        if ("charm".Equals(gui.name))
        {//매력도 확인창
            StartCoroutine(mHomeEvent.onOffPanel(0));
        }
        else if ("ending".Equals(gui.name))
        {//엔딩버튼
            gObjTaro.SetActive(false);
            gObjBtnGroup1.SetActive(false);
            gObjTaroMent.SetActive(true); //엔딩 인사
            // On the first enable mChoiceNo is 0, so the first candidate in the list is shown.
            StartCoroutine(viewChoice(mChoiceNo));
        }
        else if ("next".Equals(gui.name))
        {//다음버튼
            mChoiceNo++;
            // With 3 candidates, a step from 2 gives 3, which exceeds 2 and resets to 0.
            if (mChoiceNo > mChoiceTotalCount - 1)
            {
                mChoiceNo = 0;
            }
            StartCoroutine(viewChoice(mChoiceNo));

        }
        else if ("choice".Equals(gui.name))
        {
             //캐릭터 별로 Event저장
            int tempNo = findMenNo(openObj.name);
            // The number comes from findMenNo and goes both to prefs and to the static field
            // before the scene changes.
            MonoSingleton<PlayerPrefsManager>.Instance.setPrefsInt(MonoSingleton<PlayerPrefsManager>.Instance.ENDING_MEN, tempNo);
            Ending_Event.mEndingMenNo = tempNo;
            MonoSingleton<Main>.Instance.onNextScene(Main.SCENELIST.scene_ending, true);
        }
    }

    private IEnumerator viewChoice(int choiceNo)
    {
        // fadeIn clears this flag once the new candidate has appeared.
        Main.mBtnClickOff = true;

        if (mChoiceGroupList.Count > 0)
        {
            if (openObj != null)
            {
                // The previous candidate fully fades out before the next one starts.
                yield return StartCoroutine(fadeOut(openObj));
            }

            // choiceNo stays in range because OnClick wraps it against the list count.
            GameObject tempObj = mChoiceGroupList[choiceNo];
            
            int tempNo = 0; //체크용
            if (tempObj.name.Equals("TaeRim"))
            {
                tempNo = 0;
            }
            else if (tempObj.name.Equals("YeongJo"))
            {
                tempNo = 1;
            }
            else if (tempObj.name.Equals("WooHa"))
            {
                tempNo = 2;
            }
            else if (tempObj.name.Equals("Taro"))
            {
                tempNo = 3;
            }
            
            // The talk and name labels change only after the half-second fade-in ends.
            yield return StartCoroutine(fadeIn(tempObj));
            uLabelTalk.text = MonoSingleton<StringDatas>.Instance.ENDING_MENT[tempNo];
            uLabelName.text = findMenName(tempObj.name);
            gObjBtnGroup2.SetActive(true);
        }
    }

    private IEnumerator fadeIn(GameObject obj)
    { //서서히 등장
        Main.mBtnClickOff = true;
        // The tween runs from alpha 0 to 1 over 0.5 seconds, and the wait below matches that
        // length.
        TweenAlpha.Begin(obj, 0.5f, 1f).from = 0f;
        yield return new WaitForSeconds(0.5f);
        // openObj is set only after the wait, and "choice" reads it to learn which candidate is
        // shown.
        openObj = obj;
        obj.SetActive(true);
        Main.mBtnClickOff = false;
    }

    private IEnumerator fadeOut(GameObject obj)
    { //서서히 사라짐
        Main.mBtnClickOff = true;
        TweenAlpha.Begin(obj, 0.5f, 0f).from = 1f;
        yield return new WaitForSeconds(0.5f);
        obj.SetActive(false);
        Main.mBtnClickOff = false;
    }

    /// <summary>
    /// An unknown name returns an empty string.
    /// </summary>
    private string findMenName(string objName)
    {
        string tempName = string.Empty;
        if (objName.Equals("TaeRim"))
        {
            tempName = Localization.Get("TEARIM");
        }
        else if (objName.Equals("YeongJo"))
        {
            tempName = Localization.Get("YEONGJO");
        }
        else if (objName.Equals("WooHa"))
        {
            tempName = Localization.Get("UHA");
        }
        else if (objName.Equals("Taro"))
        {
            tempName = Localization.Get("TARO");
        }
        return tempName;
    }

    /// <summary>
    /// An unknown name returns 0, the same as TaeRim, and "choice" stores this number as the ending
    /// number.
    /// </summary>
    private int findMenNo(string objName)
    {
        int tempNo = 0;
        if (objName.Equals("TaeRim"))
        {
            tempNo = 0;
        }
        else if (objName.Equals("YeongJo"))
        {
            tempNo = 1;
        }
        else if (objName.Equals("WooHa"))
        {
            tempNo = 2;
        }
        else if (objName.Equals("Taro"))
        {
            tempNo = 4;
        }
        return tempNo;
    }
}
