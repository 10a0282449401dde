/*
 * Debug helpers that gather every UILabel under this object, inactive children included, and
 * either swap their bitmap font or log their names and text. The static and localize variants
 * split the labels by whether a UILocalize component sits on the label's own object, and each
 * prints a count.
 */
using UnityEngine;

public class ChangeFontType : MonoBehaviour {

	#region Debug Func.
	public void OnRevertFontType (UIFont _uiFont) {

		// Passing true also gathers labels on inactive children, so hidden panels get the new font
		// too. The success message is logged before the assignment, whatever happens.
		UILabel[] arrLabel = GetComponentsInChildren<UILabel> (true);

		for ( int i=0; i<arrLabel.Length; ++i ) {
			Debug.LogFormat ("LabelName '{0}' ChangeSuccess!! ", arrLabel [i].name);
			arrLabel [i].bitmapFont = _uiFont;
		}
	}

	public void OnShowLabelText() {

		UILabel[] arrLabel = GetComponentsInChildren<UILabel>(true);
		Debug.LogFormat ("**** Label Count : {0} ****", arrLabel.Length);

		for ( int i=0; i<arrLabel.Length; ++i ) {
			Debug.LogFormat ("- LabelName : {0}, Text : {1}", arrLabel [i].name, arrLabel [i].text);
		}
	}

	public void OnShowStaticLabel() {

		UILabel[] arrLabel = GetComponentsInChildren<UILabel>(true);
		int count = 0;
		for ( int i=0; i<arrLabel.Length; ++i ) {
			// Only the label's own object is checked, so a UILocalize on a parent still counts the
			// label as static.
			if ( arrLabel[i].GetComponent<UILocalize>() == null ) {
				Debug.LogFormat ("- LabelName : {0}, Text : {1}", arrLabel [i].name, arrLabel [i].text);
				++count;
			}
		}
		Debug.LogFormat ("*** Static Label Count : {0} ***", count);
	}

	public void OnShowLocalizeLabel() {

		UILabel[] arrLabel = GetComponentsInChildren<UILabel>(true);
		int count = 0;
		for ( int i=0; i<arrLabel.Length; ++i ) {
			if ( arrLabel[i].GetComponent<UILocalize>() != null ) {
				Debug.LogFormat ("- LabelName : {0}, Text : {1}", arrLabel [i].name, arrLabel [i].text);
				++count;
			}
		}
		Debug.LogFormat ("*** Localize Label Count : {0} ***", count);
	}

	/// <summary>
	/// Only logs its two arguments; no label is searched or changed.
	/// </summary>
	public void OnChangeTextByKey(string _FindingText, string _Key) {
		Debug.LogFormat ("FindingText : {0} , Key : {1}", _FindingText, _Key);
	}
	#endregion
}
