// Stand-in for Day7's offerwall and tracking (Day7OfferwallAds): the offerwall is not shown and the
// tracking calls are only recorded.
using System;
using System.Collections.Generic;

public class Day7OfferwallAds {
	// Tests may replace the instance to start from a clean one.
	public static Day7OfferwallAds Instance { get; set; } = new Day7OfferwallAds();

	public static event Action<int> Event_OfferwallSuccess;

	public int offerwallShown;
	// Tracking calls as "Retention:...", "FirstTimeExperience:...", "Buy:<item>:<price>".
	public List<string> sent = new List<string>();

	public void ShowOfferwallTapjoy() {
		offerwallShown++;
	}

	public void SendRetention(string name) {
		sent.Add("Retention:" + name);
	}

	public void SendFirstTimeExperience(string name) {
		sent.Add("FirstTimeExperience:" + name);
	}

	public void SendBuy(string userId, string itemId, string itemName, int price) {
		sent.Add("Buy:" + itemId + ":" + price);
	}

	// Test only: reports offerwall points earned, as the offerwall would.
	public static void reportOfferwallPointsForTest(int point) {
		if (Event_OfferwallSuccess != null) {
			Event_OfferwallSuccess(point);
		}
	}
}
