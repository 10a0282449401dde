/*
 * Appends a start-up line with MyName and JustSomething to the text of a scene object named GUI
 * Text. MyObject keeps gold and cash as decimal strings, parsed on every read, plus a list of
 * ints.
 */
using UnityEngine;

public class MyComponent: MonoBehaviour {
  public int JustSomething;
  public string MyName;
  void Start () {
    GUIText text = GameObject.Find ("GUI Text").GetComponent<GUIText>();
    string oldText = text.text;
    text.text = oldText 
                + "\nComponent started! "
                + MyName + " [" + JustSomething + "]";
  }
}
public class MyObject
{
	private string mGold = "0";
	private string mCash = "0";
	private System.Collections.Generic.List<int> mPuzzles;
	
	public int gold
	{
		get {return int.Parse (mGold);}
		set {mGold = value.ToString();}
	}
	public int cash
	{
		get {return int.Parse (mCash);}
		set {mCash = value.ToString();}
	}
	
	public System.Collections.Generic.List<int> puzzles
	{
		get {return mPuzzles;}
		set
		{
			// Copies the incoming list element by element into a new list, logging each value.
			mPuzzles = new System.Collections.Generic.List<int>();
			for (int i = 0; i < value.Count; i ++)
			{
				Debug.Log (value[i].ToString());
				mPuzzles.Add (value[i]);
			}
		}
	}
}
