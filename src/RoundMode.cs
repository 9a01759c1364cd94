using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// A round: the map of MapTemplate, the player and the AI opponents, the countdown, the joystick,
/// bombs kept up to MaxBombIndex, and the end with its results (RoundScore). A profile that has not
/// played yet gets the guided round: one opponent that does not act and three bombs at set places.
/// </summary>
public class RoundMode : SceneModeProxy<GameScene>
{
    //引导关已玩过
    public const string GuideKey = "GA-GuidedRoundPlayed";

    public bool IsGuidance { get; private set; }
    public bool IsStart { get; private set; }
    public MapTemplate sMap { get; private set; }
    public RoundScore sScore { get; private set; }
    public List<Bomm> Lis_Bombs = new List<Bomm>();

    private GameObject mMap, mStage;
    private HandlePanel mHandlePanel;
    private TimeDownPanel mTimeDownPanel;
    private float mBombTime, mStartTime;
    private Vector3[] mGuidePos;
    private float[] mGuideWait;
    private float mCamHeight, mCamMaxHeight, mCamDistance, mCamMinDistance, mCamAngle;
    private Vector3 mCamOffset;

    public override void OnModeEnter(MT.LiteFSMState fsm)
    {
        base.OnModeEnter(fsm);
        GameSetting setting = GameSetting.Instance;
        IsGuidance = PlayerPrefs.GetInt(GuideKey, 0) == 0;
        IsStart = false;
        mBombTime = 0f;
        sMap = PickMap();
        GameArchives.t_play_map_name = sMap.key;
        GameArchives.s_currentLevelCollectCoin = 0;
        // The home stage would catch whoever leaves the arena.
        mStage = GameObject.Find("Stage");
        if (mStage) mStage.SetActive(false);
        mMap = Instantiate(Resources.Load<GameObject>(sMap.Building));
        SampleSound2D.PlayBackground(sMap.BGMKey);

        PlayerActor player = Main.sPlayerActor;
        sScore = new RoundScore(player, EndRound);
        ResetPlayer(player);
        int count = IsGuidance ? 1 : (sMap.AICount > 0 ? sMap.AICount : setting.AICount);
        Place(player, IsGuidance ? new Vector3(0, 0, -1) : Circle(0, count + 1));
        Vector3 grade = Grade();
        for (int uid = 1; uid <= count; uid++)
        {
            AIActor ai = Singleton<ActorManager>.Instance.CreateAIActor(uid, IsGuidance).GetComponent<AIActor>();
            // Read in the AI's Start (next frame): a guided opponent never starts its loop.
            ai._isGuidance = IsGuidance;
            ai.PlayerUid = player._uid;
            ai.GradeDifficulty = grade;
            if (IsGuidance) ai.SendMessage("UpdateGuideHp");
            Place(ai, IsGuidance ? new Vector3(0, 0, 5) : Circle(uid, count + 1));
        }
        foreach (Actor actor in sScore.Lis_Actors) actor.CreateHUDPanel();

        CameraMove cam = Camera.main.GetComponent<CameraMove>();
        mCamHeight = cam.Height;
        mCamMaxHeight = cam.MaxHeight;
        mCamDistance = cam.Distance;
        mCamMinDistance = cam.MinDistance;
        mCamOffset = cam.TargetOffset;
        mCamAngle = cam.Angle;
        // Behind the player along -z, looking along +z (the stick's screen directions).
        cam.Height = cam.MaxHeight = sMap.CamareHeigth;
        cam.Distance = cam.MinDistance = -sMap.CamareOffectZ;
        cam.TargetOffset = new Vector3(sMap.CamareOffectX * setting.CamareOffect, 0, 0);
        cam.Angle = 90;
        cam.Target = player.gameObject;
        cam.Reach();

        mGuidePos = new[] { setting.OneBombPos, setting.TwoBombPos, setting.ThreeBombPos };
        mGuideWait = IsGuidance ? new[] { 0.01f, 0.01f, 0.01f } : new float[3];

        GameObject canvas = GameObject.Find("Canvas");
        mHandlePanel = PanelManager.Create<HandlePanel>("UI/Prefabs/HandlePanel", canvas, panel =>
        {
            panel.sPlayerActor = player;
            panel.OnMoveAngle = player.HandleMoveAngle;
            panel.OnMoveEnd = player.HandleMoveEnd;
        });
        mTimeDownPanel = PanelManager.Create<TimeDownPanel>("UI/Prefabs/TimeDownPanel", canvas, panel =>
        {
            panel._isGuidance = IsGuidance;
            panel.ED_OnTimeDownEnd = OnTimeDownEnd;
        });
    }

    //倒计时结束, AI 的循环在它们 Start 后 3 秒开始, 与倒计时同步
    private void OnTimeDownEnd()
    {
        IsStart = true;
        mStartTime = Time.time;
        Main.sPlayerActor._isStartGame = true;
    }

    public override void OnModeUpdate(MT.LiteFSMState fsm)
    {
        base.OnModeUpdate(fsm);
        if (sScore.IsEnd) return;
        if (IsGuidance)
        {
            // Each guided bomb comes back at its place 2 s after it blew.
            for (int i = 0; i < mGuideWait.Length; i++)
            {
                if (mGuideWait[i] > 0 && (mGuideWait[i] -= Time.deltaTime) <= 0) SpawnBomb("Bomb_0", i);
            }
            return;
        }
        mBombTime -= Time.deltaTime;
        if (mBombTime <= 0f)
        {
            mBombTime = 0.5f;
            if (Lis_Bombs.FindAll(b => b && b.gameObject.activeSelf && b._bommState != BommStateType.None).Count < GameSetting.Instance.MaxBombIndex)
            {
                SpawnBomb("Bomb_" + PickBombType(Random.Range(0, 100)), -1);
            }
        }
    }

    /// <summary>
    /// The kind by the settings' cumulative chances: below RedBombProb plain, then red, landmine,
    /// frozen (Bomb_0..Bomb_3).
    /// </summary>
    public static int PickBombType(int roll)
    {
        GameSetting s = GameSetting.Instance;
        return (int)(roll < s.RedBombProb ? BommType.Normal : roll < s.LandmineBombProb ? BommType.Red : roll < s.FrozenBombProb ? BommType.Landmine : BommType.Frozen);
    }

    //slot: 引导炸弹位置, -1 随机
    public Bomm SpawnBomb(string path, int slot)
    {
        Bomm bomb = Singleton<PoolManager>.Instance.CreatePool(path, PoolType.Bomm).GetComponent<Bomm>();
        bomb._isGuidance = slot >= 0;
        bomb.ED_OnBombExplode = null;
        if (slot >= 0)
        {
            bomb.BirthPos = mGuidePos[slot];
            bomb.ED_OnBombExplode = () => mGuideWait[slot] = 2f;
        }
        bomb.OnBombHitForPlayer = sScore.OnBombHit;
        bomb.TransState(BommStateType.Birth);
        if (!Lis_Bombs.Contains(bomb)) Lis_Bombs.Add(bomb);
        return bomb;
    }

    /// <summary>
    /// Guided: the first map. Test: GameSetting.TestMapName. Else one at random among the first
    /// RandomMapCount unlocked maps.
    /// </summary>
    private MapTemplate PickMap()
    {
        GameSetting s = GameSetting.Instance;
        if (s.IsTestMap) return MapTemplate.Tem(s.TestMapName);
        List<MapTemplate> maps = MapTemplate.Lis().FindAll(m => GameArchives.IsUnclockObj(m.key));
        if (maps.Count == 0) maps = MapTemplate.Lis();
        if (IsGuidance) return maps[0];
        return maps[Random.Range(0, Mathf.Min(maps.Count, Mathf.Max(s.RandomMapCount, 1)))];
    }

    /// <summary>
    /// 1 low, 2 medium, 3 high: BeginDifficulty at the first levels' ExpTemplate.Difficulty (1),
    /// one grade up for each step of it.
    /// </summary>
    public static Vector3 Grade()
    {
        GameSetting s = GameSetting.Instance;
        int d = Mathf.Clamp(s.BeginDifficulty + GameArchives.GetExpTemp().Difficulty - 1, 1, 3);
        return d == 1 ? s.GradeDifficulty_low : d == 2 ? s.GradeDifficulty_medium : s.GradeDifficulty_high;
    }

    //圆上的出生点, 玩家在镜头前
    private static Vector3 Circle(int index, int count)
    {
        float a = (index * 360f / count - 90f) * Mathf.Deg2Rad;
        return new Vector3(Mathf.Cos(a), 0, Mathf.Sin(a)) * 4f;
    }

    //放置角色, 面向中心
    private void Place(Actor actor, Vector3 pos)
    {
        actor.transform.position = pos;
        actor.PlayerAnger = Quaternion.Euler(0, UGUITools.GetAngleMax(pos + Vector3.right, pos, Vector3.zero), 0);
        actor.transform.rotation = actor.PlayerAnger;
        actor.ED_OnDeath = OnDeath;
        sScore.Join(actor);
    }

    //淘汰: 计分, 出局的 AI 离开 ActorManager, 不再被选为目标
    private void OnDeath(Actor actor)
    {
        sScore.OnDeath(actor);
        if (actor != Main.sPlayerActor) Singleton<ActorManager>.Instance.RemoveActor(actor._uid);
    }

    //玩家跨局保留: 回到可操作的初始状态
    private void ResetPlayer(PlayerActor player)
    {
        player.gameObject.SetActive(true);
        if (player.isPickUp) player.BombBomm();
        player._isGameEnd = false;
        player._isStartGame = false;
        player.TransState(ActorStateType.Idle);
        player.StopMove();
        player.Hp = 0;
        player.ActivatePlayer = null;
        player.ED_OnDeath = null;
    }

    //结束: 停下所有人, 1.5 秒后显示结果
    private void EndRound()
    {
        if (mHandlePanel) mHandlePanel.DirectDestroy();
        foreach (Actor actor in sScore.Lis_Actors)
        {
            if (!actor) continue;
            actor.TransState(ActorStateType.Idle);
            actor._isGameEnd = true;
            actor.HideHUD();
        }
        Main.sPlayerActor._isStartGame = false;
        sScore.Grant(IsStart ? Time.time - mStartTime : 0f);
        if (IsGuidance)
        {
            PlayerPrefs.SetInt(GuideKey, 1);
            PlayerPrefs.Save();
        }
        Invoke("ShowResults", 1.5f);
    }

    private void ShowResults()
    {
        GameObject canvas = GameObject.Find("Canvas");
        PanelManager.Create<WinPanel>("UI/Prefabs/WinPanel", canvas, panel =>
        {
            panel.IsWin = sScore.IsWin;
            panel.ED_OnClickClose = () => Main.ChangeMode((int)GameScene.ModeType.Home);
        });
        // Flies to the results' balance (the newest GoldPanel) and credits the coins once.
        if (GameArchives.s_currentLevelCollectCoin > 0)
        {
            PanelManager.Create<GemFlyPanel>("UI/Prefabs/GemFlyPanel", canvas, panel => panel.GoldCount = GameArchives.s_currentLevelCollectCoin);
        }
    }

    //清场: AI、炸弹、金币、HUD、地图, 镜头和舞台复原
    public override void OnModeExit(MT.LiteFSMState fsm)
    {
        base.OnModeExit(fsm);
        CancelInvoke("ShowResults");
        if (mHandlePanel) mHandlePanel.DirectDestroy();
        if (mTimeDownPanel) mTimeDownPanel.DirectDestroy();
        PlayerActor player = Main.sPlayerActor;
        ResetPlayer(player);
        // Hidden at once: until destroyed at the frame's end they would still push the player.
        foreach (Actor actor in sScore.Lis_Actors)
        {
            if (actor == player || !actor) continue;
            actor.gameObject.SetActive(false);
            Singleton<ActorManager>.Instance.RemoveActor(actor._uid);
        }
        foreach (HUDPanel hud in GameObject.Find("Canvas").GetComponentsInChildren<HUDPanel>(true)) hud.DirectDestroy();
        // Live bombs keep their activation; new ones are made next round.
        foreach (Bomm bomb in Lis_Bombs)
        {
            if (bomb) Drop(bomb.gameObject);
        }
        Lis_Bombs.Clear();
        foreach (PopupGold gold in FindObjectsOfType<PopupGold>())
        {
            DOTween.Kill(gold.gameObject);
            Drop(gold.gameObject);
        }
        PopupGold.Lis_PopupGold.Clear();
        Destroy(mMap);
        if (mStage) mStage.SetActive(true);
        CameraMove cam = Camera.main.GetComponent<CameraMove>();
        cam.Height = mCamHeight;
        cam.MaxHeight = mCamMaxHeight;
        cam.Distance = mCamDistance;
        cam.MinDistance = mCamMinDistance;
        cam.TargetOffset = mCamOffset;
        cam.Angle = mCamAngle;
    }

    private static void Drop(GameObject go)
    {
        go.SetActive(false);
        Destroy(go);
    }
}
