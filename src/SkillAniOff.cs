using UnityEngine;

/// <summary>
/// 스킬 사용시 중지해야할 이벤트(패킷응답대기, 로딩창, 파라다이스터치, 다른 버튼 클릭 막기 등).
/// </summary>
public class SkillAniOff : MonoBehaviour {

	/// <summary>
	/// Blocks other button clicks while the skill animation plays.
	/// </summary>
	public void skillOn() {
		Main.mBtnClickOff = true;
	}

	/// <summary>
	/// Called at the end of the animation; clears the click block before hiding.
	/// </summary>
	public void objOff() {
		Main.mBtnClickOff = false;
		this.gameObject.SetActive(false);
	}
}
