// Stand-in for the Twitter plugin's TwitterManager: posts are recorded, not sent; only a test's call
// reports a post's outcome through OnTwitterPostSuccess.
using System;
using System.Collections.Generic;
using UnityEngine;

public class TwitterManager : Singleton<TwitterManager> {
	public class Post {
		public string text;
		public Texture2D image;
	}

	public event Action<bool> OnTwitterPostSuccess;

	public List<Post> posts = new List<Post>();

	public void TwitterPostSend(string text, Texture2D image) {
		posts.Add(new Post { text = text, image = image });
	}

	// Test only: reports the outcome of a post, as Twitter would.
	public void reportPostForTest(bool success) {
		if (OnTwitterPostSuccess != null) {
			OnTwitterPostSuccess(success);
		}
	}
}
