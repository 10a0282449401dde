// Stand-in for Day7's reward manager: only the reward types the game uses as key numbers.
public class Day7RewardManager {
	public enum REWARD_TYPE { TWITTER = 0, FACEBOOK = 1 }
}
