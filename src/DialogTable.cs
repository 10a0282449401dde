/*
 * Holds one dialogue row as private text fields exposed through properties. Numeric properties
 * parse their text with int.Parse on every read and store value.ToString() on write, while text
 * properties pass the string through. DataPaser fills lists of these through XmlParser, and
 * DataInfo keeps the latest list. Unset fields keep their defaults, so a row that omits a value
 * still reads back 0, -1 or an empty string.
 */
using UnityEngine;


public class DialogTable
{
    /**
    * 대화 목차
    * 1) 대사 번호
    * 2) 연출 번호
    * 
    * 3) 배경 이미지 폴더 및 파일명
    * 
    * 4) 배경음 파일명
    * 5) 효과음 파일명
    * 
    * 6) 대사를 말하는 사람 이름
    * 7) 대사를 말하는 사람 캐릭터 이미지 폴더 및 파일명
    * 8) 레이어 순서 (Z축 정렬)
    * 
    * 9) 주제출력 대사 (배틀 선택 멘트 or 택배 기사 멘트)
    * 10) 맨 처음 대사
    * 11) 중간 대사 (루루 진영에서는 대답보따리 멘트, 메종 진영에서는 체리우유 멘트)
    * 
    * 12) 캐릭터 표정변수 (주제 출력 대사)
    * 13) 캐릭터 표정변수 (맨 처음 대사)
    * 14) 캐릭터 표정변수 (산속 진영에선 체리우유 멘트, 바다 진영에선 대답보따리 멘트)
    * 
    * 15) 주제 출력 대사 선택지 호감도 증감 수치
    * 16) 맨처음 대사 선택지 호감도 증감 수치
    * 17) 중간 대사 선택지 호감도 증감 수치
    * 
    * 18) 일러스트 이미지 폴더 및 파일명
    */

    // type
    private string mIdx = "0";

    /// <summary>
    /// The defaults decide what an unset field reads as: idx, chrPos and the three favorPoint
    /// values read back 0, while ani, tag_type, line_param_0, line_param_1, skill_no and end read
    /// back -1.
    /// </summary>
    private string mAni = "-1";

    /// <summary>
    /// Text fields start as empty strings rather than null.
    /// </summary>
    private string mBackground = string.Empty;

    private string mBgm = string.Empty;
    private string mSound_effect = string.Empty;

    private string mName = string.Empty;
    private string mCharacter = string.Empty;
    private string mChrPos = "0";

    private string mLine_0 = string.Empty;
    private string mLine_1 = string.Empty;
    private string mLine_2 = string.Empty;

    private string mFace_0 = string.Empty;
    private string mFace_1 = string.Empty;
    private string mFace_2 = string.Empty;
    
    private string mFavorPoint_0 = "0";
    private string mFavorPoint_1 = "0";
    private string mFavorPoint_2 = "0";

    private string mIllust = string.Empty;

    private string mSymbol_img = string.Empty;

    private string mTag_type = "-1";

    private string mLine_param_0 = "-1";
    private string mLine_param_1 = "-1";

    private string mSkill_no = "-1";

    private string mEnd = "-1";

    public int idx
    {
        get
        {
            // Parses on every read rather than caching; text that is not a whole number throws
            // FormatException and a value beyond int range throws OverflowException, e.g. "12"
            // gives 12 but "12a" throws.
            return int.Parse(mIdx);
        }

        set
        {
            // Writing an int keeps its text form, so idx = 5 stores "5" and the next read parses
            // it back to 5.
            mIdx = value.ToString();
        }
    }

    public int ani
    {
        get
        {
            // With no value set, this parses the default "-1" and returns -1.
            return int.Parse(mAni);
        }
        set
        {
            mAni = value.ToString();
        }
    }

    public string background
    {
        get
        {
            return mBackground;
        }

        set
        {
            // value.ToString() on a string returns the same text; a null value throws
            // NullReferenceException here, and the same holds for every text setter.
            mBackground = value.ToString();
        }
    }

    public string bgm
    {
        get
        {
            return mBgm;
        }
        set
        {
            mBgm = value.ToString();
        }
    }

    public string sound_effect
    {
        get
        {
            return mSound_effect;
        }

        set
        {
            mSound_effect = value.ToString();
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

    public string character
    {
        get
        {
            return mCharacter;
        }

        set
        {
            mCharacter = value.ToString();
        }
    }

    public int chrPos
    {
        get
        {
            // Reads 0 when never set; any whole-number text, negatives included, parses.
            return int.Parse(mChrPos);
        }
        set
        {
            mChrPos = value.ToString();
        }
    }

    public string line_0
    {
        get
        {
            return mLine_0;
        }
        set
        {
            mLine_0 = value.ToString();
        }
    } 

    public string line_1
    {
        get
        {
            return mLine_1;
        }
        set
        {
            mLine_1 = value.ToString();
        }
    }

    public string line_2
    {
        get
        {
            return mLine_2;
        }
        set
        {
            mLine_2 = value.ToString();
        }
    }

    public string face_0
    {
        get
        {
            return mFace_0;
        }
        // Like the other text setters, this keeps the exact string given, the empty string
        // included.
        set
        {
            mFace_0 = value.ToString();
        }
    }

    public string face_1
    {
        get
        {
            return mFace_1;
        }
        set
        {
            mFace_1 = value.ToString();
        }
    }

    public string face_2
    {
        get
        {
            return mFace_2;
        }
        set
        {
            mFace_2 = value.ToString();
        }
    }

    public int favorPoint_0
    {
        get
        {
            // int.Parse accepts a leading sign, so a stored "-3" reads as -3 in any of the three
            // favorPoint properties.
            return int.Parse(mFavorPoint_0);
        }

        set
        {
            mFavorPoint_0 = value.ToString();
        }
    }

    public int favorPoint_1
    {
        get
        {
            return int.Parse(mFavorPoint_1);
        }
        set
        {
            mFavorPoint_1 = value.ToString();
        }
    }

    public int favorPoint_2
    {
        get
        {
            return int.Parse(mFavorPoint_2);
        }
        set
        {
            mFavorPoint_2 = value.ToString();
        }
    }

    public string illust
    {
        get
        {
            return mIllust;
        }

        set
        {
            mIllust = value.ToString();
        }
    }

    public string symbol_img
    {
        get
        {
            return mSymbol_img;
        }

        set
        {
            mSymbol_img = value.ToString();
        }
    }

    public int tag_type
    {
        get
        {
            return int.Parse(mTag_type);
        }

        set
        {
            mTag_type = value.ToString();
        }
    }

    public int line_param_0
    {
        get
        {
            return int.Parse(mLine_param_0);
        }

        set
        {
            mLine_param_0 = value.ToString();
        }
    }

    public int line_param_1
    {
        get
        {
            return int.Parse(mLine_param_1);
        }

        set
        {
            mLine_param_1 = value.ToString();
        }
    }

    public int skill_no
    {
        get
        {
            // Reads -1 while unset, the same default as line_param_0 and line_param_1.
            return int.Parse(mSkill_no);
        }

        set
        {
            mSkill_no = value.ToString();
        }
    }

    public int end
    {
        get
        {
            // Reads -1 until a value is stored; the same parse rules as idx apply.
            return int.Parse(mEnd);
        }

        set
        {
            mEnd = value.ToString();
        }
    }

}
