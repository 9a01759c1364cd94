using System;
using System.Collections.Generic;

/// <summary>
/// A round's tally: hits, knock-outs and the winner's score per actor, each death in
/// GameArchives.s_death*, the results' rows in GameArchives.mLis_RankDatas. The round ends when the
/// player is out or one actor is left.
/// </summary>
public class RoundScore
{
    public List<Actor> Lis_Actors = new List<Actor>();
    public List<Actor> Lis_Dead = new List<Actor>();
    public Dictionary<int, int> Dic_Score = new Dictionary<int, int>();
    public Dictionary<int, int> Dic_Kill = new Dictionary<int, int>();
    public bool IsEnd { get; private set; }
    public bool IsWin { get; private set; }

    private Actor mPlayer;
    private ED_Void ED_OnEnd;

    public RoundScore(Actor player, ED_Void onEnd)
    {
        mPlayer = player;
        ED_OnEnd = onEnd;
        GameArchives.s_deathActorList.Clear();
        GameArchives.s_deathActorScoreList.Clear();
        GameArchives.s_deathActorKillList.Clear();
        GameArchives.mLis_RankDatas.Clear();
    }

    public void Join(Actor actor)
    {
        Lis_Actors.Add(actor);
        Dic_Score[actor._uid] = 0;
        Dic_Kill[actor._uid] = 0;
    }

    /// <summary>
    /// Bomm.OnBombHitForPlayer: the bomb's owner scores HitScore. A player's hit on an AI is told
    /// again with false when its "+2" reaches the camera; that is not another hit.
    /// </summary>
    public void OnBombHit(bool isHit, int uid)
    {
        if (isHit && !IsEnd && Dic_Score.ContainsKey(uid))
        {
            Dic_Score[uid] += GameSetting.Instance.HitScore;
        }
    }

    /// <summary>
    /// Actor.ED_OnDeath. The knock-out goes to the actor who last hit this one (Actor.ActivatePlayer,
    /// kept until a second after it stood up again).
    /// </summary>
    public void OnDeath(Actor actor)
    {
        if (IsEnd || Lis_Dead.Contains(actor) || !Lis_Actors.Contains(actor))
        {
            return;
        }
        Lis_Dead.Add(actor);
        Actor killer = actor.ActivatePlayer;
        // A knocked-out killer is destroyed (RoundMode.OnDeath) and keeps its knock-out.
        if ((object)killer != null && killer != actor && Dic_Kill.ContainsKey(killer._uid))
        {
            Dic_Kill[killer._uid]++;
            Dic_Score[killer._uid] += GameSetting.Instance.KillScore;
        }
        GameArchives.s_deathActorList.Add(actor._name);
        GameArchives.s_deathActorScoreList.Add(Dic_Score[actor._uid]);
        GameArchives.s_deathActorKillList.Add(Dic_Kill[actor._uid]);

        List<Actor> alive = Lis_Actors.FindAll(a => !Lis_Dead.Contains(a));
        if (actor == mPlayer || alive.Count <= 1)
        {
            IsEnd = true;
            if (alive.Count == 1)
            {
                Dic_Score[alive[0]._uid] += GameSetting.Instance.WinScore;
            }
            IsWin = alive.Count == 1 && alive[0] == mPlayer;
            // Those left by score, then the dead, the last to fall first.
            alive.Sort((a, b) => Dic_Score[b._uid] - Dic_Score[a._uid]);
            for (int i = Lis_Dead.Count - 1; i >= 0; i--)
            {
                alive.Add(Lis_Dead[i]);
            }
            foreach (Actor a in alive)
            {
                GameArchives.mLis_RankDatas.Add(new WinPanel.RankData { Name = a._name, MaxScore = Dic_Score[a._uid].ToString(), KillNum = Dic_Kill[a._uid] });
            }
            ED_OnEnd?.Invoke();
        }
    }

    /// <summary>
    /// The player's experience is its score; a won round's time may be the new fastest.
    /// </summary>
    public void Grant(float seconds)
    {
        GameArchives.AddExp(Dic_Score[mPlayer._uid]);
        if (IsWin && seconds > 0f)
        {
            GameArchives.SetPlayerGameNewTime(TimeSpan.FromSeconds(seconds));
        }
    }
}
