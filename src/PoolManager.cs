using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reuses instances of Resources prefabs by path. An instance is named by its path; a recycled
/// one is inactive until CreatePool hands it out again. Instances destroyed meanwhile (with their
/// scene or parent) are dropped.
/// </summary>
public class PoolManager : Singleton<PoolManager>
{
    //空闲对象, 按路径
    private Dictionary<string, List<GameObject>> Dic_Free = new Dictionary<string, List<GameObject>>();
    //对象 -> 路径
    private Dictionary<GameObject, string> Dic_Path = new Dictionary<GameObject, string>();
    //对象被取出的次数, 延时回收只回收同一次取出
    private Dictionary<GameObject, int> Dic_Use = new Dictionary<GameObject, int>();
    private Dictionary<string, Material> Dic_Material = new Dictionary<string, Material>();

    /// <summary>
    /// An active instance of the prefab at path under parent (null: the scene root).
    /// </summary>
    public GameObject CreatePool(string path, PoolType type, GameObject parent = null)
    {
        GameObject go = null;
        List<GameObject> free;
        if (Dic_Free.TryGetValue(path, out free))
        {
            free.RemoveAll(x => x == null);
            if (free.Count > 0)
            {
                go = free[0];
                free.RemoveAt(0);
                go.transform.SetParent(parent != null ? parent.transform : null, false);
            }
        }
        if (go == null)
        {
            GameObject prefab = Resources.Load<GameObject>(path);
            go = parent != null ? Instantiate(prefab, parent.transform) : Instantiate(prefab);
            // Panels keep their own name (Canvas/HomePanel/...); effects and bombs are named by path.
            go.name = type == PoolType.UI ? prefab.name : path;
            Dic_Path[go] = path;
            Dic_Use[go] = 0;
        }
        Dic_Use[go]++;
        go.SetActive(true);
        return go;
    }

    /// <summary>
    /// Hands go back at once, inactive, where it is. An object not from the pool is only deactivated.
    /// </summary>
    public void RecycleObj(GameObject go)
    {
        go.SetActive(false);
        string path;
        if (!Dic_Path.TryGetValue(go, out path))
        {
            return;
        }
        List<GameObject> free;
        if (!Dic_Free.TryGetValue(path, out free))
        {
            free = new List<GameObject>();
            Dic_Free[path] = free;
        }
        if (!free.Contains(go))
        {
            free.Add(go);
        }
    }

    /// <summary>
    /// Recycles go after seconds of game time, unless it was recycled (and maybe handed out again)
    /// or destroyed meanwhile. detach: take it off the object it was attached to (an effect
    /// following an actor), so it does not go on moving or die with it.
    /// </summary>
    public void RecyclePool(float seconds, GameObject go, bool detach = true)
    {
        int use;
        Dic_Use.TryGetValue(go, out use);
        StartCoroutine(DelayRecycle(seconds, go, use, detach));
    }

    private IEnumerator DelayRecycle(float seconds, GameObject go, int use, bool detach)
    {
        yield return new WaitForSeconds(seconds);
        int now;
        if (go == null || !go.activeSelf || (Dic_Use.TryGetValue(go, out now) && now != use))
        {
            yield break;
        }
        if (detach)
        {
            go.transform.SetParent(null);
        }
        RecycleObj(go);
    }

    /// <summary>
    /// The material named by a ColorTemplate.ColorData entry ("Boy_red"), from Resources/Materials.
    /// </summary>
    public Material GetSelectMaterial(string key)
    {
        Material material;
        if (!Dic_Material.TryGetValue(key, out material))
        {
            material = Resources.Load<Material>("Materials/" + key);
            Dic_Material[key] = material;
        }
        return material;
    }
}
