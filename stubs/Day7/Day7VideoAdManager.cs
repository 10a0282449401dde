// Stand-in for Day7's rewarded video ads (Day7VideoAdManager): no video plays; a shown video is
// reported finished through Day7VideoAdFinished on the next frame.
using System;
using System.Collections;

public class Day7VideoAdManager : Singleton<Day7VideoAdManager> {
	public event Action Day7VideoAdFinished;

	public int shownVideos;

	public void ShowVideoAd() {
		shownVideos++;
		StartCoroutine(finishNextFrame());
	}

	IEnumerator finishNextFrame() {
		yield return null;
		reportVideoFinished();
	}

	// Reports a video watched to the end.
	public void reportVideoFinished() {
		if (Day7VideoAdFinished != null) {
			Day7VideoAdFinished();
		}
	}
}
