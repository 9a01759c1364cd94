/*
 * Keeps every actor in one uid-keyed registry, builds new ones from pooled prefabs and calls each
 * registered actor's UpdateState every frame. Human and AI creation share one flow. An unknown uid
 * gets a fresh pooled object with name and flag filled in, a destroyed entry is dropped and
 * rebuilt, and a live one is returned as is. GetRangeActor picks uid 0 by chance, and otherwise a
 * random actor other than the caller and uid 0.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActorManager : Singleton<ActorManager>
{
    public Dictionary<int, Actor> _actorDic = new Dictionary<int, Actor>();

    private void Update()
    {
        UpdateActor();
    }

    private void UpdateActor()
    {
        // The dictionary must not gain or lose entries from inside UpdateState, since changing it
        // during enumeration makes MoveNext throw.
        Dictionary<int, Actor>.Enumerator temp = _actorDic.GetEnumerator();

        while (temp.MoveNext())
        {
            temp.Current.Value.UpdateState();
        }
        temp.Dispose();
    }

    public GameObject CreateActor(int uid)
    {
        Actor actor = null;

        if (!_actorDic.TryGetValue(uid, out actor))
        {
            GameObject obj = Singleton<PoolManager>.Instance.CreatePool(
           "PlayerControl", PoolType.Bomm, null);

            actor = obj.GetComponent<PlayerActor>();

            actor._uid = uid;
            actor._name = GameArchives.PlayerName;

            actor._flag = GameArchives.PlayerNationality;

            _actorDic[uid] = actor;
            return obj;
        }
        else if (actor == null)
        {
            // The uid is known but its actor compares equal to null because it was destroyed;
            // removing the stale entry lets the recursive call take the create branch.
            _actorDic.Remove(uid);
            return CreateActor(uid);
        }
        Debug.Log("玩家" + uid + "已经存在");
        return actor.gameObject;
    }

    public GameObject CreateAIActor(int uid, bool isGuidance = false)
    {
        Actor actor = null;

        if (!_actorDic.TryGetValue(uid, out actor))
        {
            GameObject obj = Singleton<PoolManager>.Instance.CreatePool(
                "AIControl", PoolType.Bomm, null);

            actor = obj.GetComponent<AIActor>();

            actor._uid = uid;
            if (!isGuidance)
            {
                // Picks a random template id from a 20-wide block per uid, since the integer upper
                // bound is exclusive: uid 2 gives 1040 to 1059.
                RankTemplate rankTemp = RankTemplate.Tem(new object[] {
                        Random.Range(1000 + uid * 20, 1000 + uid * 20 + 20),
                    });

                actor._name = rankTemp.PlayerName;

                actor._flag = rankTemp.NationalFlag.ToLower();
            }
            else
            {
                actor._name = "AI_" + uid;
                actor._flag = GameArchives.PlayerNationality;
            }

            _actorDic[uid] = actor;
            return obj;
        }
        else if (actor == null)
        {
            _actorDic.Remove(uid);
            return CreateAIActor(uid, isGuidance);
        }
        Debug.Log("玩家" + uid + "已经存在");
        return actor.gameObject;
    }

    public void RemoveActor(int uid)
    {
        Actor actor = null;

        if (_actorDic.TryGetValue(uid, out actor))
        {
            if (actor) Destroy(actor.gameObject);

            _actorDic.Remove(uid);
        }
        else
        {
            Debug.Log("玩家" + uid + "不存在");
        }
    }

    public void RemoveAllActor()
    {
        foreach (int id in _actorDic.Keys)
        {
            if (_actorDic[id]) Destroy(_actorDic[id].gameObject);
        }

        _actorDic.Clear();
    }

    public Actor GetActor(int uid)
    {
        Actor actor = null;
        _actorDic.TryGetValue(uid, out actor);
        return actor;
    }

    public Actor GetRangeActor(int uid, float probability)
    {
        // Random.Range(0, 100) yields 0 to 99, so probability 30 targets uid 0 in 30% of calls;
        // that result is null when uid 0 isn't registered.
        if (Random.Range(0, 100) < probability)
        {
            return GetActor(0);
        }

        var ids = new List<int>();
        foreach (int id in _actorDic.Keys)
        {
            if (id != uid && id != 0)
                ids.Add(id);
        }
        if (ids.Count <= 0)
            return null;
        Actor actor;
        _actorDic.TryGetValue(ids[Random.Range(0, ids.Count)], out actor);
        return actor;
    }
}
