using UnityEngine;

public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{	
	protected static T m_Instance = null;
	
    public static T Instance
    {
        get
        {
			// Instance required for the first time, we look for it
			if(m_Instance == null)
			{
				// Found or created on first access, then Init runs here; copies already in the
				// scene run Init from Awake.
				m_Instance = FindObjectOfType(typeof(T)) as T;
				
				// Object not found, we create a temporary one
				if(m_Instance == null)
				{
					Debug.LogWarning("No instance of " + typeof(T).ToString() + ", a temporary one is created.");
					m_Instance = new GameObject(typeof(T).ToString(),typeof(T)).GetComponent<T>();
					
					// Problem during the creation, this should not happen
					if(m_Instance == null)
					{
						Debug.LogError("Problem during the creation of " + typeof(T).ToString());
					}
				}
				
		    	m_Instance.Init();
			}
			
            return m_Instance;
        }
    }
	
	void Awake()
	{
		if( m_Instance == null )
		{
			m_Instance = this as T;
		}
		else
		if( m_Instance != this as T )
		{
			// A second copy destroys its whole GameObject, not just this component, and skips
			// Init.
			Destroy (gameObject);
			return;
		}
		
		Init();
	}
	
	public virtual void OnApplicationQuit()
	{
		// release reference on exit
		m_Instance = null;
	}
	
	public virtual void Init(){}
}
