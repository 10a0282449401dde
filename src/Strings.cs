/*
 * Keeps fixed game tables in one shared component: prices kept as text, item numbers, per-episode
 * indices, product identifiers and a helper that hands out StringBuilder instances. Price and
 * point values are strings, so reading them as numbers needs a parse, e.g.
 * int.Parse(GIRL_ITEM_GOLD[0][3]) gives 20000. EPISODE_PLACE has 18 entries, as many as
 * EPISODE_TITLE in StringDatas.
 */
using UnityEngine;
using System.Text;

public class Strings : MonoSingleton<Strings>
{
    public string[][] GIRL_ITEM_GOLD = new string[][] { new string[] { "7000", "10000", "5000", "20000" }, new string[] { "7000", "10000", "5000", "20000" }, new string[] { "7000", "10000", "5000", "20000" } };

    // suit
    public string[][] GIRL_ITEM_NO = new string[][] { new string[] { "1", "2", "3", "10" }, new string[] { "4", "5", "6", "11" }, new string[] { "7", "8", "9", "12" }, new string[] {"21", "22", "23", "30"} };

    // cutscene
    public int[][] DATE_ITEM_NO = new int[][] { new int[] { 1, 2 }, new int[] { 1, 2, 3 }, new int[] { 4, 5 }, new int[] { 4, 5, 6 }, new int[] { 7, 8 }, new int[] { 7, 8, 9 } };

    // gold
    public string[] TARO_ITEM_GOLD = new string[] { "2000", "3000", "5000" };

    // gold
    public string[] MAGIC_ITEM_UPGRADE_GOLD = new string[] { "0", "0", "1500", "3000" };

    // In App Product Name 
    public readonly string[] INAPP_PRODUCT_NAME = new string[] { "g_heart_3000", "g_heart_5000", "g_heart_9900", "g_magic_package_9900", "g_magic_package_5500" };
    /// <summary>
    /// readonly fixes only the array reference; its elements can still be overwritten. Both product
    /// arrays hold five entries.
    /// </summary>
    public readonly string[] INAPP_PRODUCT_ADJUST = new string[] { "ADJUST_EVENT_TOKEN_1", "ADJUST_EVENT_TOKEN_2", "ADJUST_EVENT_TOKEN_3", "ADJUST_EVENT_TOKEN_4", "ADJUST_EVENT_TOKEN_5"};

    // magic mirror used gold 
    public string MAGIC_MIRROR_GOLD = "10000";

    // more skinship count
    public string PLUS_SKINSHIP_COUNT_GOLD = "2000";

    // episode place
    public int[] EPISODE_PLACE = new int[]{ 0, 0, 0, 0, 1, 1, 2, 3, 3, 4, 0, 5, 4, 0, 6, 0, 4, 7 };

    //episode symbol image
    public int[] SYMBOL_IMG_BACKGROUND = new int[] { 3, 0, 2, 2, 2, 3, 1, 3, 0, 2, 2, 3, 2, 3, 2, 3 };

    //ending love point
    public string[] HAPPY_ENDING_POINT = new string[] { "430", "260", "380" };

    // stringBuilder
    public StringBuilder sbBuilder()
    {
        // 로컬에서만 사용적
        StringBuilder sb = new StringBuilder();
        // A new builder comes back on each call, so callers such as TitleView can chain
        // AppendFormat without sharing state between uses.
        return sb;
    }
}
