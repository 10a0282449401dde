/*
 * Start runs the reader demo, which has an empty body, and then the writing demo, which only
 * builds three file paths in the temporary folder.
 */
using UnityEngine;
using System.IO;

public class StandAloneDemo : MonoBehaviour {
	
	void Start()
	{
		StandaloneReaderDemo();
		WritingDemo();
	}
	public void StandaloneReaderDemo()
	{
	}
	private void StandaloneUrlDemo()
	{
	}
	private void ShowMyDownloadedObjects(System.Collections.Generic.List<MyObject> myObjects)
	{
	}
	
	private void WritingDemo()
	{
		string path = Path.GetTempPath()+ "xUserStatus.xml";
		string path1 = Path.GetTempPath()+ "xUserPuzzle.xml";
		
		string path2 = Path.GetTempPath()+ "xUserCharacter.xml";
	}
}
