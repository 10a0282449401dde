// Stand-in for Google Mobile Ads' rewarded video (GoogleMobileAds.Api): no network; a load succeeds
// at once and a show plays the ad's events through to its reward and close.
using System;

namespace GoogleMobileAds.Api {
	public class AdRequest {
		public class Builder {
			public AdRequest Build() {
				return new AdRequest();
			}
		}
	}

	public class Reward : EventArgs {
		public string Type { get; set; }
		public double Amount { get; set; }
	}

	public class AdFailedToLoadEventArgs : EventArgs {
		public string Message { get; set; }
	}

	public class RewardBasedVideoAd {
		// Tests may replace the instance to start from a clean one.
		public static RewardBasedVideoAd Instance { get; set; } = new RewardBasedVideoAd();

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdStarted;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		// The reward a shown ad gives (settings of the stand-in).
		public string rewardType = "coins";
		public double rewardAmount = 1;

		public string adUnitId;
		bool loaded;

		public void LoadAd(AdRequest request, string adUnitId) {
			this.adUnitId = adUnitId;
			if (request == null || string.IsNullOrEmpty(adUnitId)) {
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "No ad unit id or request" });
				return;
			}
			loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() {
			return loaded;
		}

		public void Show() {
			if (!loaded) {
				return;
			}
			loaded = false;
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			OnAdStarted?.Invoke(this, EventArgs.Empty);
			OnAdRewarded?.Invoke(this, new Reward { Type = rewardType, Amount = rewardAmount });
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
