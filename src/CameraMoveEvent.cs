using UnityEngine;

/// <summary>
/// 카메라 이동완료시 에피소드 콘텐츠가 로드 될 수 있도록 콘텐츠오브젝트를 딜레이 시켜주는 이벤트.
/// </summary>
public class CameraMoveEvent : MonoBehaviour {
	
	/// <summary>
	/// Called by the camera animation when the move ends, so the episode place opens only after
	/// arrival.
	/// </summary>
	public void openPlace() {
		tallaDexSingleTone<StoryMap_Event>.Instance.openPlace();
	}
}
