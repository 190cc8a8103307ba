using UnityEngine;

// The OLD program's singleton base: Instance finds the one in the scene or makes a persistent one, then Init()s it once.
public abstract class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                T found = FindObjectOfType<T>();
                if (found == null)
                {
                    GameObject go = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(go);
                    found = go.AddComponent<T>();
                }
                if (s_instance == null)
                {
                    s_instance = found;
                    found.Init();
                }
            }
            return s_instance;
        }
    }

    public static void Register()
    {
        T instance = Instance;
    }

    public virtual void Init() { }
}
