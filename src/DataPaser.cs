/*
 * Builds resource paths of the form DataXML/{language}/{folder}/{file}, reads them through
 * XmlParser into typed lists and stores the result in the DataInfo singleton. The prologue,
 * episode, date, hidden story, ending, magic test and date start loaders all write the single
 * dialogue list, so each call replaces whatever the previous one loaded. The skinship loaders fill
 * DataInfo's two skinship lists instead. Button rows are first filtered down to one menNo value.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;

public class DataPaser : MonoSingleton<DataPaser>
{

    /// <summary>
    /// Make the directory.
    /// <param name="path">경로 이름.</param>
    /// <param name="dirName">폴더 이름.</param>
    /// </summary>
    public string makeDirectory(string path, string dirName)
    {
        // Creates path/dirName only when it does not already exist and returns dirName alone, not
        // the joined path; e.g. ("root", "Save") ensures root/Save exists and returns "Save".
        string directory = path + "/" + dirName;
        DirectoryInfo di = new DirectoryInfo(directory);
        if (!di.Exists)
        {
            di.Create();
        }

        return dirName;
    }

    // 프롤로그 XML Table 정보.
    public void getPrologueXMLTable()
    {
        string path = string.Format("DataXML/{0}/Prologue/Prologue", Localization.language);
 
        var diaList = XmlParser.Read<DialogTable>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setDialogTableList(diaList);
    }
    
    // 데이터 XML 
    public void getDataXMLTable(string dataName, int param)
    {
        string path = string.Empty;

        // Only "episode", "date" and "hidden_story" choose a path; e.g. language "KR" with
        // ("episode", 3) gives DataXML/KR/Episode/Episode_3, while "hidden_story" ignores param.
        if ("episode".Equals(dataName))
        {
            path = string.Format("DataXML/{0}/Episode/Episode_{1}", Localization.language, param);
        }
        else if("date".Equals(dataName))
        {
            path = string.Format("DataXML/{0}/Date/Date_{1}", Localization.language, param);
        }
        else if("hidden_story".Equals(dataName))
        {
            path = string.Format("DataXML/{0}/HiddenStory/HiddenStory", Localization.language);
        }

        Debug.Log(path);

        var diaList = XmlParser.Read<DialogTable>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setDialogTableList(diaList);
    }

    //skinship
    public void getSkinShipData(int param)
    {
        string path = string.Format("DataXML/{0}/SkinShip/SkinShip_{1}", Localization.language, param);

        var paraList = XmlParser.Read<SkinShipData>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setSkinShipDataList(paraList);
    }

    //skinship btn point data
    public void getSkinShipBtnData(int menNo)
    {
        string path = string.Format("DataXML/{0}/SkinShip/SkinShipBtnData", Localization.language);

        var paraList = XmlParser.Read<SkinShipBtnData>(path, false, false, false);
        List<SkinShipBtnData> paraList2 = new List<SkinShipBtnData>();

        // A single pass keeps the rows whose menNo matches, in file order; the whole table is read
        // again on every call, so nothing is cached between calls.
        for (int i = 0; i < paraList.Count; i++)
        {
            if (paraList[i].menNo == menNo)
            {
                paraList2.Add(paraList[i]);
            }
        }

        MonoSingleton<DataInfo>.Instance.setSkinShipBtnDataList(paraList2);
    }

    //ending data
    public void getEndingData(int param, bool endingFlag)
    {

        string path = string.Empty;

        // True picks Happy_Ending_{param}; false loads the one Normal_Ending file and param goes
        // unused.
        if (endingFlag)
        {
            path = string.Format("DataXML/{0}/Ending/Happy_Ending_{1}", Localization.language, param);
        }
        else
        {
            path = string.Format("DataXML/{0}/Ending/Normal_Ending", Localization.language);
        }

        var diaList = XmlParser.Read<DialogTable>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setDialogTableList(diaList);
    }

    //magicTest data
    public void getMagicTestData(int param)
    {
        string path = string.Format("DataXML/{0}/MagicTest/MagicTest_{1}", Localization.language, param);

        var diaList = XmlParser.Read<DialogTable>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setDialogTableList(diaList);
    }

    //date start data
    public void getDateStartData(int param)
    {
        // Files here use the AskingForDate_ prefix, so param 2 reads
        // DataXML/{language}/DateStart/AskingForDate_2 into the shared dialogue list.
        string path = string.Format("DataXML/{0}/DateStart/AskingForDate_{1}", Localization.language, param);

        var diaList = XmlParser.Read<DialogTable>(path, false, false, false);

        MonoSingleton<DataInfo>.Instance.setDialogTableList(diaList);
    }
}
