/*
 * Provides a scene-wide helper component plus static utilities. The instance is set in Awake,
 * which also runs in the editor. It maps mouse input and IMGUI drawing onto a fixed 800×480
 * virtual screen. The static methods convert colors, read clock time, set single position axes,
 * look up components and children, and set activation.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class Util : MonoBehaviour
{
	/// <summary>
	/// Polling interval in seconds, used by ClickEventReceiver while it waits for its receiver.
	/// </summary>
	public static float yieldTime = 0.03f;	
	private static Util s_instance = null;
	
	public bool RunInBackGround = false;
	
	// 최대화면 크기
	public Vector2 MAX_SCREENSIZE = new Vector2(800, 480);
	public Vector2 SCREENRATE = Vector2.zero;
	public int CurScreen_width = 0;
	public int CurScreen_height = 0;
	
	public Vector2 m_vMousePos = Vector2.zero;

	public static Util Instance 
	{ 
		// Never creates an instance: it is null until a Util has run Awake, and null again after
		// quit.
		get {
			return s_instance;
		}
	}
	
	void Awake()
	{
		// A second Util destroys its own GameObject; the first one stores whatever
		// FindObjectOfType returns.
		if (s_instance != null && Instance != this)
		{
			GameObject.Destroy(gameObject);
			return;
		}

		s_instance = (Util)FindObjectOfType(typeof(Util));
		if (s_instance == null)
		{
			Debug.LogError("an instance of is need in the scene, but ther is none.");	
		}
		
		if( RunInBackGround )
			Application.runInBackground = true;
	}
	
	void OnApplicationQuit()
	{
		// release reference on exit
		s_instance = null;
	}
	
	
	public Vector2 GetMousePosition()		{		return m_vMousePos;		}
	public void UpdateMousePosition()
	{
		// Maps screen pixels to the virtual screen, with y measured from the top. On a 1600×960
		// screen, a mouse at (400, 960) becomes (200, 0).
		Vector2 ratio = new Vector2 (MAX_SCREENSIZE.x / Screen.width, MAX_SCREENSIZE.y / Screen.height);
        
		m_vMousePos = new Vector2( (Input.mousePosition.x) * ratio.x, (Screen.height - Input.mousePosition.y) * ratio.y );		
	}
	
	public Rect GetCenterScreen(float w, float h)
	{
		// Centers a w×h rect in virtual space: 200×100 gives x 300 and y 190.
		return new Rect(MAX_SCREENSIZE.x * 0.5f - w*0.5f, MAX_SCREENSIZE.y * 0.5f - h*0.5f, w, h);
	}
	
	public void SetChangeScreen()
	{
		int w	= Screen.width;
		int h	= Screen.height;
		
		// The rate is recomputed only when the resolution changes. A 1600×960 screen gives (2, 2)
		// and scales the GUI about the origin, while 800×480 skips scaling.
		if( w != CurScreen_width || h != CurScreen_height  )
		{
			CurScreen_width	= w;
			CurScreen_height= h;
			
			SCREENRATE.x = w / MAX_SCREENSIZE.x ;
			SCREENRATE.y = h / MAX_SCREENSIZE.y ;
		}

		if( SCREENRATE.x != 1.0f || SCREENRATE.y != 1.0f)
			GUIUtility.ScaleAroundPivot(SCREENRATE, Vector2.zero);		
	}
	
    public IEnumerator TimeEventPause(float ScaleFactor, float ResumeTime)
    {
        Time.timeScale = 1.0f;
        Time.timeScale = ScaleFactor;
        // realtimeSinceStartup ignores timeScale, so the wait ends after ResumeTime real seconds
        // even with ScaleFactor 0. The method must be run with StartCoroutine.
        float StartTime = Time.realtimeSinceStartup;
		
        while (true)
        {
            if (Time.realtimeSinceStartup >= StartTime + ResumeTime)
            {
                // Resume Time
                Time.timeScale = 1.0f;
                break;
            }
            yield return null;
        }
    }
	
	// 주의 , 255일때문에 참조값으로 사용
	public static Color Convert_Color(int r, int g, int b){
		// Divides each 0–255 channel by 255: (255, 128, 0) gives about (1, 0.502, 0). Values are
		// not clamped.
		return new Color( r/255f, g/255f, b/255f , 1);
	}
	
	public static long GetClientTime() {
		// Gives whole seconds since year 1 in local time, so time-zone or clock changes shift it.
		// ToInt64 rounds to the nearest second.
		TimeSpan _time = new TimeSpan(System.DateTime.Now.Ticks); 
		return System.Convert.ToInt64(_time.TotalSeconds);
	}
	
	public static void SetX(ref Transform transform, float x)		{ Vector3 newPos = new Vector3(x, transform.position.y, transform.position.z); transform.position = newPos;	}
	public static void SetY(ref Transform transform, float y) 		{ Vector3 newPos = new Vector3(transform.position.x, y, transform.position.z); transform.position = newPos; }
	public static void SetZ(ref Transform transform, float z)		{ Vector3 newPos = new Vector3(transform.position.x, transform.position.y, z); transform.position = newPos; }
	
	public static T GetSafeComponent<T>(GameObject obj) where T : MonoBehaviour
    {
        // Only logs when the component is missing; callers still get null.
        T component = obj.GetComponent<T>();
        if (component == null)
        {
            Debug.LogError("Expected to find component of type " + typeof(T) + " but found none", obj);
        }
        return component;
    }

    public static GameObject FindInChildren(GameObject go, string name)
    {
        // Searches inactive objects and go itself, and returns the first object whose name
        // matches, or null.
        Transform[] allChildren = go.GetComponentsInChildren<Transform>(true);
        foreach (Transform child in allChildren) {
            if (child.gameObject.name == name) {
                return child.gameObject;
            }
        }

        return null;
    }

    internal static void SetActive(GameObject obj, bool state)
    {
        obj.SetActive(state);
    }

    internal static bool GetActive(GameObject obj)
    {
        return obj.activeInHierarchy;
    }

    internal static void SetActiveRecursively(GameObject rootObject, bool active)
    {
        rootObject.SetActive(active);
        // The child list includes the root and inactive descendants, so every object in the
        // hierarchy gets the same state.
        var allChildren = rootObject.GetComponentsInChildren<Transform>(true);
        foreach (var child in allChildren)
        {
            child.gameObject.SetActive(active);
        }
    }
}
