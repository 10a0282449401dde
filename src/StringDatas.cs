/*
 * Fills localized text tables in one shared component, each entry fetched by Localization.Get as
 * the fields are initialised, so the texts reflect the language at that moment and nothing here
 * reloads them. GIRL_ITEM_NAME has three rows of four, the package key last, matching the shape of
 * GIRL_ITEM_LIST in ImgDatas. TUTORIAL_TARO_MENT holds 25 slots with empty strings at positions 5,
 * 6, 14, 15, 20 and 22, so slot 7 holds TUTORIAL_TARO_MENT_6. Most magic test rows hold a
 * localized speaker, a name string, a number as text and a localized line.
 */
using UnityEngine;

public class StringDatas : MonoSingleton<StringDatas>
{

    //item package Name
    //localize setting
    public string[][] GIRL_ITEM_NAME = new string[][] { new string[] {Localization.Get("PACKAGE_1_1"), Localization.Get("PACKAGE_1_2"), Localization.Get("PACKAGE_1_3"), Localization.Get("PACKAGE_1")}, 
        new string[] {Localization.Get("PACKAGE_2_1"), Localization.Get("PACKAGE_2_2"), Localization.Get("PACKAGE_2_3"), Localization.Get("PACKAGE_2")}, 
        new string[] {Localization.Get("PACKAGE_3_1"), Localization.Get("PACKAGE_3_2"), Localization.Get("PACKAGE_3_3"),  Localization.Get("PACKAGE_3")} };


    // tear taro item set
    //localize setting
    public string[] TARO_ITEM_NAME = new string[] { Localization.Get("SET_1"), Localization.Get("SET_2"), Localization.Get("SET_3") };

    // 튜토리얼 타로 대사   
    //localize setting
    public string[] TUTORIAL_TARO_MENT = new string[] { Localization.Get("TUTORIAL_TARO_MENT_1"),
Localization.Get("TUTORIAL_TARO_MENT_2"), 
Localization.Get("TUTORIAL_TARO_MENT_3"), 
Localization.Get("TUTORIAL_TARO_MENT_4"), 
Localization.Get("TUTORIAL_TARO_MENT_5"), 
string.Empty,  
string.Empty,  
Localization.Get("TUTORIAL_TARO_MENT_6"), 
Localization.Get("TUTORIAL_TARO_MENT_7"), 
Localization.Get("TUTORIAL_TARO_MENT_8"), 
Localization.Get("TUTORIAL_TARO_MENT_9"), 
Localization.Get("TUTORIAL_TARO_MENT_10"), 
Localization.Get("TUTORIAL_TARO_MENT_11"), 
Localization.Get("TUTORIAL_TARO_MENT_12"), 
string.Empty,  
string.Empty,  
Localization.Get("TUTORIAL_TARO_MENT_13"), 
Localization.Get("TUTORIAL_TARO_MENT_14"), 
Localization.Get("TUTORIAL_TARO_MENT_15"), 
Localization.Get("TUTORIAL_TARO_MENT_16"), 
string.Empty,  
Localization.Get("TUTORIAL_TARO_MENT_17"), 
string.Empty,  
Localization.Get("TUTORIAL_TARO_MENT_18"), 
Localization.Get("TUTORIAL_TARO_MENT_19")    
	};

    //Episode Appointment Title
    //localize setting
    public string[] EPISODE_TITLE = new string[] {   Localization.Get("EPISODE_TITLE_1"),  Localization.Get("EPISODE_TITLE_2"),  Localization.Get("EPISODE_TITLE_3"),  Localization.Get("EPISODE_TITLE_4"),  Localization.Get("EPISODE_TITLE_5"),  Localization.Get("EPISODE_TITLE_6"),   
Localization.Get("EPISODE_TITLE_7"), 
Localization.Get("EPISODE_TITLE_8"), 
Localization.Get("EPISODE_TITLE_9"), 
Localization.Get("EPISODE_TITLE_10"), 
Localization.Get("EPISODE_TITLE_11"), 
Localization.Get("EPISODE_TITLE_12"), 
Localization.Get("EPISODE_TITLE_13"), 
Localization.Get("EPISODE_TITLE_14"), 
Localization.Get("EPISODE_TITLE_15"), 
Localization.Get("EPISODE_TITLE_16"), 
Localization.Get("EPISODE_TITLE_17"), 
Localization.Get("EPISODE_TITLE_18")
	};


    //  Ending
    public string[] ENDING_MENT = new string[]{ Localization.Get("ENDING_LINES_1"), Localization.Get("ENDING_LINES_2"), Localization.Get("ENDING_LINES_3"), Localization.Get("ENDING_LINES_4")};

    //magic test LOOK_CHECK_FAIL near the magic mirror linesset
    //localize setting 
    public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_0 = new string[][] { new string[] {Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_0_1") }, new string[] { Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_0_2") } };
    /// <summary>
    /// Four rows, three of them spoken by YEONGJO with the same name string and number; only the
    /// line key changes from row to row, e.g. the second row uses
    /// MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_2 and the third switches to TARO.
    /// </summary>
    public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_1 = new string[][] { new string[] {Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_1") }, 
        new string[] {Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_2") }, 
        new string[] {Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_3") }, 
        new string[] { Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_1_4")}};
    /// <summary>
    /// Three rows, against two in set 0 and four in set 1, so a reader looping over a set has to
    /// use that set's own Length; a fixed count of four would run past the end of this one.
    /// </summary>
    public string[][] MAGIC_TEST_LOOK_CHECK_FAIL_2 = new string[][] { new string[] {Localization.Get("UHA"), "b3_1", "2", Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_1") }, 
        new string[] {Localization.Get("UHA"), "b3_1", "2" , Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_2") }, 
        new string[] {Localization.Get("TARO"), "p_a_2", "0" , Localization.Get("MAGIC_TEST_LOOK_CHECK_FAIL_LINES_2_3")}};

    //magic test SUCCESS lines set
    //localize setting
    public string[][] MAGIC_TEST_SUCCESS_0 = new string[][] { new string[] {Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_SUCCESS_0_1") }, 
        new string[] {Localization.Get("TEARIM"), "b1_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_2")}, 
        new string[] {Localization.Get("TEARIM"), "b1_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_3")}, 
        new string[] {Localization.Get("TEARIM"), "b1_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_4")}};
    /// <summary>
    /// Reuses the MAGIC_TEST_SUCCESS_0_* keys of set 0 with YEONGJO and b2_1 in place of TEARIM and
    /// b1_1, so the three success sets show the same four localized lines and differ only in who
    /// speaks them.
    /// </summary>
    public string[][] MAGIC_TEST_SUCCESS_1 = new string[][] { new string[] {Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_1")}, 
        new string[] {Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_2")}, 
        new string[] {Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_3")}, 
        new string[] {Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_4")}};
    /// <summary>
    /// Same four line keys once more; each row differs from set 0 only in its first two entries,
    /// UHA and b3_1.
    /// </summary>
    public string[][] MAGIC_TEST_SUCCESS_2 = new string[][] { new string[] {Localization.Get("UHA"), "b3_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_1")}, 
        new string[] {Localization.Get("UHA"), "b3_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_2")}, 
        new string[] {Localization.Get("UHA"), "b3_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_3")}, 
        new string[] {Localization.Get("UHA"), "b3_1", "2" , Localization.Get("MAGIC_TEST_SUCCESS_0_4")}};

    //magic test failed linesset
    //localize setting
    public string[][] MAGIC_TEST_FAIL_0 = new string[][] { new string[] {Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_FAIL_0_1")}, 
        new string[] {Localization.Get("SAEBOM"), "g1_a_1", "0" , Localization.Get("MAGIC_TEST_FAIL_0_2")}, 
        new string[] {Localization.Get("TEARIM"), "b1_1", "2", Localization.Get("MAGIC_TEST_FAIL_0_3")}, 
        new string[] {Localization.Get("TARO"), "p_a_2", "0", Localization.Get("MAGIC_TEST_FAIL_0_4")}};
    /// <summary>
    /// Six rows, the longest of the fail sets, drawing on SAEBOM, YEONGJO and TARO; its line keys
    /// run from MAGIC_TEST_FAIL_1_1 to MAGIC_TEST_FAIL_1_6 in row order.
    /// </summary>
    public string[][] MAGIC_TEST_FAIL_1 = new string[][] { new string[] {Localization.Get("SAEBOM"), "g1_a_1", Localization.Get("MAGIC_TEST_FAIL_1_1")}, 
        new string[] {Localization.Get("SAEBOM"), "g1_a_1", Localization.Get("MAGIC_TEST_FAIL_1_2")}, 
        new string[] {Localization.Get("YEONGJO"), "b2_1", "2", Localization.Get("MAGIC_TEST_FAIL_1_3")}, 
        new string[] {Localization.Get("TARO"), "p_a_2", "0" , Localization.Get("MAGIC_TEST_FAIL_1_4")}, 
        new string[] { Localization.Get("YEONGJO"), "b2_1", "2" , Localization.Get("MAGIC_TEST_FAIL_1_5")}, 
        new string[] {Localization.Get("SAEBOM"), "g1_a_1","0" ,Localization.Get("MAGIC_TEST_FAIL_1_6") }};
    /// <summary>
    /// Four rows from four different speakers, each keeping the name string and number it has in
    /// the other sets, e.g. UHA with b3_1 and "2", TARO with p_a_2 and "0".
    /// </summary>
    public string[][] MAGIC_TEST_FAIL_2 = new string[][] { new string[] {Localization.Get("TARO"),"p_a_2","0",Localization.Get("MAGIC_TEST_FAIL_2_1")}, 
        new string[] {Localization.Get("SAEBOM"), "g1_a_1", "0", Localization.Get("MAGIC_TEST_FAIL_2_2")}, 
        new string[] {Localization.Get("UHA"), "b3_1","2", Localization.Get("MAGIC_TEST_FAIL_2_3")}, 
        new string[] {Localization.Get("YEONGJO"),"b2_1","2", Localization.Get("MAGIC_TEST_FAIL_2_4")}};
}
