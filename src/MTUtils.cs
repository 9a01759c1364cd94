using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Helpers of the maker's framework. Children are looked up by name (not path) at any depth,
/// nearest first, inactive ones too.
/// </summary>
public static class MTUtils
{
    //按键最后一次通过的时间
    private static Dictionary<string, float> Dic_ClickTime = new Dictionary<string, float>();

    /// <summary>
    /// The first child named name that holds a T, or null.
    /// </summary>
    public static T FindComponent<T>(this GameObject go, string name) where T : Component
    {
        List<Transform> queue = new List<Transform> { go.transform };
        for (int i = 0; i < queue.Count; i++)
        {
            Transform tran = queue[i];
            for (int j = 0; j < tran.childCount; j++)
            {
                Transform child = tran.GetChild(j);
                if (child.name == name)
                {
                    T t = child.GetComponent<T>();
                    if (t != null)
                    {
                        return t;
                    }
                }
                queue.Add(child);
            }
        }
        return null;
    }

    public static GameObject FindGameObject(GameObject go, string name)
    {
        Transform tran = FindComponent<Transform>(go, name);
        return tran != null ? tran.gameObject : null;
    }

    public static GameObject FindGameObjectByName(GameObject go, string name)
    {
        return FindGameObject(go, name);
    }

    public static GameObject FindGameObjectByNameInAllChildren(GameObject go, string name)
    {
        return FindGameObject(go, name);
    }

    /// <summary>
    /// A live copy of the Resources prefab at path under parent, named as the prefab.
    /// </summary>
    public static GameObject InstantiateDump(string path, GameObject parent)
    {
        GameObject prefab = Resources.Load<GameObject>(path);
        GameObject go = Object.Instantiate(prefab, parent.transform);
        go.name = prefab.name;
        return go;
    }

    /// <summary>
    /// True at most once per interval (unscaled seconds) for each key.
    /// </summary>
    public static bool CanClick(string key, float interval)
    {
        float now = Time.unscaledTime;
        float last;
        // A clock that went back (a restarted player) lets the click through.
        if (Dic_ClickTime.TryGetValue(key, out last) && now >= last && now - last < interval)
        {
            return false;
        }
        Dic_ClickTime[key] = now;
        return true;
    }

    /// <summary>
    /// The system language in lower case ("english"); every Chinese variant gives "chinese".
    /// </summary>
    public static string GetLanguage()
    {
        string language = Application.systemLanguage.ToString().ToLower();
        return language.StartsWith("chinese") ? "chinese" : language;
    }
}
