/*
 * Plays real rounds through the scenes. Play starts the game, taps the home screen's play button
 * and keeps the round's RoundMode, its player and one AI. Time moves only through EngineHost.Run
 * and Step, so each wait is chosen around the countdown and the bomb timers. The helpers spawn
 * pooled bombs, detonate them for a chosen owner, read an actor's HUD and push an actor out of the
 * arena. A fresh profile's first round is the guided one; Play(false) skips it by saving
 * RoundMode.GuideKey first.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using static GameWorld;

// Jobs 4 and 5: a round and the guided first round.
public class RoundTests
{
    /// <summary>
    /// These are filled by Play from the loaded scene. When there are several AIs, ai is simply the
    /// one FindObjectOfType returns.
    /// </summary>
    RoundMode mode;
    PlayerActor player;
    AIActor ai;

    public RoundTests()
    {
        GameWorld.Fresh();
    }

    // From the home screen's play button; the guided round is a fresh profile's first.
    void Play(bool guided = true)
    {
        // The guide key is written before StartGame, so this profile looks like one that has
        // finished the guided round.
        if (!guided) PlayerPrefs.SetInt(RoundMode.GuideKey, 1);
        GameWorld.StartGame();
        Tap("Canvas/HomePanel/Btn_Play");
        mode = Object.FindObjectOfType<RoundMode>();
        player = Object.FindObjectOfType<PlayerActor>();
        ai = Object.FindObjectOfType<AIActor>();
    }

    // Holds the stick pushed toward (x, y) on the screen for the given time, then lets go.
    void Stick(float x, float y, float seconds, System.Action during = null)
    {
        // Builds the drag path: first the press at (540, 400), then the target point repeated ten
        // times per second, truncated. Stick(x, y, 1) sends the press plus 10 points; 2.5 seconds
        // sends the press plus 25.
        var points = Enumerable.Repeat(new Vector2(x, y), (int)(seconds * 10)).Prepend(new Vector2(540, 400)).ToArray();
        // After every point the callback advances the engine by 0.1 s and runs during. That lets a
        // test sample state in the middle of a drag, such as whether a bomb is being carried.
        EventSystem.Drag(GameObject.Find("Canvas/HandlePanel/rocker"), points, () => { EngineHost.Run(0.1f); during?.Invoke(); });
    }

    // Born at a place, scoring its hits as the round's own bombs do.
    Bomm Bomb(int kind, Vector3 at)
    {
        // The pooled prefab is named Bomb_ plus the kind. In these tests kind 2 acts as a landmine
        // and kind 3 as a freezing bomb.
        Bomm bomb = Singleton<PoolManager>.Instance.CreatePool("Bomb_" + kind, PoolType.Bomm).GetComponent<Bomm>();
        // Wiring the callback to the round's score is what makes hits from these hand-made bombs
        // count.
        bomb.OnBombHitForPlayer = mode.sScore.OnBombHit;
        bomb._isGuidance = true;
        bomb.BirthPos = at;
        bomb.TransState(BommStateType.Birth);
        // Half a second of running passes before the caller touches the bomb, with the bomb in its
        // Birth state.
        EngineHost.Run(0.5f);
        return bomb;
    }

    static void Blow(Bomm bomb, Actor owner)
    {
        // The owner is set before Explode so that the blast's hits and knock-outs go to that
        // owner.
        bomb.ActivatePlayer = owner;
        bomb.TransState(BommStateType.Explode);
    }

    static string Hud(Actor actor)
    {
        // Finds the HUD whose PlayerName equals the actor's _name and reads its tx_hp text, which
        // shows damage as a percentage.
        return Object.FindObjectsOfType<HUDPanel>().First(h => h.PlayerName == actor._name).GetComponentsInChildren<Text>().First(t => t.name == "tx_hp").text;
    }

    // A pooled effect, named by its path.
    static bool Live(string path)
    {
        // Matches on the Transform's name alone, so any object found with that name makes this
        // true.
        return Object.FindObjectsOfType<Transform>().Any(t => t.name == path);
    }

    // Out past the arena's side: the map's RecycleObj sees it leave.
    static void PushOut(Actor actor, Actor by = null)
    {
        // The Step comes first. Then ActivatePlayer names who gets the knock-out (null for
        // nobody). The actor is then moved to z 30, and 0.1 s lets the arena register that it
        // left.
        EngineHost.Step();
        actor.ActivatePlayer = by;
        actor.transform.position = new Vector3(0, 1, 30);
        EngineHost.Run(0.1f);
    }

    [Fact]
    public void ARoundStartsFromHomeAndAfterTheCountdownTheStickRunsThePlayer()
    {
        Play();
        Assert.NotNull(GameObject.Find("Map_00(Clone)/Ground_0"));
        Assert.Null(GameObject.Find("Stage"));
        // There are two HUDs, one for the player and one for the guide AI.
        Assert.Equal(2, Object.FindObjectsOfType<HUDPanel>().Length);
        // Before "go" the stick only turns the player.
        Stick(540, 600, 1);
        // During the countdown, a second of pushing up leaves the player at z -1.
        Assert.Equal(-1, player.transform.position.z, 1);
        // Another 2.2 s ends the countdown. After that, the same push moves the player forward
        // into z 0 to 1.
        EngineHost.Run(2.2f);
        Assert.Null(GameObject.Find("Canvas/TimeDownPanel"));
        Assert.True(player._isStartGame);
        Stick(540, 600, 1);
        Assert.InRange(player.transform.position.z, 0, 1);
        // A drag is raised only once the pointer moved: no first step "up" at the press point.
        float z = player.transform.position.z;
        // Pushing right moves x by 1 to 2 while z stays within 0.05. A step produced by the press
        // point itself would break the z bound.
        Stick(740, 400, 1);
        Assert.InRange(player.transform.position.x, 1, 2);
        Assert.InRange(player.transform.position.z, z - 0.05f, z + 0.05f);
        Assert.Same(player.gameObject, Camera.main.GetComponent<CameraMove>().Target);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void RunningIntoABombPicksItUpAndLettingGoThrowsItAlongTheFacing()
    {
        Play();
        // Waiting 3.2 s clears the countdown. The bomb born at positive z lies ahead, so 2.5 s of
        // pushing up runs into it and carries it with the Gunsight shown. Letting go throws it.
        EngineHost.Run(3.2f);
        Bomm bomb = mode.Lis_Bombs.Find(b => b.BirthPos.z > 0);
        bool carried = false;
        Stick(540, 600, 2.5f, () => carried |= player.isPickUp && GameObject.Find("PlayerControl/Gunsight") != null);
        Assert.True(carried);
        Assert.False(player.isPickUp);
        Assert.Same(player, bomb.ActivatePlayer);
        float z = bomb.transform.position.z;
        EngineHost.Run(0.4f);
        // Within 0.4 s of the throw the bomb must gain more than 0.5 along z, the direction the
        // player was facing.
        Assert.True(bomb.transform.position.z > z + 0.5f);
        Assert.Null(GameObject.Find("PlayerControl/Gunsight"));
    }

    [Fact]
    public void ATouchedBombCountsDownTheSettingTimesTheCarriersBombTimeAndABlastSetsOffOthersSooner()
    {
        Play();
        Bomm touched = Bomb(0, new Vector3(-2, 0.5f, 0));
        touched.ActivationBomb(player, 1);
        // The countdown is GameSetting's BombTimeDown multiplied by the carrier's bombTime.
        Assert.Equal(GameSetting.Instance.BombTimeDown * player.bombTime, touched.CountDown, 3);
        Bomm near = Bomb(1, new Vector3(-1, 0.5f, 0));
        near.ActivatePlayer = ai;
        // Running to 0.1 s before the end and then 0.2 s more pins the blast between those two
        // checks.
        EngineHost.Run(touched.CountDown - 0.1f);
        Assert.Equal(BommStateType.CountDown, touched._bommState);
        EngineHost.Run(0.2f);
        Assert.Equal(BommStateType.None, touched._bommState);
        // Caught in the blast: BombTimesTrike, taken from the AI by the player's blast.
        Assert.Equal(BommStateType.CountDown, near._bommState);
        Assert.Same(player, near.ActivatePlayer);
        // A bomb set off by a blast waits only BombTimesTrike, not a full countdown, and leaves
        // its e_Bomb_1_0 effect.
        EngineHost.Run(GameSetting.Instance.BombTimesTrike + 0.1f);
        Assert.Equal(BommStateType.None, near._bommState);
        Assert.True(Live("explosions/e_Bomb_1_0"));
        // An AI's blast takes the player's bomb from the player.
        Bomm players = Bomb(0, new Vector3(3, 0.5f, 0));
        players.ActivatePlayer = player;
        Blow(Bomb(0, new Vector3(4, 0.5f, 0)), ai);
        Assert.Null(players.ActivatePlayer);
    }

    [Fact]
    public void AHitKnocksBackHarderTheMoreDamageTheActorCarriesAndItShowsOnTheHud()
    {
        Play();
        // Blown toward the centre from beside it.
        float Knock(int hp)
        {
            // HP, position and velocity are reset before each blast so the two samples compare
            // fairly. The 1.5 s wait lets an earlier knock-back settle first.
            ai.Hp = hp;
            ai.transform.position = new Vector3(3, 0, 2);
            ai.sRigidbody.velocity = Vector3.zero;
            EngineHost.Run(1.5f);
            Blow(Bomb(0, new Vector3(4, 0.5f, 2)), player);
            EngineHost.Run(0.05f);
            return ai.sRigidbody.velocity.magnitude;
        }
        // Each hit adds 15 to the HUD: from 0 it reads 15%, and from 100 it reads 115%. The 100
        // case must fly more than 1.3 times as fast.
        float soft = Knock(0);
        Assert.Equal("15%", Hud(ai));
        Assert.Equal(ActorStateType.BlowUp, ai._stateType);
        float hard = Knock(100);
        Assert.True(hard > soft * 1.3f, soft + " " + hard);
        Assert.Equal("115%", Hud(ai));
    }

    [Fact]
    public void AFrozenBombFreezesThoseInReachForThreeSeconds()
    {
        Play();
        EngineHost.Run(3.2f);
        // The AI's freezing bomb at the origin reaches the player. It leaves the player at 10 HP
        // and holds them in place against the stick.
        Blow(Bomb(3, new Vector3(0, 0.5f, 0)), ai);
        EngineHost.Run(0.5f);
        Assert.True(player.IsFrozen);
        Assert.Equal(10, player.Hp);
        Assert.NotNull(GameObject.Find("PlayerControl/Ice"));
        Stick(540, 600, 1);
        Assert.Equal(-1, player.transform.position.z, 1);
        // The 0.5 s wait, the stick's 1.1 s of callbacks and this 1.6 s add up to about 3.2 s. By
        // then the freeze has ended and only the icePRT effect is left.
        EngineHost.Run(1.6f);
        Assert.False(player.IsFrozen);
        Assert.Null(GameObject.Find("PlayerControl/Ice"));
        Assert.True(Live("ice/icePRT"));
    }

    [Fact]
    public void ALandmineArmsOnTouchAndBlowsWhenABlastReachesIt()
    {
        Play();
        Bomm mine = Bomb(2, new Vector3(-2, 0.5f, 0));
        // Touching the mine activates it. After a full BombTimeDown it still stands, and only the
        // nearby blast sets it off.
        mine.ActivationBomb(ai, 1);
        Assert.True(mine.IsActivation);
        EngineHost.Run(GameSetting.Instance.BombTimeDown);
        Assert.Equal(BommStateType.Standing, mine._bommState);
        Blow(Bomb(0, new Vector3(-3, 0.5f, 0)), player);
        Assert.Equal(BommStateType.None, mine._bommState);
    }

    [Fact]
    public void ACoinIsCountedOnceByThePlayerAndNotByAnAI()
    {
        Play();
        PopupGold Coin(Vector3 at)
        {
            // The velocity is zeroed so each coin rests beside its actor instead of flying off.
            PopupGold gold = Singleton<PoolManager>.Instance.CreatePool("Gold/Gold", PoolType.Bomm).GetComponent<PopupGold>();
            gold.Popup(at);
            gold.sRigidbody.velocity = Vector3.zero;
            return gold;
        }
        PopupGold mine = Coin(player.transform.position + new Vector3(0.5f, 0, 0));
        Coin(ai.transform.position + new Vector3(0.5f, 0, 0));
        // Only the player's coin raises the count to 1. PickupGold on a coin already taken returns
        // false, and after another second no PopupGold is left.
        EngineHost.Run(2);
        Assert.Equal(1, GameArchives.s_currentLevelCollectCoin);
        Assert.False(mine.PickupGold());
        EngineHost.Run(1);
        Assert.Equal(1, GameArchives.s_currentLevelCollectCoin);
        Assert.Empty(Object.FindObjectsOfType<PopupGold>());
    }

    [Fact]
    public void AnAIHeadingForABombReachesItAndPicksItUp()
    {
        Play();
        // The guide AI's loop, started by name as its Start does, seeking bombs on every roll.
        ai.GradeDifficulty = new Vector3(100, 0, 0);
        ai.InvokeRepeating("AIBehaviorUpdate", 0, 0.05f);
        Bomm bomb = mode.Lis_Bombs[0];
        // The loop allows up to 80 runs of 0.1 s, eight seconds in all, for the AI to carry
        // something; it then checks the AI owns Lis_Bombs[0].
        for (int i = 0; i < 80 && !ai.isPickUp; i++)
        {
            EngineHost.Run(0.1f);
        }
        Assert.True(ai.isPickUp);
        Assert.Same(ai, bomb.ActivatePlayer);
    }

    [Fact]
    public void AnEludingAINeverHeadsIntoABombBehindIt()
    {
        Play();
        ai.transform.position = new Vector3(-3, 0, 4);
        // At 150 degrees, where the bomb's sector reaches across 180.
        Bomm bomb = Bomb(0, ai.transform.position + Quaternion.Euler(0, 150, 0) * Vector3.right * 1.5f + new Vector3(0, 0.5f, 0));
        Vector3 toBomb = bomb.transform.position - ai.transform.position;
        toBomb.y = 0;
        // EludeSomething is private and random, so it is called by reflection 100 times. Each
        // heading (PlayerAnger applied to +x) must stay at least 59 degrees from the bomb's flat
        // direction.
        var elude = typeof(AIActor).GetMethod("EludeSomething", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance);
        for (int i = 0; i < 100; i++)
        {
            elude.Invoke(ai, null);
            Assert.InRange(Vector3.Angle(ai.PlayerAnger * Vector3.right, toBomb), 59, 180);
        }
    }

    [Fact]
    public void ARoundPlayedToItsResultsRanksEveryoneAndGoesHomeWithTheGains()
    {
        Play(false);
        EngineHost.Run(3.5f);
        AIActor[] ais = Object.FindObjectsOfType<AIActor>();
        // Coins are set by hand so the results panel and the gold grant can both be checked
        // against 4.
        GameArchives.s_currentLevelCollectCoin = 4;
        foreach (AIActor a in ais) PushOut(a, player);
        Assert.True(mode.sScore.IsWin);
        Assert.True(GameArchives.PlayerFastestTime.TotalSeconds > 0);
        EngineHost.Run(1.6f);
        Assert.Equal("Victory!", Text("Canvas/WinPanel/tx_title"));
        Assert.Equal("4", Text("Canvas/WinPanel/sp_coin/tx_coin"));
        // The player knocked out every AI and won, so the expected score is ais.Length times
        // KillScore plus WinScore. This is also the exp granted.
        int score = ais.Length * GameSetting.Instance.KillScore + GameSetting.Instance.WinScore;
        Assert.Equal(player._name, Text("Canvas/WinPanel/List/Rank_0/tx_name"));
        Assert.Equal(score.ToString(), Text("Canvas/WinPanel/List/Rank_0/tx_BestTime"));
        Assert.Equal(ais.Length.ToString(), Text("Canvas/WinPanel/List/Rank_0/tx_Kills"));
        Assert.Equal(ais[0]._name, Text("Canvas/WinPanel/List/Rank_" + ais.Length + "/tx_name"));
        Assert.Equal(score, GameArchives.PlayerExp);
        // The gold reaches GoldCount only after the results have run for a while; 3 s is enough
        // here.
        EngineHost.Run(3);
        Assert.Equal(4, GameArchives.GoldCount);
        Tap("Canvas/WinPanel/Btn_Close");
        EngineHost.Run(1.5f);
        // The home screen shows the new exp out of 100, the top of level 1's bracket.
        Assert.Equal(score + "/100", Text("Canvas/HomePanel/sp_exp/tx_exp"));
        Assert.Equal("4", Text("Canvas/HomePanel/sp_top/GoldPanel/tx_gold"));
        // Going home clears the round: no AI, bomb, HUD or map clone is left, the Stage is back
        // and the player is at the origin.
        Assert.Empty(Object.FindObjectsOfType<AIActor>());
        Assert.Empty(Object.FindObjectsOfType<Bomm>());
        Assert.Empty(Object.FindObjectsOfType<HUDPanel>());
        Assert.Null(GameObject.Find("Map_00(Clone)") ?? GameObject.Find("Map_01(Clone)"));
        Assert.NotNull(GameObject.Find("Stage"));
        Assert.True(player.transform.position.magnitude < 0.01f);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void TheFirstRoundIsGuidedThenAnOrdinaryOneFollows()
    {
        Play();
        EngineHost.Run(0.1f);
        // The guided round hides the countdown tips, which the ordinary round after it shows.
        Assert.Null(GameObject.Find("Canvas/TimeDownPanel/Obj_Tips"));
        Assert.Equal("AI_1", ai._name);
        Assert.Equal(50, ai.Hp);
        GameSetting s = GameSetting.Instance;
        // The three bombs stand at GameSetting's guide positions, in that order.
        Assert.Equal(new[] { s.OneBombPos, s.TwoBombPos, s.ThreeBombPos }, mode.Lis_Bombs.Select(b => b.BirthPos));
        // After six seconds the guide AI has stopped its behaviour loop and stands at (0, 0, 5).
        EngineHost.Run(6);
        Assert.False(ai.IsInvoking("AIBehaviorUpdate"));
        Assert.True(Vector3.Distance(new Vector3(0, 0, 5), ai.transform.position) < 0.1f);
        // A guided bomb comes back at its place after it blew.
        Bomm second = mode.Lis_Bombs[1];
        Blow(second, player);
        // 2.6 s after blowing, the second bomb stands again at TwoBombPos.
        EngineHost.Run(2.6f);
        Assert.Equal(BommStateType.Standing, second._bommState);
        Assert.Equal(s.TwoBombPos.x, second.transform.position.x, 2);
        PushOut(ai, player);
        EngineHost.Run(2);
        Tap("Canvas/WinPanel/Btn_Close");
        Tap("Canvas/HomePanel/Btn_Play");
        // Winning the guided round ends the guide, so the next play loads the map's full AICount.
        Assert.False(mode.IsGuidance);
        Assert.Equal(mode.sMap.AICount, Object.FindObjectsOfType<AIActor>().Length);
        Assert.NotNull(GameObject.Find("Canvas/TimeDownPanel/Obj_Tips"));
    }

    [Fact]
    public void HitsAndKnockOutsAreCreditedToTheBombsOwner()
    {
        Play();
        EngineHost.Run(3.2f);
        RoundScore score = mode.sScore;
        // The player's blast throws the damaged guide AI out of the arena.
        Blow(Bomb(0, new Vector3(0, 0.5f, 4.2f)), player);
        EngineHost.Run(0.1f);
        Assert.Equal(GameSetting.Instance.HitScore, score.Dic_Score[0]);
        EngineHost.Run(3);
        Assert.Equal(new[] { ai._name }, GameArchives.s_deathActorList);
        Assert.Equal(1, score.Dic_Kill[0]);
        int hits = GameSetting.Instance.HitScore, kill = GameSetting.Instance.KillScore, win = GameSetting.Instance.WinScore;
        Assert.Equal(hits + kill + win, score.Dic_Score[0]);
        Assert.Equal(new[] { 0 }, GameArchives.s_deathActorScoreList);
    }

    [Fact]
    public void TheRoundEndsWhenThePlayerIsOutOrOneIsLeftAndGrantsOnce()
    {
        Play(false);
        AIActor[] ais = Object.FindObjectsOfType<AIActor>();
        // ais[1] gets the credit for ais[0]. The round goes on because the player is still in.
        PushOut(ais[0], ais[1]);
        Assert.False(mode.sScore.IsEnd);
        Assert.Equal(1, mode.sScore.Dic_Kill[ais[1]._uid]);
        // Out of ActorManager: no AI picks it as its target any more.
        ActorManager actors = Singleton<ActorManager>.Instance;
        Assert.Null(actors.GetActor(ais[0]._uid));
        // GetRangeActor is sampled 50 times because its choice may vary; the removed AI must never
        // be chosen.
        for (int i = 0; i < 50; i++) Assert.NotSame(ais[0], actors.GetRangeActor(ais[1]._uid, -1));
        Assert.Same(player, actors.GetActor(player._uid));
        // Its own blast is no knock-out.
        PushOut(ais[2], ais[2]);
        Assert.Equal(0, mode.sScore.Dic_Kill[ais[2]._uid]);
        // A knocked-out (destroyed) AI keeps the knock-outs of its blasts.
        PushOut(ais[3], ais[0]);
        Assert.Equal(1, mode.sScore.Dic_Kill[ais[0]._uid]);
        // The player scores one hit and one miss. When the player's own exit ends the round in
        // defeat, only HitScore reaches PlayerExp.
        mode.sScore.OnBombHit(true, player._uid);
        mode.sScore.OnBombHit(false, player._uid);
        PushOut(player);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(mode.sScore.IsEnd);
        Assert.False(mode.sScore.IsWin);
        Assert.Equal(GameSetting.Instance.HitScore, GameArchives.PlayerExp);
        // The last AI leaves after the end: no fifth death is recorded and the exp is not granted
        // twice.
        PushOut(ais[1]);
        Assert.Equal(4, GameArchives.s_deathActorList.Count);
        Assert.Equal(GameSetting.Instance.HitScore, GameArchives.PlayerExp);
        EngineHost.Run(2);
        Assert.Equal("Defeated", Text("Canvas/WinPanel/tx_title"));
        Assert.Equal(player._name, Text("Canvas/WinPanel/List/Rank_" + (ais.Length - 3) + "/tx_name"));
        // The results remove the stick and the gem panel. A defeat with no coins leaves gold at 0.
        Assert.Null(GameObject.Find("Canvas/HandlePanel"));
        Assert.Null(GameObject.Find("Canvas/GemFlyPanel"));
        Assert.Equal(0, GameArchives.GoldCount);
    }
}
