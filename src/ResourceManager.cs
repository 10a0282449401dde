using UnityEngine;
using System.Collections.Generic;

public class ResourceManager : MonoSingleton<ResourceManager>
{
	private Dictionary<string, GameObject> _cache = new Dictionary<string, GameObject>();	// 모든 GUI만
	private Dictionary<string, Sprite> _cacheAtles = new Dictionary<string, Sprite> ();		// 공용
	
	/*
	 * 스프라이트를 반환한다.
	 * @param string folder 로드한 리소스의 해당폴더
	 * @param string sprite 로드할 스프라이트 이름
	 * @return Sprite rt
	 */
	public Sprite GetSpriteRes (string folder, string spriteName)
	{
		// Loaded on every call without caching; "UI" and "btn" give "UI/btn" under a Resources
		// folder. Returns null when nothing matches.
		string path = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}/{1}", folder, spriteName).ToString ();
		Sprite rt = Resources.Load<Sprite> (path);
		
		return rt;
	}
	
	public GameObject GetPrefabRes (string folder, string prefabName)
	{
		string path = MonoSingleton<Strings>.Instance.sbBuilder ().AppendFormat ("{0}/{1}", folder, prefabName).ToString ();
		GameObject rt = Resources.Load<GameObject> (path);

		return rt;
	}

	// 해당 폴더를 찾아 캐싱
	public void Load(string subfolder)
	{
		// Keyed by object name only; a later asset with the same name, from any folder, replaces
		// the earlier one.
		foreach (object obj in Resources.LoadAll<GameObject> (subfolder)) {
			GameObject key = obj as GameObject;
			_cache[key.name] = key;
		}
	}

	// 캐싱된 리소스 GameObject 변수에 저장하여 호출
	public GameObject Get(string key)
	{
		// Throws KeyNotFoundException if the name was never loaded or was removed.
		return _cache[key];
	}

	// 캐싱된 리소스 제거
	public void Remove(params string[] keys)
	{
		for(int i = 0; i < keys.Length; i++) {
			string key = keys[i];
			// Removing an absent key does nothing.
			_cache.Remove(key);
		}
	}
	
	// 모든 캐시 제거
	public void RemoveAll()
	{
		// Clears GUI prefabs only; the sprite cache is kept.
		_cache.Clear();
	}

	// 해당 폴더를 찾아 캐싱한다. 주의, 캐시파일명은 독립되어 있어야 한다.
	public void LoadAtles(string subfolder)
	{
		foreach (Sprite key in Resources.LoadAll<Sprite> (subfolder)) {
			_cacheAtles[key.name] = key;
		}
	}
	
	// 캐싱된 스프라이트 변수에 저장하여 호출
	public Sprite GetAtles(string key)
	{
		// Throws KeyNotFoundException unless LoadAtles cached this name.
		return _cacheAtles[key];
	}
	
	// 캐싱된 스프라이트 제거
	public void RemoveAtles(params string[] keys)
	{
		for(int i = 0; i < keys.Length; i++) {
			string key = keys[i];
			_cacheAtles.Remove(key);
		}
	}
}
