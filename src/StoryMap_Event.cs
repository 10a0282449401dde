/*
 * Handles the story map scene. Start plays the map music and caches the current episode number
 * from prefs. openPlace, which CameraMoveEvent calls, highlights that episode's place, writes its
 * number and title into its balloon and shows the back button. Clicking the highlighted place
 * moves to the story scene, and any other place replays the guide message.
 */
using UnityEngine;

/// <summary>
/// 스토리맵에서의 이벤트 처리부.
/// </summary>
public class StoryMap_Event : EventManagerSingleTone<StoryMap_Event> {

	public GameObject[] items;
	public GameObject[] balloons;

	public GameObject gObjBack;

	public GameObject taroMent;

	int mEpisodeNo;

	void Start() {
		Main.Instance.playBgm("bgm_storymap");

		mEpisodeNo = PlayerPrefsManager.Instance.getPrefsInt(PlayerPrefsManager.Instance.EPISODE_NO);
	}

	/// <summary>
	/// 버튼 클릭 이벤트.
	/// </summary>
	/// <param name="gui">눌린 오브젝트.</param>
	public override void OnClick(GameObject gui) {
		Main.Instance.playSingleffect("e_button");

		if(gui.name.IndexOf("item_") >=0) {

			// Episode numbers start at 1, so episode 3 reads EPISODE_PLACE[2] to get its item
			// index.
			if(items[Strings.Instance.EPISODE_PLACE[mEpisodeNo-1]].name.Equals(gui.name)) {
				Main.Instance.onNextScene(Main.SCENELIST.scene_story, true, 0.5f);
			}else {
				onTaroMent();
			}

		} else if("back".Equals(gui.name)) {
			Main.Instance.onClickBackBtn();
		}
	}

	public void openPlace() {
		items[ Strings.Instance.EPISODE_PLACE[mEpisodeNo-1] ].transform.Find("select").gameObject.SetActive(true);

		balloons[ Strings.Instance.EPISODE_PLACE[mEpisodeNo-1] ].transform.Find("txt").GetComponent<UILabel>().text = Strings.Instance.sbBuilder().AppendFormat("EP{0}.\n{1}", (mEpisodeNo), StringDatas.Instance.EPISODE_TITLE[mEpisodeNo-1]).ToString();
		balloons[ Strings.Instance.EPISODE_PLACE[mEpisodeNo-1] ].SetActive(true);

		gObjBack.SetActive(true);

		onTaroMent();
	}

	public void onTaroMent() {
		Main.Instance.playEffect("e_notice", false, 0f, 0f);
		// Rewinding before playing makes the fade start over on every call.
		taroMent.GetComponent<TweenAlpha>().ResetToBeginning();
		taroMent.GetComponent<TweenAlpha>().PlayForward();

		taroMent.SetActive(true);
	}

	public void offTaroMent() {
		taroMent.SetActive(false);
	}
}
