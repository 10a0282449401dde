/*
 * Holds fixed tables of name strings in one shared component, read by index from other code. They
 * cover item packages, clothing and accessory names, and icon names. GIRL_ITEM_LIST holds three
 * rows of four names.
 */
using UnityEngine;

public class ImgDatas : MonoSingleton<ImgDatas>
{

    // 아이템 패키지   
    public string[][] GIRL_ITEM_LIST = new string[][] {new string[] {"character_hair_1", "character_clothes_1", "character_acc_1", "character_pack_1"}, 
        new string[] {"character_hair_2", "character_clothes_2", "character_acc_2", "character_pack_2"}, 
        new string[] {"character_hair_3", "character_clothes_3", "character_acc_3", "character_pack_3" }};


    //setting 
    public string[] GIRL_CLOTHES = new string[] {"g1_c_1","g1_c_2","g1_c_3","g1_c_4","g1_c_tran_5"};
    public string[] GIRL_ACCESSORY = new string[] {"g1_h_top_5_1","g1_h_top_5_2","g1_h_top_5_3","g1_h_top_5_4"};
    public string[] TARO_CLOTHES = new string[] {"p_b_1","p_b_2","p_b_3"};

    //transfer icon
    public string[] TRANSFER_ICON = new string[] { "profile_all_1", "profile_all_2", "profile_all_3", "profile_all_4", "profile_all_5" };

    /// <summary>
    /// Starts one entry earlier than TRANSFER_ICON, so for i from 1 to 5 SKINSHIP_PROFILE_ICON[i]
    /// equals TRANSFER_ICON[i - 1].
    /// </summary>
    public string[] SKINSHIP_PROFILE_ICON = new string[] { "profile_all_0", 
        "profile_all_1", 
        "profile_all_2", 
        "profile_all_3", 
        "profile_all_4", 
        "profile_all_5" };


}
