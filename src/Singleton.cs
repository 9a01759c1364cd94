/*
 * Lazily finds or creates one component of type T. Instance searches the scene, returns the first
 * match even when duplicates exist, and otherwise creates a persistent object that survives scene
 * loads. After any instance is destroyed, Instance returns null. Update also advances the shared
 * timers.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static object _lock = new object();

    static bool applicationIsQuitting = false;

    private static T _instance;
    public static T Instance
    {
        get
        {
            // Static per closed generic type, so destroying one T only disables lookups for that
            // T.
            if (applicationIsQuitting)
            {
                return null;
            }

            lock (_lock)
            {
                if (_instance == null)
                {
                    _instance = (T)FindObjectOfType(typeof(T));

                    if (FindObjectsOfType(typeof(T)).Length > 1)
                    {
                        return _instance;
                    }

                    if (_instance == null)
                    {
                        GameObject singleton = new GameObject();
                        _instance = singleton.AddComponent<T>();


                        singleton.name = "(singleton) " + typeof(T).ToString();

                        DontDestroyOnLoad(singleton);
                    }
                }
                return _instance;
            }

        }
    }
    void Update()
    {
        // Each singleton keeping this Update advances every timer, so two such singletons advance
        // them twice per frame.
        foreach (IAnimatable timer in TimerManager.timerList)
        {
            timer.AdvanceTime();
        }
    }

    public void OnDestroy()
    {
        applicationIsQuitting = true;
    }
}
