/*
 * Wraps Unity PlayerPrefs in typed getters and setters. When security is set, every value is
 * stored as an AES-encrypted string through setPrefs and read back through getPrefs. Each public
 * method branches on security, so the flag must be the same at a write and its later read.
 * dataReset deletes a fixed set of progress keys, several of them built by adding an underscore
 * and a number to a base name. A missing encrypted key reads back as 0, or as an empty string for
 * keys listed in strGroup.
 */
using UnityEngine;
using System;

public class PlayerPrefsManager : MonoSingleton<PlayerPrefsManager> {

	/// <summary>
	/// Chooses the storage form on each call: true stores encrypted strings, false stores native
	/// PlayerPrefs ints, floats and strings. Existing values are not converted when the flag
	/// changes.
	/// </summary>
	public bool security;

	public string TUTORIAL = "tutorial";
	public string COUPON_USER = "coupon_user";
	public string FIRST_PLAY = "first_play";
	
	public string PREFS_GOLD = "prefs_gold";
	public string EPISODE_PLAY_COUNT = "episode_play_count";

	// option
	public string GAME_VOLUME = "game_volume";
	public string BGM_VOLUME = "bgm_volume";
	public string EFFECT_VOLUME = "effect_volume";

	// item
	public string GIRL_ITEM = "girl_item";
	public string GIRL_ITEM_ON = "girl_item_on";
	public string TARO_ITEM = "taro_item";
	public string TARO_ITEM_ON = "taro_item_on";
	public string LOOK_CHARM_SCORE = "look_charm_score";
	public string CHARM_SCORE = "charm_score";
	public string STORY_CHOICE = "story_choice";
	public string EPISODE_NO = "episode_no";

	// magic test
	public string MAGIC_MIRROR = "magic_mirror";
	public string MAGIC_CLOTHES = "magic_clothes";
	public string MAGIC_STICK = "magic_stick";
	public string MAGIC_CARD = "magic_card";
	public string SKINSHIP_COUNT = "skinship_count";

	// date
	public string DATE_START = "date_start";
	public string DATE_MEN = "date_men";
	public string DATE_ILLUST = "date_illust";

	// ending
	public string ENDING_ILLUST = "ending_illust";
	public string JAEHA_INFO = "jaeha_info";

	// begin test
	public string MAGIC_TEST = "magic_test";
	public string CHARM_CHECK = "charm_check";
	public string MAGIC_TEST_TARO_ITEM = "magic_test_taro_item";

	// kakao
	public string REVIEW_KEY = "review_key";
	public string ATTEND_KEY = "attend_key";
	public string VIDEOAD_COUNT_KEY = "videoAd_count_key";
	public string VIDEOAD_DATE_KEY = "videoAd_date_key";
	public string MIDDLEAD_KEY = "middleAd_key";
	public string GOLD_EVENT = "gold_event";
	public string HIDDEN_STORY_OPEN = "hidden_story_open";
	public string ENDING_MEN = "ending_men";

	public string KAKAO_YELLOW_KEY = "kakao_yellow_key";

	public string AD_FRONT_SHOW = "ad_front_show";

	public readonly string SPECIAL_PACKAGE_KEY = "special_package_key";
	public readonly string SPECIAL_PACKAGE2_KEY = "special_package2_key";
	public readonly string SPECIAL_PACKAGE_POPUP_KEY = "special_package_popup_key";
	public readonly string SPECIAL_PACKAGE2_POPUP_KEY = "special_package2_popup_key";
	public readonly string SPECIAL_PACKAGE_POPUP_TODAY_KEY = "special_package_popup_today_key";
	public readonly string SPECIAL_PACKAGE2_POPUP_TODAY_KEY = "special_package2_popup_today_key";

	public readonly string DATE_TWITTER_POST = "date_twitter";
	public readonly string ENDING_TWITTER_POST = "ending_twitter";
	public readonly string DRESS_TWITTER_POST = "dress_twitter";

	public readonly string AD_NOT_SHOW = "ad_not_show";
	
	// 섞으면안됨, 나누어 저장할것
	string[] strGroup;
	string[] floatGroup;
	
	// starting.tallaDex 에서 최초 호출
	public PlayerPrefsManager()
	{
		// Field initializers run before this body, so the arrays hold the key names.
		// checkStringPrefsKey compares whole keys, so suffixed keys such as story_choice_1 are not
		// in the group.
		strGroup = new string[] { COUPON_USER, STORY_CHOICE, ATTEND_KEY };
		
		floatGroup = new string[] { BGM_VOLUME, EFFECT_VOLUME };
	}
	
	// 데이터 초기화
	public void dataReset()
	{
		// 트리아지 초기화
		for(int i = 0; i < 3; i++)
		{
			// Builds charm_score_0 to charm_score_2. Deletion ignores security because both modes
			// store under the same key name.
			string _key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", CHARM_SCORE, i).ToString();
			PlayerPrefs.DeleteKey(_key);
		}
		
		// 명대사 초기화
		string _choicekey1 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", STORY_CHOICE, 1).ToString();
		string _choicekey2 = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", STORY_CHOICE, 2).ToString();
		PlayerPrefs.DeleteKey(_choicekey1);
		PlayerPrefs.DeleteKey(_choicekey2);
		
		// 대전 초기화
		PlayerPrefs.DeleteKey(EPISODE_NO);
		
		// 진단게임 초기화
		int[] _magicTest = new int[] { 5, 9, 13 };
		for(int i = 0; i < _magicTest.Length; i++)
		{
		    // Keys are the base name, an underscore and a number: magic_test_5, magic_test_9 and
		    // magic_test_13.
		    string _key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", MAGIC_TEST, _magicTest[i]).ToString();
			PlayerPrefs.DeleteKey(_key);
		}
		
		int[] _charmTest = new int[] { 8, 14, 18 };
		for(int i = 0; i < _charmTest.Length; i++)
		{
		    string _key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", CHARM_CHECK, _charmTest[i]).ToString();
			PlayerPrefs.DeleteKey(_key);
		}
		PlayerPrefs.DeleteKey(MAGIC_TEST_TARO_ITEM);		
		
		// 데이트 초기화
		int[] _dateStart = new int[] { 4, 8, 14 };
		for(int i = 0; i < _dateStart.Length; i++)
		{
		    string _key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", DATE_START, _dateStart[i]).ToString();
			PlayerPrefs.DeleteKey(_key);
		}
		
		for (int i = 0; i < 6; i++)
		{
		    // Deletes date_men_0 through date_men_5.
		    string _key = MonoSingleton<Strings>.Instance.sbBuilder().AppendFormat("{0}_{1}", DATE_MEN, i).ToString();
			PlayerPrefs.DeleteKey(_key);
		}

		// 전면 광고 누른적 있는지여부
		int[] _adOpen = new int[] { 3, 6, 11, 16 };
		for (int i=0; i < _adOpen.Length; i++)
		{
			// Same key form as above, built with String.Format instead: middleAd_key_3 and so on.
			string _key = String.Format("{0}_{1}", MIDDLEAD_KEY, _adOpen[i]);
			PlayerPrefs.DeleteKey(_key);
		}
	}
	
	// 포인트 적립
	public void setPrefsGold(int gold)
	{
		if( security )
		{
			// The secure path reads the decrypted text, or 0 for a missing key, adds gold and
			// re-encrypts the sum. For example, a stored 120 plus 30 saves 150.
			int i = System.Convert.ToInt32(getPrefs(PREFS_GOLD)) + gold;
			setPrefs(PREFS_GOLD, i);
		}
		else
		{
			int i = PlayerPrefs.GetInt(PREFS_GOLD) + gold;
			PlayerPrefs.SetInt(PREFS_GOLD, i);
		}
	}
	
	public void setPrefsInt(string name, int num)
	{
		if( security )
		{
			setPrefs(name, num);
		}
		else
		{
			PlayerPrefs.SetInt(name, num);
		}
	}
	
	public void setPrefsString(string name, string data)
	{
		if( security )
		{			
			setPrefs(name, data);
		}
		else
		{
			PlayerPrefs.SetString(name, data);
		}
	}

	public void setPrefsBoolean(string name, bool data)
	{
		// Booleans are stored as ints, 1 for true and 0 for false, in both modes.
		int d = 0;
		if(data)
			d = 1;
		else 
			d = 0;

		if( security )
		{			
			setPrefs(name, d);
		}
		else
		{
			PlayerPrefs.SetInt(name, d);
		}
	}
	
	public void setPrefsFloat(string name, float num)
	{
		if( security )
		{			
			setPrefs(name, num);
		}
		else
		{
			PlayerPrefs.SetFloat(name, num);
		}
	}
	
	public int getPrefsGold()
	{
		return getPrefsInt(PREFS_GOLD);
	}
	
	public int getPrefsInt(string name)
	{	
		if( security )
		{
			// A missing key gives 0; stored text that is not a number throws FormatException.
			return System.Convert.ToInt32(getPrefs(name));
		}
		else 
		{
			return PlayerPrefs.GetInt(name);
		}
	}
	
	public string getPrefsString(string name)
	{	
		if( security )
		{
			// For a missing key not in strGroup, getPrefs returns a boxed 0. The as cast turns
			// that into null, so the ?? yields an empty string.
			return getPrefs(name) as string ?? string.Empty;
		}
		else 
		{
			return PlayerPrefs.GetString(name);
		}
	}

	public bool getPrefsBoolean(string name)
	{	
		bool flag = false;
		if( security )
		{
			int d = 0;
			// Any nonzero number reads as true.
			d = System.Convert.ToInt32(getPrefs(name));
			
			if(d == 0)
				flag = false;
			else 
				flag = true;				
		}
		else 
		{
			int d = 0;
			d = PlayerPrefs.GetInt(name);
			
			if(d == 0)
				flag = false;
			else 
				flag = true;
		}
		
		return flag;
	}
	
	public float getPrefsFloat(string name)
	{	
		if( security )
		{
			// float.ToString in setPrefs and ToSingle here both use the current culture to format
			// and parse.
			return System.Convert.ToSingle(getPrefs(name));
		}
		else 
		{
			return PlayerPrefs.GetFloat(name);
		}
	}
		
	public bool hasPrefsKey(string name)
	{
		// Checks the raw key, which works in both modes because encrypted values keep the same key
		// name.
		return PlayerPrefs.HasKey(name);
	}
		
	// -------------------------------------------------------------------------------	
	
	private object getPrefs(string key)
	{
		// PlayerPrefs.GetString returns an empty string for a missing key, and that is taken to
		// mean no value.
		string enc_str = PlayerPrefs.GetString(key);
		object obj = null;
		
		if( string.Empty.Equals(enc_str) )
		{
			if( checkStringPrefsKey(key) )
			obj = string.Empty; else obj = 0;
		}
		else
			obj = AES256Cipher.Instance.AES_decrypt(enc_str);

		return obj;
	}

	private void setPrefs(string key, object param)
	{
		string str = null;
		string tmpStr = null;
		int tmpInt = 0;
		float tmpFloat = 0f;
		// Only string and float are checked, and anything else is unboxed as int, so a boxed bool
		// or long would throw InvalidCastException. For example, 3 becomes the text 3, and its
		// Base64 ciphertext is saved with SetString.
		if( param is string )
		{
			tmpStr = (string)param;
			str = tmpStr;			
		}
		else
		if( param is float )
		{
			tmpFloat = (float)param;
			str = tmpFloat.ToString();
		}
		else 
		{
			tmpInt = (int)param;
			str = tmpInt.ToString();
		}	
		
		string enc_str = AES256Cipher.Instance.AES_encrypt(str);
		PlayerPrefs.SetString(key, enc_str);
	}
	
	private bool checkStringPrefsKey(string key)
	{
		// Exact, case-sensitive match against each listed key.
		for(int i = 0; i < strGroup.Length; i++)
		{
			if( strGroup[i].Equals(key) )
				return true;
		}
		
		return false;
	}
	
	private bool checkFloatPrefsKey(string key)
	{
		for(int i = 0; i < floatGroup.Length; i++)
		{
			if( floatGroup[i].Equals(key) )
				return true;
		}
		
		return false;
	}
}
