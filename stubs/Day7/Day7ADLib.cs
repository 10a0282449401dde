// Stand-in for the Day7 ad library (Day7ADLib): no ads are shown, each request is only recorded.
using UnityEngine;

public class Day7ADLib {
	public enum Brand { _ALSAVIO }
	public enum Orientation { Portrait }
	public enum AniType { none }

	// Tests may replace the instance to start from a clean one.
	public static Day7ADLib Instance { get; set; } = new Day7ADLib();

	// Setting of the stand-in: whether Day7 ads are in use (what isUseDay7Ad answers).
	public bool useDay7Ad = true;

	public bool initialized;
	public SystemLanguage language;
	public int midAdsShown;
	public int endAdsShown;
	public bool adFree;

	public void Init(Brand brand, Orientation orientation, Vector2 resolution, SystemLanguage lang) {
		initialized = true;
		language = lang;
	}

	public bool isUseDay7Ad() {
		return useDay7Ad;
	}

	public void ShowADMid(AniType aniType) {
		midAdsShown++;
	}

	public void ShowADEnd() {
		endAdsShown++;
	}

	public void SetAdFree() {
		adFree = true;
	}
}
