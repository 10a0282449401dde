/*
 * Singleton base for scene-placed objects: Instance only returns the object registered in Awake
 * and never creates one.
 */
using UnityEngine;

public class tallaDexSingleTone<T> : MonoBehaviour where T : MonoBehaviour {
	protected static T s_instance = null;
	public static T Instance { 
		get {
			return s_instance;
		}
	}

	protected virtual void Awake()
	{
		// Any later copy destroys its own GameObject; the first stores whatever FindObjectOfType
		// returns.
		if (s_instance != null && Instance != this)
		{
			UnityEngine.GameObject.Destroy(gameObject);
			return;
		}

		s_instance = (T)FindObjectOfType(typeof(T));
		if (s_instance == null)
		{
			UnityEngine.Debug.LogError("an instance of " + typeof(T) + "is need in the scene, but ther is none.");
		}
	}

	/// <summary>
	/// Disabling the registered instance clears Instance, and re-enabling does not restore it
	/// because Awake runs only once.
	/// </summary>
	protected virtual void OnDisable()
	{
		if (s_instance == this)
			s_instance = null;
	}
	
	protected virtual void OnDestroy()
	{
		if (s_instance == this)
			s_instance = null;
	}
}
