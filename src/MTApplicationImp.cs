/*
 * Passes ads, analytics, leaderboard scores, haptics and local notifications straight through to
 * their services without adding logic. Awake keeps the object alive across scene loads. Login is
 * an empty virtual for subclasses.
 */
using System;
using System.Collections.Generic;
using Services;
using UnityEngine;
using UnityEngine.Analytics;

/// <summary>
/// Base of GameApplication: kept across scenes, it hands ads, analytics, leaderboard, haptics and
/// local notifications on to their services.
/// </summary>
public class MTApplicationImp : MTApplication
{
    protected virtual void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public virtual void Login()
    {
    }

    #region 广告
    public bool IsInterstitialAdAvailable()
    {
        return Ads.IsInterstitialAvailable();
    }

    public void ShowInterstitialAd()
    {
        Ads.ShowInterstitial();
    }

    public bool IsIncentivizedAdAvailable()
    {
        return Ads.IsRewardedAvailable();
    }

    //callback(true): 看完广告
    public void ShowIncentivizedAd(Action<bool> callback)
    {
        Ads.ShowRewarded(callback);
    }
    #endregion

    public void UnityAnalyticsCustom(string key, Dictionary<string, object> param)
    {
        Analytics.CustomEvent(key, param);
    }

    public void ReportScoreToLeaderboard(int score, string leaderboardId)
    {
        // The report's success flag is ignored.
        Social.ReportScore(score, leaderboardId, success => { });
    }

    public void TapticImpact(TapticImpactType type)
    {
        // The service receives the enum's name, "Light" or "Heavy".
        Haptics.Impact(type.ToString());
    }

    #region 本地推送
    public void RegisterLocalNotification()
    {
        LocalNotifications.Register();
    }

    public void ClearAllLocalNotifications()
    {
        LocalNotifications.ClearAll();
    }

    //第二天、第三天、第四天的提醒
    public void AddCommonLocalNotifications(string nextDay, string thirdDay, string fourthDay)
    {
        // Read once, so all three reminders fall at the same time of day, one, two and three days
        // ahead.
        DateTime now = DateTime.Now;
        LocalNotifications.Schedule(now.AddDays(1), nextDay);
        LocalNotifications.Schedule(now.AddDays(2), thirdDay);
        LocalNotifications.Schedule(now.AddDays(3), fourthDay);
    }
    #endregion
}
