/*
 * Defines two row types read from the skinship XML tables. SkinShipBtnData carries menNo, btnNo
 * and an x, y pair, and SkinShipData carries touch_point, select_group and three text values. As
 * in DialogTable, numbers are kept as text, parsed on every read and turned back into text on
 * write. DataPaser keeps only the button rows whose menNo matches its argument.
 */
using UnityEngine;

public class SkinShipBtnData
{
    private string mMenNo = "0";
    private string mBtnNo = "0";

    private string mX = "0";
    private string mY = "0";

    public int menNo
    {
        get
        {
            return int.Parse(mMenNo);
        }
        set
        {
            mMenNo = value.ToString();
        }
    }

    public int btnNo
    {
        get
        {
            return int.Parse(mBtnNo);
        }
        set
        {
            mBtnNo = value.ToString();
        }
    }


    public float x
    {
        get
        {
            // float.Parse and value.ToString() both follow the current culture, so the decimal
            // separator in the stored text has to match it; e.g. "1.5" reads as 1.5 where the
            // separator is a dot.
            return float.Parse(mX);
        }
        set
        {
            mX = value.ToString();
        }
    }

    public float y
    {
        get
        {
            return float.Parse(mY);
        }
        set
        {
            mY = value.ToString();
        }
    }
  
}

public class SkinShipData
{
    private string mTouch_point = "0";
    private string mSelect_group = "0";

    private string mName = string.Empty;
    private string mMent = string.Empty;
    private string mVoice = string.Empty;

    public int touch_point
    {
        get 
        {
            return int.Parse(mTouch_point);
        }
        set
        {
            mTouch_point = value.ToString();
        }
    }

    public int select_group
    {
        get
        {
            return int.Parse(mSelect_group);
        }
        set
        {
            mSelect_group = value.ToString();
        }
    }

    public string name
    {
        get
        {
            return mName;
        }
        set
        {
            mName = value.ToString();
        }
    }

    public string ment
    {
        get
        {
            return mMent;
        }
        set
        {
            mMent = value.ToString();
        }
    }

    public string voice
    {
        get
        {
            return mVoice;
        }
        set
        {
            mVoice = value.ToString();
        }
    }
}
