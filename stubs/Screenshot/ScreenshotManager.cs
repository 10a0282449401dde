// Stand-in for the ScreenshotManager plugin: images are recorded, not written to the gallery, and
// the outcome is reported at once through OnImageSaved.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class ScreenshotManager {
	public class SavedImage {
		public Texture2D texture;
		public string fileName;
		public string albumName;
		public string fileType;
	}

	public static event Action<string> OnScreenshotSaved;
	public static event Action<string> OnImageSaved;

	public static List<SavedImage> savedImages = new List<SavedImage>();

	public static void SaveImage(Texture2D texture, string fileName, string albumName, string fileType) {
		savedImages.Add(new SavedImage { texture = texture, fileName = fileName, albumName = albumName, fileType = fileType });
		OnImageSaved?.Invoke(albumName + "/" + fileName + "." + fileType);
	}
}
