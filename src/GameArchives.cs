/*
 * Keeps the player's saved state as static members backed by PlayerPrefs. That state covers name,
 * experience and level, gold, tips, selected model, colour and effect, unlock flags, best time,
 * lottery counters and reward-video cooldowns. Init runs once, on first access to Inst or when
 * called directly: Login grants first-run defaults and counts daily logins, then InitInfo loads
 * saved values. After Game Center authentication, the leaderboard score is merged into local
 * experience and the higher value is kept. AddExp persists experience, reports it and applies
 * level-up gifts. The lottery and cooldown methods are instance members, so they are reached
 * through Inst; AddNumberAni animates a counting Text with DOTween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class GameArchives
{
    /// <summary>
    /// 是否改过名 防止覆盖GameCenter rank数据
    /// </summary>
    public static bool IsChangeName = false;

    /// <summary>
    /// 是否已经登入GameCenter
    /// </summary>
    public static bool IsLogingGameCenter = false;

    /// <summary>
    /// Callback that receives the authentication result. On success it copies the local user's name
    /// and id and builds the leaderboard; ScoresLoaded continues once the scores arrive
    /// asynchronously. The name is taken only when the player has not renamed. That assignment goes
    /// through the PlayerName setter, so it is saved, and it sets IsChangeName if a different
    /// non-empty name was already stored.
    /// </summary>
    public static void GameCenterLoadScores(bool success)
    {
        IsLogingGameCenter = success;
        if (success)
        {
            GameCenterName = Social.localUser.userName;
            GameCenterID = Social.localUser.id;

            if (!IsChangeName)
            {
                PlayerName = GameCenterName;
            }

            gc_highscores = Social.CreateLeaderboard();
            gc_highscores.id = "grp.BombPartyScore";

            gc_highscores.LoadScores(ScoresLoaded);
        }
        else
        {
            Debug.Log("Failed to authenticate");
        }
    }

    /// <summary>
    /// Shared between GameCenterLoadScores, which creates it, and ScoresLoaded, which reads it; it
    /// stays null until an authentication succeeds.
    /// </summary>
    public static ILeaderboard gc_highscores;

    /// <summary>
    /// Reads the local user's rank and formatted score from the loaded leaderboard. It keeps the
    /// higher of remote and local experience, then resolves the user ids of all loaded scores, but
    /// only for logging.
    /// </summary>
    private static void ScoresLoaded(bool success)
    {
        if (success)
        {
            GameCenterRank = gc_highscores.localUserScore.rank;
            GameCenterFormattedValue = gc_highscores.localUserScore.formattedValue;
            Debug.Log("---1----" + GameCenterName + "   "+ GameCenterRank + " " + GameCenterFormattedValue + "\n");

            int oldExp = 0;
            // The formatted value may contain thousands separators, so commas are removed first:
            // "1,250" parses to 1250. If parsing fails, oldExp is 0 and local experience always
            // wins.
            int.TryParse(GameCenterFormattedValue.Replace(",", ""), out oldExp);
            //GameCenter验证的排名与本地排名比较，保留最高的。
            if (PlayerExp < oldExp) {
                // Adopting the remote value also recomputes the level template and reapplies every
                // gift up to that level. This keeps the level and the unlocks consistent with the
                // new experience.
                PlayerExp = oldExp;
                PlayerExpTemp = GetExpTemp();
                PlayerPrefs.SetInt("GA-PlayerExp", PlayerExp);
                UpdateUnclock();
            }

            // The array is sized to the score count and filled by index in the loop, so each slot
            // matches one score.
            string[] userIds = new string[gc_highscores.scores.Length];
            string myScores = "Highscores:\n";
            int i = 0;
            foreach (IScore score in gc_highscores.scores)
            {
                myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n"; ;
                Debug.Log("---2---" + myScores);
                userIds[i] = score.userID;
                i++;
            }

            // The user lookup is asynchronous; the returned names are only written to the log.
            Social.LoadUsers(userIds, (Users) =>
            {
                foreach (var user in Users)
                {
                    Debug.Log("---Name--" + user.userName);
                }
            });
        }
        else
            Debug.Log("-----No scores loaded");
    }

    /// <summary>
    /// 游戏开始时间
    /// </summary>
    public static System.DateTime s_start_game_time = System.DateTime.Now;
    public static System.DateTime s_end_game_time = System.DateTime.Now;
    public static System.DateTime s_last_show_ads_time = System.DateTime.Now;
    public static System.DateTime s_game_time = System.DateTime.Now;
    /// <summary>
    /// 死亡角色集合
    /// </summary>
    public static List<string> s_deathActorList = new List<string>();
    /// <summary>
    /// 死亡角色分数集合
    /// </summary>
    public static List<int> s_deathActorScoreList = new List<int>();
    /// <summary>
    /// 死亡角色击杀次数集合
    /// </summary>
    public static List<int> s_deathActorKillList = new List<int>();
    /// <summary>
    /// play界面 出现次数计数
    /// </summary>
    public static int s_play_timeCount = 0;
    /// <summary>
    /// 关卡记录收集的金币数量
    /// </summary>
    public static int s_currentLevelCollectCoin = 0;
    /// <summary>
    /// 当前已解锁的地图页数
    /// </summary>
    public static int t_page_table_now = 0;
    /// <summary>
    /// 当前进入的地图名称
    /// </summary>
    public static string t_play_map_name = "";

    public static float s_bullet_speed = 10.0f; //子弹速度

    public static float s_vertical_spacing = 1.2f; // 垂直间距

    public static bool IsHaveNewUnlock = false;

    public static List<string> newUnlockItemList = new List<string>();
    public static List<string> newUnlockActorList = new List<string>(); 
    public static List<string> newUnlockEffectList = new List<string>();

    public static Dictionary<string, int> Dic_GroupMaxPassLevel = new Dictionary<string, int>();

    public static Dictionary<int, Dictionary<string, MapDataCollect>> Dic_MapDataCollect = new Dictionary<int, Dictionary<string, MapDataCollect>>();

    public static List<WinPanel.RankData> mLis_RankDatas = new List<WinPanel.RankData>();

    private static GameArchives _gamearchives = null;
    /// <summary>
    /// Lazy singleton; creating the first instance triggers Init. Instance methods such as
    /// GetLottertyResult and the reward-video cooldown methods need this instance.
    /// </summary>
    public static GameArchives Inst
    {
        get
        {
            if (_gamearchives == null)
            {
                _gamearchives = new GameArchives();
                Init(); //初始化操作
            }

            return _gamearchives;
        }
    }
    public static SpriteRenderer sSpriteRenderer { get; set; } //精英标识渲染
    /// <summary>
    /// Starts empty so the first assignment, during InitInfo, is not counted as a rename by the
    /// PlayerName setter.
    /// </summary>
    private static string sPlayerName = "";
    /// <summary>
    /// 开始跳转签到
    /// </summary>
    public static bool isOpen_Signin = true;

    /// <summary>
    /// 玩家体验可用模型
    /// </summary>
    public static bool IsProbationPlayer = false;
    /// <summary>
    /// 玩家体验爆炸特效
    /// </summary>
    public static bool IsProbationBomb = false;


    /// <summary>
    /// 登录次数
    /// </summary>
    public static int LoginTimes { get; private set; }

    /// <summary>
    /// 后台操作的时间记录
    /// </summary>
    public static List<System.DateTime> BackstageOperationTimes { get; set; }

    /// <summary>
    /// 与服务器联网的次数
    /// </summary>
    public static int OnLineGameTimes { get; set; }

    /// <summary>
    /// 已解锁关卡数量
    /// </summary>
    public static int UnLockBossCount { get; set; }

    /// <summary>
    /// 玩家国籍
    /// </summary>
    public static string PlayerNationality { get; set; }

    /// <summary>
    /// 玩家重力
    /// </summary>
    public static float PlayerMass
    {
        get
        {
            // Read from PlayerPrefs on every access. The default of 1 only applies before
            // InitInfo, which stores 0.4 on a first run. The setter does not call Save.
            return PlayerPrefs.GetFloat("GA-PlayerMass", 1f);
        }
        set
        {
            PlayerPrefs.SetFloat("GA-PlayerMass", value);
        }
    }

    /// <summary>
    /// 玩家名称
    /// </summary>
    public static string PlayerName
    {
        get
        {
            return sPlayerName;
        }
        set
        {
            // A rename is recorded only when a different name replaces a non-empty one. Example:
            // "" to "Alice" is not a rename, but "Alice" to "Bob" sets the flag and persists it.
            if (sPlayerName != value && sPlayerName != "")
            {
                IsChangeName = true;
                PlayerPrefs.SetInt("GA-IsChangeName", IsChangeName ? 1 : 0);
            }
            sPlayerName = value;
            PlayerPrefs.SetString("GA-PlayerName", sPlayerName);
            PlayerPrefs.Save();

        }
    }

    /// <summary>
    /// 玩家颜色材质
    /// </summary>
    public static Material PlayerMaterial { set; get; }

    /// <summary>
    /// 玩家模型KEY
    /// </summary>
    public static string PlayerModelKey { get; set; }

    /// <summary>
    /// 玩家爆炸特效KEY
    /// </summary>
    public static string BombEffectKey { get; set; }

    /// <summary>
    /// 玩家模型序列
    /// </summary>
    public static int PlayerModel { get; set; }

    /// <summary>
    /// 玩家颜色序列
    /// </summary>
    public static int PlayerColor { get; set; }

    /// <summary>
    /// 玩家体验的模型KEY
    /// </summary>
    public static string PlayerProbationModelKey { get; set; }

    /// <summary>
    /// 玩家体验的爆炸特效KEY
    /// </summary>
    public static string BombProbationEffectKey { get; set; }

    /// <summary>
    /// 提示连续失败次数
    /// </summary>
    public static int TipsContinuousFailureCount { get; set; }
    /// <summary>
    /// 使用了提示的次数
    /// </summary>
    public static int TipsUseTimes {
        get { return sTipsUseTimes; }
        // Write-through setter: every assignment stores the value and saves PlayerPrefs at once.
        // RestartUseTimes, GoldCount and TipsCount follow the same pattern.
        set
        {
            sTipsUseTimes = value;
            PlayerPrefs.SetInt("GA-TipsUseTimes", sTipsUseTimes);
            PlayerPrefs.Save();
        }
    }

    private static int sTipsUseTimes;

    /// <summary>
    /// 使用了重置地图的次数
    /// </summary>
    public static int RestartUseTimes
    {
        get { return sRestartUseTimes; }
        set
        {
            sRestartUseTimes = value;
            PlayerPrefs.SetInt("GA-RestartUseTimes", sRestartUseTimes);
            PlayerPrefs.Save();
        }
    }

    private static int sRestartUseTimes;

    /// <summary>
    /// AddGold and UseGold change the balance only through this setter, so every change is saved at
    /// once.
    /// </summary>
    public static int GoldCount
    {
        get { return sGoldCount; }
        set
        {
            sGoldCount = value;
            PlayerPrefs.SetInt("GA-GoldCount", sGoldCount);
            PlayerPrefs.Save();
        }
    }

    private static int sGoldCount;

    public static int TipsCount
    {
        get { return sTipsCount; }
        set
        {
            sTipsCount = value;
            PlayerPrefs.SetInt("GA-TipsCount", sTipsCount);
            PlayerPrefs.Save();
        }
    }

    private static int sTipsCount;

    /// <summary>
    /// Fallback identity before Game Center logs in: "Player" plus an integer from 500 to 9998,
    /// since the integer Random.Range excludes its upper bound. InitInfo uses it as the default
    /// PlayerName.
    /// </summary>
    public static string GameCenterName { get; set; } = "Player" + UnityEngine.Random.Range(500, 9999);
    public static string GameCenterID { get; set; } = "";
    /// <summary>
    /// Stays -1 until ScoresLoaded succeeds.
    /// </summary>
    public static int GameCenterRank { get; set; } = -1;
    public static string GameCenterFormattedValue { get; set; } = "0";

    /// <summary>
    /// Package and channel queries return fixed constants.
    /// </summary>
    public static bool IsAndroidPackage()
    {
        return true;
    }
    public static bool IsDomesticAdChannel()
    {
        return false;
    }
    public static bool IsTestFlightPackage()
    {
        return false;
    }

    private static bool isInit = false;
    /// <summary>
    /// The isInit guard makes repeated calls do nothing. Login must run before InitInfo because the
    /// first-run defaults are written before the saved values are read back.
    /// </summary>
    public static void Init()
    {
        if (!isInit)
        {
            isInit = true;
            Login();
            InitInfo();
        }
    }

    /// <summary>
    /// On the very first launch it marks every default map, actor and colour as unlocked and
    /// unlocks effect "0", which is InitInfo's default BombEffectKey. After that it counts logins,
    /// at most once per calendar day.
    /// </summary>
    private static void Login()
    {
        string logindatekey = "GA-LastLoginDate";
        string firstlogin = "GA-IsFirstLoginTimes";
        //首次登入获取默认解锁物
        if (PlayerPrefs.GetInt(firstlogin, 0) == 0)
        {
            PlayerPrefs.SetInt(firstlogin, 1);
            List<MapTemplate> Lis_MapTemplate = MapTemplate.Lis();
            for (int i = 0; i < Lis_MapTemplate.Count; i++)
            {
                if (Lis_MapTemplate[i].Default)
                {
                    Debug.LogError(" 解锁1 = " + Lis_MapTemplate[i].key);
                    PlayerPrefs.SetInt("UnClock-" + Lis_MapTemplate[i].key, 1);
                }
            }
            // Data "0" is unlocked without setting IsHaveNewUnlock, so the default effect is not
            // announced as new.
            ShopUnclock("4", "0");
            List<ActorTemplate> Lis_ActorTemplate = ActorTemplate.Lis();
            for (int i = 0; i < Lis_ActorTemplate.Count; i++)
            {
                if (Lis_ActorTemplate[i].Default)
                {
                    Debug.LogError(" 解锁2 = " + Lis_ActorTemplate[i].ModelName);
                    PlayerPrefs.SetInt("UnClock-" + Lis_ActorTemplate[i].ModelName, 1);
                }
            }
            List<ColorTemplate> Lis_ColorTemplate = ColorTemplate.Lis();
            for (int i = 0; i < Lis_ColorTemplate.Count; i++)
            {
                if (Lis_ColorTemplate[i].Default)
                {
                    Debug.LogError(" 解锁3 = " + Lis_ColorTemplate[i].key);
                    PlayerPrefs.SetInt("UnClock-" + Lis_ColorTemplate[i].key, 1);
                }
            }
            PlayerPrefs.Save();
        }

        // Recreated empty on each launch; nothing here persists it.
        BackstageOperationTimes = new List<System.DateTime>();

        LoginTimes = PlayerPrefs.GetInt("GA-LoginTimes", 0);
        // The date is formatted year-month-day without zero padding. Any difference from the
        // stored string counts as a new day, so LoginTimes rises once per day however often the
        // game starts.
        string nowData = System.String.Format("{0}-{1}-{2}", System.DateTime.Now.Year, System.DateTime.Now.Month, System.DateTime.Now.Day);
        string lastData = PlayerPrefs.GetString(logindatekey, "");
        if (nowData != lastData)
        {
            LoginTimes = LoginTimes + 1;
            PlayerPrefs.SetInt("GA-LoginTimes", LoginTimes);
            PlayerPrefs.SetString(logindatekey, nowData);
            PlayerPrefs.Save();
        }
    }

    /// <summary>
    /// Order matters: PlayerExp must be loaded before GetExpTemp and UpdateUnclock, which both read
    /// it. IsChangeName must be loaded before PlayerName is assigned.
    /// </summary>
    private static void InitInfo()
    {
        PlayerNationality = PlayerPrefs.GetString("GA-Nationality", MTUtils.GetLanguage());
        PlayerExp = PlayerPrefs.GetInt("GA-PlayerExp", 0);
        PlayerMass = PlayerPrefs.GetFloat("GA-PlayerMass", 0.4f);
        IsChangeName = PlayerPrefs.GetInt("GA-IsChangeName", 0) == 0 ? false : true;
        // sPlayerName is still empty here, so this assignment never marks a rename; when nothing
        // is saved, the random GameCenterName is used.
        PlayerName = PlayerPrefs.GetString("GA-PlayerName", GameCenterName);
        PlayerExpTemp = GetExpTemp();
        UpdateUnclock();
        PlayerModel = PlayerPrefs.GetInt("GA-PlayerModel", 0);
        PlayerColor = PlayerPrefs.GetInt("GA-PlayerColor", 0);
        BombEffectKey = PlayerPrefs.GetString("GA-BombEffectKey", "0");
        // The best time is stored as a tick count string; the default "0" gives a zero TimeSpan,
        // which means no record yet.
        PlayerFastestTime = System.TimeSpan.FromTicks(long.Parse(PlayerPrefs.GetString("GA-PlayerFastestTime", "0")));
        // Assigning through the setters writes the loaded values back and saves them.
        GoldCount = PlayerPrefs.GetInt("GA-GoldCount", 0);
        TipsCount = PlayerPrefs.GetInt("GA-TipsCount", 0);
    }

    /// <summary>
    /// 玩家记录时间
    /// </summary>
    public static System.TimeSpan PlayerFastestTime { get; set; }

    /// <summary>
    /// 玩家最新记录
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static bool SetPlayerGameNewTime(System.TimeSpan time)
    {
        // A zero record always accepts the new time; otherwise only a strictly faster time
        // replaces it. Example: best 90s, new 85s returns true; a new 90s returns false.
        if (PlayerFastestTime.Ticks > time.Ticks || PlayerFastestTime.Ticks == 0)
        {
            PlayerFastestTime = time;
            PlayerPrefs.SetString("GA-PlayerFastestTime", PlayerFastestTime.Ticks.ToString());
            return true;
        }
        return false;
    }

    private void OnClickNoAds()
    {
    }

    /// <summary>
    /// 玩家EXP
    /// </summary>
    public static int PlayerExp { get; set; }

    public static ExpTemplate PlayerExpTemp { get; set; }

    /// <summary>
    /// 增加经验值
    /// </summary>
    /// <param name="exp"></param>
    public static int AddExp(int exp)
    {
        PlayerExp += exp;
        PlayerPrefs.SetInt("GA-PlayerExp", PlayerExp);
        PlayerPrefs.Save();

        GameApplication.Instance.ReportScoreToLeaderboard(PlayerExp, "grp.BombPartyScore");

        int resultCount = 0;
        ExpTemplate ep = GetExpTemp();
        if (PlayerExpTemp != null && ep.key != PlayerExpTemp.key)
        {
            List<ExpTemplate> Lis_ep = ExpTemplate.Lis();
            for (int i = 0; i < Lis_ep.Count; i++)
            {
                if (Lis_ep[i].Level > PlayerExpTemp.Level && Lis_ep[i].Level <= ep.Level)
                {
                    GameApplication.Instance.UnityAnalyticsCustom("levelup", new Dictionary<string, object>() { { "level", Lis_ep[i].Level } });
                    resultCount++;
                    //解锁对象
                    if (Lis_ep[i].GiftIcon != "")
                    {
                        UnclockObjectives(Lis_ep[i].GiftIcon, Lis_ep[i].UnclockGift);
                    }
                }
            }
            PlayerExpTemp = ep;
        }
        return resultCount;
    }

    /// <summary>
    /// UI中用到
    /// </summary>
    public static List<UnclockData> Lis_UnclockData = new List<UnclockData>();

    /// <summary>
    /// 地图数据统计
    /// </summary>
    public class MapDataCollect
    {
        public int Garde;
        public float DrawLength;
        public int PlayCount;
        public int Pass;
        public int ThreeStarPass;

        public MapDataCollect(int garde, float drawlength, int playcount, int pass, int three)
        {
            Garde = garde;
            DrawLength = drawlength;
            PlayCount = playcount;
            Pass = pass;
            ThreeStarPass = three;
        }

        /// <summary>
        /// Formats "Pass;ThreeStarPass" with negative counts shown as 0: Pass -1 and ThreeStarPass
        /// 2 give "0;2".
        /// </summary>
        public string GetV6()
        {
            return (Pass <= 0 ? 0 : Pass) + ";" + (ThreeStarPass <= 0 ? 0 : ThreeStarPass);
        }
    }

    /// <summary>
    /// 解锁数据物
    /// </summary>
    public class UnclockData
    {
        public int UnclockType = -1;
        public string UnclockKey = "";
        public string UnclockIcon = "";

        public UnclockData(int type, string icon, string key)
        {
            UnclockType = type;
            UnclockIcon = icon;
            UnclockKey = key;
        }
    }

    /// <summary>
    /// 获取阶段范围
    /// </summary>
    /// <returns></returns>
    public static ExpTemplate GetExpTemp()
    {
        List<ExpTemplate> Lis_ExpTemplate = ExpTemplate.Lis();
        ExpTemplate ep = Lis_ExpTemplate[0];
        for (int i = 0; i < Lis_ExpTemplate.Count; i++)
        {
            if (PlayerExp >= Lis_ExpTemplate[i].MaxExp && i != Lis_ExpTemplate.Count - 1)
            {
                ep = Lis_ExpTemplate[i];
            }
            else
            {
                ep = Lis_ExpTemplate[i];
                break;
            }
        }
        return ep;
    }

    /// <summary>
    /// Loaded once when the class initialises; GetExpTemp, in contrast, fetches the list on every
    /// call.
    /// </summary>
    private static List<ExpTemplate> lis_ExpTemplate = ExpTemplate.Lis();


    /// <summary>
    /// 获取经验进度，已最大经验体为基准
    /// </summary>
    /// <returns></returns>
    public static float GetExpProgress()
    {
        int minExp = 0;
        float progress = 0;
        for (int i = 0; i < lis_ExpTemplate.Count; i++)
        {
            if (PlayerExp >= lis_ExpTemplate[i].MaxExp)
            {
                minExp = lis_ExpTemplate[i].MaxExp;
                if (i == lis_ExpTemplate.Count - 2)
                {
                    progress = 1;
                    return 1;
                }
            }
            else
            {
                progress = (PlayerExp * 1.0f - minExp * 1.0f) / (lis_ExpTemplate[i].MaxExp * 1.0f - minExp * 1.0f);
                break;
            }
        }
        return progress;
    }

    /// <summary>
    /// 解锁物
    /// </summary>
    /// <param name="str_data"></param>
    public static void UnclockObjectives(string icon, string str_data)
    {
        Debug.LogError(" 解锁u = " + str_data);
        string[] s_str_date = str_data.Split(',');
        if (s_str_date.Length >= 2)
        {
            for (int i = 0; i < s_str_date.Length; i += 2)
            {
                string type = s_str_date[i];
                switch (type)
                {
                    case "1":
                        {
                            // Type 1's value is an UnclockID; every matching colour is unlocked,
                            // but only the first match is recorded, so at least one colour must
                            // match.
                            List<ColorTemplate> ct = ColorTemplate.Lis().FindAll(item => { return item.UnclockID == s_str_date[i + 1]; });
                            for (int j = 0; j < ct.Count; j++)
                            {
                                PlayerPrefs.SetInt("UnClock-" + ct[j].key, 1);
                            }
                            PlayerPrefs.Save();
                            Lis_UnclockData.Add(new UnclockData(1, icon, ct[0].key));
                            break;
                        }
                    case "2":
                        {
                            PlayerPrefs.SetInt("UnClock-" + s_str_date[i + 1], 1);
                            PlayerPrefs.Save();
                            Lis_UnclockData.Add(new UnclockData(2, icon, s_str_date[i + 1]));
                            break;
                        }
                    case "3":
                        {
                            PlayerPrefs.SetInt("UnClock-" + s_str_date[i + 1], 1);
                            PlayerPrefs.Save();
                            Lis_UnclockData.Add(new UnclockData(3, icon, s_str_date[i + 1]));
                            break;
                        }
                    case "4":
                        {
                            PlayerPrefs.SetInt("UnClockEffect-" + s_str_date[i + 1], 1);
                            PlayerPrefs.Save();
                            Lis_UnclockData.Add(new UnclockData(4, icon, s_str_date[i + 1]));
                            break;
                        }
                    // Type 5 writes no PlayerPrefs flag; it is only recorded for display.
                    case "5":
                        {
                            Lis_UnclockData.Add(new UnclockData(5, icon, s_str_date[i + 1]));
                            break;
                        }
                }
            }
        }
    }
    /// <summary>
    /// 解锁shop(type,data)
    /// </summary>
    /// <param name="type"></param>
    /// <param name="data"></param>
    public static void ShopUnclock(string type, string data)
    {
        switch (type)
        {
            case "3":
                {
                    GameApplication.Instance.UnityAnalyticsCustom("unclockActor", new Dictionary<string, object>() { { "modelname", data } });
                    PlayerPrefs.SetInt("UnClock-" + data, 1);
                    PlayerPrefs.Save();
                    IsHaveNewUnlock = true;
                    newUnlockItemList.Add(data);
					newUnlockActorList.Add(data);
                }
                break;
            case "4":
                {
                    GameApplication.Instance.UnityAnalyticsCustom("unclockEffect", new Dictionary<string, object>() { { "effect", data } });
                    PlayerPrefs.SetInt("UnClockEffect-" + data, 1);
                    PlayerPrefs.Save();
                    if (data != "0")
                    {
                        IsHaveNewUnlock = true;
                        newUnlockItemList.Add(data);
						newUnlockEffectList.Add(data);
                    }
                }
                break;
        }
    }

    /// <summary>
    /// 是否解锁对象
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public static bool IsUnclockObj(string key)
    {
        // The UnClock- prefix is shared by maps, actors, colours and gift keys; effects use their
        // own prefix, so query them with IsUnclockEffect.
        return PlayerPrefs.GetInt("UnClock-" + key, 0) == 1;
    }

    public static bool IsUnclockEffect(string key)
    {
        return PlayerPrefs.GetInt("UnClockEffect-" + key, 0) == 1;
    }
    /// <summary>
    /// 更新解锁数据，玩家升级信息
    /// </summary>
    public static void UpdateUnclock()
    {
        List<ExpTemplate> Lis_ep = ExpTemplate.Lis();
        for (int i = 0; i < Lis_ep.Count; i++)
        {
            if (Lis_ep[i].MaxExp <= PlayerExp && Lis_ep[i].GiftIcon != "")
            {
                string[] s_str_date = Lis_ep[i].UnclockGift.Split(',');
                if (s_str_date.Length >= 2)
                {
                    for (int j = 0; j < s_str_date.Length; j += 2)
                    {
                        string type = s_str_date[j];
                        switch (type)
                        {
                            case "1":
                                {
                                    List<ColorTemplate> ct = ColorTemplate.Lis().FindAll(item => { return item.UnclockID == s_str_date[j + 1]; });
                                    for (int t = 0; t < ct.Count; t++)
                                    {
                                        PlayerPrefs.SetInt("UnClock-" + ct[t].key, 1);
                                    }
                                    PlayerPrefs.Save();
                                    break;
                                }
                            case "2":
                                {
                                    PlayerPrefs.SetInt("UnClock-" + s_str_date[j + 1], 1);
                                    PlayerPrefs.Save();
                                    break;
                                }
                            case "3":
                                {
                                    PlayerPrefs.SetInt("UnClock-" + s_str_date[j + 1], 1);
                                    PlayerPrefs.Save();
                                    break;
                                }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 获取当前抽奖次数
    /// </summary>
    /// <returns></returns>
    private int GetLotteryTimes()
    {
        return PlayerPrefs.GetInt(LOTTERTY_TIMES_KEY, 0);
    }

    /// <summary>
    /// 已重置过的次数
    /// </summary>
    /// <returns></returns>
    private int GetLotteryTotalTimes()
    {
        // Counts every draw, because both AddLotteryTimes and ResetLotteryTimes increment it.
        return PlayerPrefs.GetInt(LOTTERTY_TOTAL_TIMES_KEY, 0);
    }

    /// <summary>
    /// 添加抽奖次数
    /// </summary>
    private void AddLotteryTimes()
    {
        // Neither this nor ResetLotteryTimes calls PlayerPrefs.Save.
        int times = GetLotteryTimes();
        times++;
        PlayerPrefs.SetInt(LOTTERTY_TIMES_KEY, times);
        PlayerPrefs.SetInt(LOTTERTY_TOTAL_TIMES_KEY, GetLotteryTotalTimes() + 1);
    }

    /// <summary>
    /// 重置抽奖次数
    /// </summary>
    private void ResetLotteryTimes()
    {
        PlayerPrefs.SetInt(LOTTERTY_TOTAL_TIMES_KEY, GetLotteryTotalTimes() + 1);
        PlayerPrefs.SetInt(LOTTERTY_TIMES_KEY, 0);
    }

    /// <summary>
    /// 奖励类型
    /// </summary>
    /// <returns> 金币4选1：coin_50_1/coin_150_2/coin_300_3/coin_500_4    物品：item_3_2_20/item_4_3_20</returns>
    public string GetLottertyResult()
    {
        float randomTarget = GameSetting.Instance.defaultGiftRatio + GameSetting.Instance.oneTimePlusGiftRatio * GetLotteryTimes();
        float winRoll = UnityEngine.Random.Range(0f, 1f);
        int totalTimes = GetLotteryTotalTimes();

        //第一次赠送复活复制器
        if (totalTimes == 0)
        {
            ResetLotteryTimes();
            return "item_4_1012_" + ShopTemplate.Tem("1012").GiftRatio;
        }
        else if (totalTimes == 2)
        {
            ResetLotteryTimes();
            return "item_3_1002_" + ShopTemplate.Tem("1002").GiftRatio;
        }
        else
        {
            if (winRoll <= randomTarget)
            {
                ResetLotteryTimes();
                List<ShopTemplate> Lis_ShopTemplate = ShopTemplate.Lis();
                float totalRatio = 0f;
                for (int i = 0; i < Lis_ShopTemplate.Count; i++)
                {
                    totalRatio += Lis_ShopTemplate[i].GiftRatio;
                }
                // Weighted pick: the roll is compared with the cumulative ratio over the total.
                // With weights 1 and 3, a roll of 0.2 picks the first (up to 0.25) and 0.6 picks
                // the second. Entries with zero weight are skipped.
                float pickRoll = UnityEngine.Random.Range(0f, 1f);
                float runningRatio = 0;
                for (int i = 0; i < Lis_ShopTemplate.Count; i++)
                {
                    if (Lis_ShopTemplate[i].GiftRatio != 0)
                    {
                        runningRatio += Lis_ShopTemplate[i].GiftRatio;
                        if (pickRoll <= runningRatio / totalRatio)
                        {
                            ActorTemplate actor = ActorTemplate.Tem(Lis_ShopTemplate[i].ModelName);
                            // Items the player already owns become the 150-coin consolation prize.
                            if (Lis_ShopTemplate[i].ItemType == 1 && IsUnclockObj(actor.ModelName))
                            {
                                return "coin_150_2";
                            }
                            else if (Lis_ShopTemplate[i].ItemType == 2 && IsUnclockEffect(Lis_ShopTemplate[i].ModelName))
                            {
                                return "coin_150_2";
                            }
                            else
                            {
                                return "item_" + (Lis_ShopTemplate[i].ItemType == 1 ? "3" : "4") + "_" + Lis_ShopTemplate[i].key + "_" + Lis_ShopTemplate[i].GiftRatio;
                            }
                        }
                    }
                }
                return "coin_150_2";
            }
            else
            {
                // A miss raises the next win chance, then pays coins: about 70% give 50, 25% give
                // 150, 2.5% give 300 and 2.5% give 500.
                AddLotteryTimes();
                float coinRoll = UnityEngine.Random.Range(0f, 1f);
                if (coinRoll <= 0.7f)
                {
                    return "coin_50_1";
                }
                else if (coinRoll <= 0.95f)
                {
                    return "coin_150_2";
                }
                else if (coinRoll <= 0.975f)
                {
                    return "coin_300_3";
                }
                else
                {
                    return "coin_500_4";
                }
            }
        }
    }

    /// <summary>
    /// KEY 保存抽奖次数
    /// </summary>
    private const string LOTTERTY_TIMES_KEY = "LOTTERY_TIME_KEY";
    private const string LOTTERTY_TOTAL_TIMES_KEY = "LOTTERTY_TOTAL_TIMES_KEY";

    /// <summary>
    /// KEY 激励视频冷却时间前缀
    /// </summary>
    private const string REWARD_VIDEO_COOLDOWN_KEY_PREFIX = "RewardVideoCD_";

    /// <summary>
    /// 激励视频冷却秒数
    /// </summary>
    private int rewardVideoCD_Time = 180;

    /// <summary>
    /// 获取激励视频冷却结束时间
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public System.DateTime GetRewardVideoCDEndTime(string key)
    {
        string cdKey = REWARD_VIDEO_COOLDOWN_KEY_PREFIX + key;
        return System.DateTime.Parse(PlayerPrefs.GetString(cdKey, System.DateTime.MinValue.ToString()));
    }

    /// <summary>
    /// 激励视频是否在冷却中
    /// </summary>
    /// <param name="key"></param>
    /// <returns></returns>
    public bool IsRewardVideoCD(string key)
    {
        // In cooldown only while the stored end time is strictly in the future.
        if (GetRewardVideoCDEndTime(key) <= System.DateTime.Now)
        {
            return false;
        }
        return true;
    }

    /// <summary>
    /// 开始激励视频冷却
    /// </summary>
    /// <param name="key"></param>
    public void SetRewardVideoCD(string key)
    {
        // The end time is now plus rewardVideoCD_Time (180 s); PlayerPrefs is not saved here.
        System.DateTime endTime = System.DateTime.Now.AddSeconds(rewardVideoCD_Time);
        PlayerPrefs.SetString(REWARD_VIDEO_COOLDOWN_KEY_PREFIX + key, endTime.ToString());
    }

    /// <summary>
    /// 选择爆炸特效
    /// </summary>
    /// <param name="key"></param>
    public static void SetSelectBombEffect(string key)
    {
        BombEffectKey = key;
        PlayerPrefs.SetString("GA-BombEffectKey", key);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 选择模型
    /// </summary>
    /// <param name="index"></param>
    public static void SetSelectModel(int index, string key)
    {
        // GA-ChangeModel becomes 1 the first time a different model index is chosen and is never
        // reset here. PlayerModelKey is kept only in memory.
        if (PlayerModel != index)
        {
            if (PlayerPrefs.GetInt("GA-ChangeModel", 0) == 0)
            {
                PlayerPrefs.SetInt("GA-ChangeModel", 1);
            }
        }
        PlayerModel = index;
        PlayerModelKey = key;
        PlayerPrefs.SetInt("GA-PlayerModel", index);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 选择颜色
    /// </summary>
    /// <param name="index"></param>
    public static void SetSelectColor(int index)
    {
        PlayerColor = index;
        PlayerPrefs.SetInt("GA-PlayerColor", index);
        PlayerPrefs.Save();
    }

    /// <summary>
    /// 增加金币数量
    /// </summary>
    /// <param name="count"></param>
    public static void AddGold(int count, int from)
    {
        GoldCount += count;
    }
    /// <summary>
    /// 扣除金币数量
    /// </summary>
    /// <param name="count"></param>
    public static void UseGold(int count, int from)
    {
        GoldCount -= count;
    }

    /// <summary>
    /// 物品增量动画
    /// </summary>
    /// <param name="text"></param>
    /// <param name="to"></param>
    public static void AddNumberAni(Text text, int to, float StartDelayTime = 0)
    {
        // The Text must hold an integer. Rewriting it normalises the display, so "007" becomes
        // "7".
        int fromNumber = int.Parse(text.text);
        text.text = fromNumber.ToString();

        const int aniFrameCount = 30;
        int diffNum = to - fromNumber;

        int sign = System.Math.Sign(diffNum);
        // At most 30 steps are used. From 0 to 100: the step is 100/30 = 3 with integer division,
        // and 30 steps reach 90. From 0 to 5: the step is 1 and there are 5 steps. Each step lasts
        // 1/frame seconds, so the count takes about one second after the delay.
        int oneWorth = System.Math.Abs(diffNum) < aniFrameCount ? sign : diffNum / aniFrameCount;
        int frame = System.Math.Abs(diffNum) < aniFrameCount ? System.Math.Abs(diffNum) : aniFrameCount;

        int currentNum = fromNumber;
        float aniTime = 1.0f / frame;
        Sequence mySequence = DOTween.Sequence();
        mySequence.AppendInterval(StartDelayTime);
        for (int i = 0; i < frame; i++)
        {
            mySequence.AppendCallback(() =>
            {
                currentNum += oneWorth;

                // Clamping stops the value from passing the target in either direction.
                if (currentNum > to && sign > 0)
                {
                    currentNum = to;
                }
                else if (currentNum < to && sign < 0)
                {
                    currentNum = to;
                }

                text.text = currentNum.ToString();
            });
            mySequence.AppendInterval(aniTime);
        }
        // The final write shows the exact target, covering the remainder lost to integer division
        // (90 to 100 above) and the case of no difference, where no steps run.
        mySequence.AppendCallback(() =>
        {
            text.text = to.ToString();
        });

        mySequence.SetEase(Ease.InSine);
    }
}
