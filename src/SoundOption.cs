/*
 * Applies and saves the background music and effect volumes. setVolume pushes the stored values to
 * the Bgm and Effect categories, the slider handlers set a category volume and cache the value,
 * and saveVolumeData writes the cached values back.
 */
using UnityEngine;

public class SoundOption : MonoSingleton<SoundOption>
{
	//bgm , effect 볼륨 슬라이드 바
	public UISlider mBgmSlider;
	public UISlider mEffectSlider;
	/// <summary>
	/// Cached values start at 1 and change only through the handlers, so saving before a slider
	/// moves stores 1.
	/// </summary>
	float mBgmVolume = 1f;
	float mEffectVolume = 1f;
	
	void Start() {
	}

	//진입 시작
	public static void setVolume()
	{
		// Static, so it leaves the cached fields unchanged.
		float bgmValue = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.BGM_VOLUME);
		float effValue = MonoSingleton<PlayerPrefsManager>.Instance.getPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.EFFECT_VOLUME);
		AudioController.SetCategoryVolume ("Bgm", bgmValue);
		bindEffectVolume(effValue);
	}
	//진입 끝

	public void saveVolumeData()
	{
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.BGM_VOLUME, mBgmVolume);
		MonoSingleton<PlayerPrefsManager>.Instance.setPrefsFloat(MonoSingleton<PlayerPrefsManager>.Instance.EFFECT_VOLUME, mEffectVolume);
	}
	
	public void bgmVolume(float value)
	{
		mBgmVolume = value;
		AudioController.SetCategoryVolume ("Bgm", value);
	}
	
	public void effectVolume(float value )
	{
		mEffectVolume = value;
		bindEffectVolume(value);
	}
	
	static void bindEffectVolume(float value) {
		AudioController.SetCategoryVolume ("Effect", value);
	}
}
