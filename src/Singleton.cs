/*
 * Lazily created singleton: Instance finds an existing T, or else adds T to a GameObject named
 * after the type, creating that object if needed.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));

                if (_instance == null)
                {
					string instanceName = typeof(T).ToString ();
					GameObject go = GameObject.Find (instanceName);
					if (go == null) {
						go = new GameObject ();
						go.name = instanceName;
					}
					_instance = go.AddComponent<T>();
                }
            }

            return _instance;
        }
    }

    /// <summary>
    /// After quit, the next Instance access searches again instead of reusing the old reference.
    /// </summary>
    public virtual void OnApplicationQuit()
    {
        // release reference on exit
        _instance = null;
    }

	/// <summary>
	/// A null name leaves the parent unchanged; otherwise the named root object is found or created
	/// and becomes this object's parent.
	/// </summary>
	protected void SetParent(string parentGOName)
    {
		if (parentGOName != null) {
			var parentGO = GameObject.Find (parentGOName);
			if (parentGO == null) {
				parentGO = new GameObject();
				parentGO.name = parentGOName;
			}
            transform.parent = parentGO.transform;
        }
    }
}
