/*
 * Keeps the most recently loaded tables in one shared component: a dialogue list and two skinship
 * lists. Each setter replaces a list whole and each getter hands back that same list. The loaders
 * in DataPaser fill them.
 */
using UnityEngine;
using System.Collections.Generic;

public class DataInfo : MonoSingleton<DataInfo>
{

    // Dialogue List 정보
    private List<DialogTable> dialogTableList = new List<DialogTable>();


    //skinship data load
    private List<SkinShipData> skinShipDataList = new List<SkinShipData>();
    private List<SkinShipBtnData> skinShipBtnDataList = new List<SkinShipBtnData>();

    public void setDialogTableList(List<DialogTable> dialogTableList)
    {
        // Stores the reference, not a copy; before any set, the getter returns the empty list
        // created above.
        this.dialogTableList = dialogTableList;
    }

    public List<DialogTable> getDialogTableList()
    {
        return this.dialogTableList;
    }

    //skinship
    public void setSkinShipDataList(List<SkinShipData> skinShipDataList)
    {
        this.skinShipDataList = skinShipDataList;
    }

    public List<SkinShipData> getSkinShipDataList()
    {
        return this.skinShipDataList;
    }

    public void setSkinShipBtnDataList(List<SkinShipBtnData> skinShipBtnDataList)
    {
        this.skinShipBtnDataList = skinShipBtnDataList;
    }

    public List<SkinShipBtnData> getSkinShipBtnDataList()
    {
        return this.skinShipBtnDataList;
    }

}
