/*
 * Checks that PlayerPrefsManager stores and reads back ints, strings, booleans, floats and the
 * heart count. They are kept first as plain PlayerPrefs values, then, with security set, as cipher
 * text that AES256Cipher decrypts to the same value. A third test fills progress keys and keys
 * that should survive, calls dataReset, and checks which keys remain.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// PlayerPrefsManager keeps values plainly or, with security on, as AES256Cipher text; dataReset clears progress only.
public class SavedDataTest : GameTest
{
	static PlayerPrefsManager prefs { get { return PlayerPrefsManager.Instance; } }

	// Writes one value of each kind through the manager and reads them back.
	static void writeAndReadBack()
	{
		// setPrefsGold adds rather than replaces: two calls of 300 on an empty store read back as
		// 600.
		prefs.setPrefsGold(300);
		prefs.setPrefsGold(300);
		Assert.Equal(600, prefs.getPrefsGold());
		prefs.setPrefsInt(prefs.EPISODE_NO, 7);
		prefs.setPrefsString(prefs.COUPON_USER, "user-12");
		prefs.setPrefsBoolean(prefs.TUTORIAL, true);
		prefs.setPrefsBoolean(prefs.FIRST_PLAY, false);
		prefs.setPrefsFloat(prefs.BGM_VOLUME, 0.25f);
		// keys outside the string and float groups keep the kind they are written with
		prefs.setPrefsFloat(prefs.GAME_VOLUME, 0.5f);
		prefs.setPrefsString(prefs.STORY_CHOICE + "_1", "3_2_0_2");
		Assert.Equal(7, prefs.getPrefsInt(prefs.EPISODE_NO));
		Assert.Equal("user-12", prefs.getPrefsString(prefs.COUPON_USER));
		Assert.True(prefs.getPrefsBoolean(prefs.TUTORIAL));
		Assert.False(prefs.getPrefsBoolean(prefs.FIRST_PLAY));
		Assert.Equal(0.25f, prefs.getPrefsFloat(prefs.BGM_VOLUME));
		Assert.Equal(0.5f, prefs.getPrefsFloat(prefs.GAME_VOLUME));
		Assert.Equal("3_2_0_2", prefs.getPrefsString(prefs.STORY_CHOICE + "_1"));
		// keys never written read as empty
		Assert.Equal(0, prefs.getPrefsInt(prefs.SKINSHIP_COUNT));
		Assert.Equal("", prefs.getPrefsString(prefs.ATTEND_KEY));
		Assert.Equal("", prefs.getPrefsString(prefs.STORY_CHOICE + "_2"));
		Assert.False(prefs.getPrefsBoolean(prefs.REVIEW_KEY));
		Assert.Equal(0f, prefs.getPrefsFloat(prefs.EFFECT_VOLUME));
	}

	[Fact]
	public void prefs_read_back_every_type_plainly_then_as_cipher_text_with_security_on()
	{
		Assert.False(prefs.security);
		writeAndReadBack();
		// With security off, each value sits under its plain key name, in its own kind.
		Assert.Equal(600, PlayerPrefs.GetInt("prefs_gold"));
		Assert.Equal("user-12", prefString("coupon_user"));
		Assert.Equal(0.25f, PlayerPrefs.GetFloat("bgm_volume"));

		prefs.security = true;
		// Turning security on does not carry over the plain values. Gold read back starts from
		// zero, so the same two adds give 600 again, not 1200.
		writeAndReadBack();
		foreach (string[] kv in new[] { new[] { "prefs_gold", "600" }, new[] { "episode_no", "7" }, new[] { "coupon_user", "user-12" }, new[] { "tutorial", "1" } })
		{
			string stored = prefString(kv[0]);
			Assert.NotEqual("", stored);
			// Each stored value differs from its plain text, and a true boolean decrypts to 1.
			Assert.NotEqual(kv[1], stored);
			Assert.Equal(kv[1], AES256Cipher.Instance.AES_decrypt(stored));
		}
		// These keys now hold strings, so reading them as int or float gives 0.
		Assert.Equal(0, PlayerPrefs.GetInt("prefs_gold"));
		Assert.Equal(0f, PlayerPrefs.GetFloat("bgm_volume"));
		Assert.Equal(0.25f, float.Parse(AES256Cipher.Instance.AES_decrypt(prefString("bgm_volume"))));
	}

	[Fact]
	public void dataReset_clears_progress_keys_and_keeps_hearts_and_items()
	{
		// Twenty named keys plus date_men_0 to date_men_5, 26 in all.
		string[] progress = new[] { "charm_score_0", "charm_score_1", "charm_score_2", "story_choice_1", "story_choice_2", "episode_no",
			"magic_test_5", "magic_test_9", "magic_test_13", "charm_check_8", "charm_check_14", "charm_check_18", "magic_test_taro_item",
			"date_start_4", "date_start_8", "date_start_14", "middleAd_key_3", "middleAd_key_6", "middleAd_key_11", "middleAd_key_16" }
			.Concat(Enumerable.Range(0, 6).Select(i => "date_men_" + i)).ToArray();
		string[] kept = new[] { "girl_item_0_1", "taro_item_2", "girl_item_on", "kakao_yellow_key" };
		// Every key is written as an int, because dataReset is checked by whether a key exists,
		// not by its kind.
		foreach (string key in progress.Concat(kept)) prefs.setPrefsInt(key, 1);
		prefs.setPrefsGold(5000);

		prefs.dataReset();

		foreach (string key in progress) Assert.False(PlayerPrefs.HasKey(key), key);
		foreach (string key in kept) Assert.Equal(1, prefs.getPrefsInt(key));
		Assert.Equal(5000, prefs.getPrefsGold());
	}
}
