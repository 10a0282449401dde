// Stand-in for Audio Toolkit (AudioController, AudioCategory, AudioItem, AudioSubItem, AudioObject): named items in categories with volumes, and what is playing; nothing is heard.
using System.Collections.Generic;
using UnityEngine;

public class AudioSubItem {
	public AudioClip Clip;
}

public class AudioItem {
	public enum LoopMode { DoNotLoop, LoopSubitem }

	public string Name;
	public LoopMode Loop = LoopMode.DoNotLoop;
	public AudioSubItem[] subItems;
	public AudioCategory category;
}

public class AudioCategory {
	public string Name;
	public float Volume = 1f;
	public AudioItem[] AudioItems;
}

// One playing (or paused) item.
public class AudioObject {
	public string audioID;
	public AudioCategory category;
	public AudioItem audioItem;
	public AudioSubItem subItem;
	internal bool playing = true, paused;

	public bool IsPlaying() { return playing; }
	public void Pause() { paused = true; }
	public void Unpause() { paused = false; }
	public void Stop() { AudioController.Instance.mPlaying.Remove(this); playing = false; }
}

// Lives on an object of its own, made on first use (or the one the scene holds), so that resetting the engine starts afresh.
public class AudioController : MonoBehaviour {
	public AudioCategory[] AudioCategories = { new AudioCategory { Name = "Bgm" }, new AudioCategory { Name = "Effect" } };
	internal readonly List<AudioObject> mPlaying = new List<AudioObject>();
	AudioObject mMusic;
	static AudioController mInstance;

	public static AudioController Instance {
		get {
			if (mInstance == null) mInstance = (AudioController)FindObjectOfType(typeof(AudioController));
			if (mInstance == null) mInstance = new GameObject("AudioController").AddComponent<AudioController>();
			return mInstance;
		}
	}

	public static AudioCategory GetCategory(string name) {
		foreach (AudioCategory c in Instance.AudioCategories) if (c.Name == name) return c;
		return null;
	}

	public static void AddToCategory(AudioCategory category, AudioItem audioItem) {
		int n = category.AudioItems == null ? 0 : category.AudioItems.Length;
		AudioItem[] items = new AudioItem[n + 1];
		if (n > 0) category.AudioItems.CopyTo(items, 0);
		items[n] = audioItem;
		category.AudioItems = items;
		audioItem.category = category;
	}

	// Plays the item named audioID of any category; null (with a warning) when there is none.
	public static AudioObject Play(string audioID) {
		foreach (AudioCategory c in Instance.AudioCategories) {
			if (c.AudioItems == null) continue;
			foreach (AudioItem item in c.AudioItems) {
				if (item == null || item.Name != audioID) continue;
				AudioObject o = new AudioObject { audioID = audioID, category = c, audioItem = item };
				if (item.subItems != null && item.subItems.Length > 0) o.subItem = item.subItems[0];
				Instance.mPlaying.Add(o);
				return o;
			}
		}
		Debug.LogWarning("Audio item with name '" + audioID + "' does not exist");
		return null;
	}

	// Stops the current music and plays audioID as the music.
	public static AudioObject PlayMusic(string audioID) {
		StopMusic();
		return Instance.mMusic = Play(audioID);
	}

	public static bool StopMusic() {
		AudioObject music = Instance.mMusic;
		Instance.mMusic = null;
		if (music == null || !music.playing) return false;
		music.Stop();
		return true;
	}

	public static bool Stop(string audioID) {
		bool any = false;
		foreach (AudioObject o in Instance.mPlaying.ToArray()) {
			if (o.audioID == audioID) { o.Stop(); any = true; }
		}
		return any;
	}

	public static void StopAll() {
		foreach (AudioObject o in Instance.mPlaying.ToArray()) o.Stop();
		Instance.mMusic = null;
	}

	public static void SetCategoryVolume(string name, float volume) {
		AudioCategory c = GetCategory(name);
		if (c != null) c.Volume = volume;
		else Debug.LogWarning("No audio category with name " + name);
	}

	public static float GetCategoryVolume(string name) {
		AudioCategory c = GetCategory(name);
		return c != null ? c.Volume : 0f;
	}

	/// <summary>
	/// fadeOut is ignored: the category pauses at once, while Audio Toolkit fades it out over that
	/// time.
	/// </summary>
	public static void PauseCategory(string categoryName, float fadeOut = 0f) {
		foreach (AudioObject o in Instance.mPlaying) if (o.category.Name == categoryName) o.Pause();
	}

	public static void UnpauseAll(float fadeIn = 0f) {
		foreach (AudioObject o in Instance.mPlaying) o.Unpause();
	}

	public static bool IsPlaying(string audioID) {
		foreach (AudioObject o in Instance.mPlaying) if (o.audioID == audioID && !o.paused) return true;
		return false;
	}

	public static AudioObject GetCurrentMusic() {
		return Instance.mMusic;
	}
}
