/*
 * Daily sign-in panel. On awake it reads the saved sign-in count and the year and day of year of
 * the last claim from PlayerPrefs, and decides whether today is already claimed. It then builds
 * seven reward slots for the current week from SignInTemplate.Lis(). Each slot shows a not-yet,
 * signed or today state, chosen by comparing its index with SignInDay % 7. OnClickToday grants the
 * reward, advances and saves the count and date, then UpdateItem refreshes the slots. The ad
 * button grants gold again after a delay, and the close button fires ED_OnClickClose and destroys
 * the panel.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.UI;

public class SignInPanel : EffectWidget
{
    /// <summary>
    /// Raised by the close button just before the panel destroys itself.
    /// </summary>
    public ED_Void ED_OnClickClose;
    public Transform Target;

    /// <summary>
    /// Count of completed claims. It is used as the index into lis_temps for the next reward and,
    /// modulo 7, as the position within the week.
    /// </summary>
    private int SignInDay;
    private int DayForYear;
    private int Year;
    /// <summary>
    /// True when today is already claimed; set on awake from the saved date and after a successful
    /// OnClickToday.
    /// </summary>
    private bool IsSignIn;

    /// <summary>
    /// One entry per slot, in order from day 0 to 6, so UpdateItem can use the list index as the
    /// day.
    /// </summary>
    private List<OneItem> Lis_OneItem = new List<OneItem>();
    private List<SignInTemplate> lis_temps = new List<SignInTemplate>();

    protected override void SuperOnAwake()
    {
        SignInDay = PlayerPrefs.GetInt("GA-SignIn", 0);
        Year = DateTime.Now.Year;
        DayForYear = DateTime.Now.DayOfYear;
        // Today counts as unclaimed if its day of year is later than the saved one, or else if the
        // year is later; for example, saved day 40 and today 41 is unclaimed. On a first run both
        // keys default to 0, so today is unclaimed.
        if (DayForYear > PlayerPrefs.GetInt("GA-SignInDate", 0))
        {
            IsSignIn = false;
        }
        else if (Year > PlayerPrefs.GetInt("GA-SignInYear", 0))
        {
            IsSignIn = false;
        }
        else
        {
            IsSignIn = true;
        }

        // This '_1' slot starts hidden; the loop below turns an '_1' slot on only when its
        // absolute index is 14 or 20.
        MTUtils.FindComponent<RectTransform>(gameObject, "item_6_1").gameObject.SetActive(false);
        // Rounds SignInDay down to the start of its week; for example, 9 - 9 % 7 = 7, so the slots
        // show templates 7 to 13.
        int weekStart = SignInDay - SignInDay % 7;
        lis_temps = SignInTemplate.Lis();
        GameObject list = MTUtils.FindComponent<RectTransform>(gameObject, "lis").gameObject;
        GameObject item;
        for (int day = 0; day < 7; day++)
        {
            item = MTUtils.FindGameObjectByName(list, "item_" + day);
            // At absolute indices 14 and 20 the normal slot is hidden and its '_1' variant is used
            // instead; that variant also carries icon_1 and tx_count_1.
            if (weekStart + day == 20 || weekStart + day == 14)
            {
                item.gameObject.SetActive(false);
                item = MTUtils.FindGameObjectByName(list, "item_" + day + "_1");
                item.gameObject.SetActive(true);
            }
            Image icon = MTUtils.FindComponent<Image>(item, "icon");
            Text count = MTUtils.FindComponent<Text>(item, "tx_count");
            Image iconB = MTUtils.FindComponent<Image>(item, "icon_1");
            Text countB = MTUtils.FindComponent<Text>(item, "tx_count_1");
            // lis_temps needs at least weekStart + 7 entries for this index.
            OneItem oneItem = new OneItem(item, icon, count, lis_temps[weekStart + day], iconB, countB);
            Button btnNotYet = MTUtils.FindComponent<Button>(item, "sp_bg_0");
            Button btnSigned = MTUtils.FindComponent<Button>(item, "sp_bg_1");
            Button btnToday = MTUtils.FindComponent<Button>(item, "sp_bg_2");
            GameObject signedMark = MTUtils.FindGameObjectByName(item, "sp_issignin");
            // The slot at today's position is claimed or claimable, earlier slots show signed and
            // later ones not yet. For example, SignInDay 9 makes slot 2 today, slots 0 and 1
            // signed, and slots 3 to 6 not yet.
            if (SignInDay % 7 == day)
            {
                if (IsSignIn)
                {
                    btnNotYet.gameObject.SetActive(true);
                    btnSigned.gameObject.SetActive(false);
                    signedMark.SetActive(false);
                    btnToday.gameObject.SetActive(false);
                }
                else
                {
                    btnNotYet.gameObject.SetActive(false);
                    btnSigned.gameObject.SetActive(false);
                    signedMark.SetActive(false);
                    btnToday.gameObject.SetActive(true);
                    // The claimable slot plays its animation and registers OnClickToday for the
                    // animation event named DoSignIn, so a claim can also come from the animation.
                    item.GetComponent<Animator>().enabled = true;
                    var eventer = item.GetComponent<UGUIAnimationEvent>();
                    eventer.enabled = true;
                    eventer.SetCallBackEvent("DoSignIn", OnClickToday);
                }
            }
            else if (SignInDay % 7 < day)
            {
                btnNotYet.gameObject.SetActive(true);
                btnSigned.gameObject.SetActive(false);
                signedMark.SetActive(false);
                btnToday.gameObject.SetActive(false);
            }
            else
            {
                btnNotYet.gameObject.SetActive(false);
                btnSigned.gameObject.SetActive(true);
                signedMark.SetActive(true);
                btnToday.gameObject.SetActive(false);
            }
            // Listeners go on all three buttons whatever their state; inactive objects receive no
            // clicks.
            btnNotYet.onClick.AddListener(OnClickNotYet);
            btnSigned.onClick.AddListener(OnClickSigned);
            btnToday.onClick.AddListener(OnClickToday);
            Lis_OneItem.Add(oneItem);
        }

        MTUtils.FindComponent<Button>(gameObject, "Btn_Ads").onClick.AddListener(() =>
        {
            PlayAds();
        });
        MTUtils.FindComponent<Button>(gameObject, "Btn_Close").onClick.AddListener(() =>
        {
            // Listeners are notified before DirectDestroy tears the panel down.
            ED_OnClickClose?.Invoke();
            DirectDestroy();
        });
    }

    protected override void SuperOnStart()
    {
    }

    void OnClickSigned()
    {
        PopupTipsPanel.PopupTips("今天已经签到过了");
    }

    void OnClickNotYet()
    {
        PopupTipsPanel.PopupTips("先签到之前的");
    }

    void OnClickToday()
    {
        // The button and the animation event both route here, so this check stops a second claim
        // on the same day.
        if (IsSignIn)
        {
            OnClickSigned();
            return;
        }
        // Rewards are read at the pre-increment SignInDay, which is today's template.
        if (lis_temps[SignInDay].AwardCount > 0)
        {
            GameArchives.AddGold(lis_temps[SignInDay].AwardCount, 2);
        }
        // An empty UnclockGift means the day has no unlock reward.
        if (lis_temps[SignInDay].UnclockGift != "")
        {
            GameArchives.UnclockObjectives(lis_temps[SignInDay].IconNameB, lis_temps[SignInDay].UnclockGift);
        }
        // Advances to the next day. Past the end of the list the count wraps to 14 rather than 0,
        // so later cycles repeat templates from index 14 onward.
        SignInDay++;
        if (SignInDay >= lis_temps.Count)
        {
            SignInDay = 14;
        }
        PlayerPrefs.SetInt("GA-SignIn", SignInDay);
        PlayerPrefs.Save();
        // Stores the claim date so the next SuperOnAwake can tell whether today is claimed.
        PlayerPrefs.SetInt("GA-SignInYear", DateTime.Now.Year);
        PlayerPrefs.SetInt("GA-SignInDate", DateTime.Now.DayOfYear);
        PlayerPrefs.Save();
        PopupTipsPanel.PopupTips("签到成功");
        // IsSignIn is set before UpdateItem, so the newly current slot shows its not-yet state.
        IsSignIn = true;
        UpdateItem();
    }

    /// <summary>
    /// Re-applies slot states after a claim, reusing the objects in Lis_OneItem instead of
    /// rebuilding the week; icons and counts are left as they are.
    /// </summary>
    void UpdateItem()
    {
        for (int index = 0; index < Lis_OneItem.Count; index++)
        {
            Button btnNotYet = MTUtils.FindComponent<Button>(Lis_OneItem[index].Item, "sp_bg_0");
            Button btnSigned = MTUtils.FindComponent<Button>(Lis_OneItem[index].Item, "sp_bg_1");
            Button btnToday = MTUtils.FindComponent<Button>(Lis_OneItem[index].Item, "sp_bg_2");
            GameObject signedMark = MTUtils.FindGameObjectByName(Lis_OneItem[index].Item, "sp_issignin");
            // When a claim finishes a week, SignInDay % 7 is 0 and every slot shows as signed,
            // since the next week is only built when the panel awakes again.
            if (SignInDay % 7 == 0)
            {
                btnNotYet.gameObject.SetActive(false);
                btnSigned.gameObject.SetActive(true);
                signedMark.SetActive(true);
                btnToday.gameObject.SetActive(false);
            }
            else if (SignInDay % 7 == index)
            {
                if (IsSignIn)
                {
                    btnNotYet.gameObject.SetActive(true);
                    btnSigned.gameObject.SetActive(false);
                    signedMark.SetActive(false);
                    btnToday.gameObject.SetActive(false);
                }
                else
                {
                    btnNotYet.gameObject.SetActive(false);
                    btnSigned.gameObject.SetActive(false);
                    signedMark.SetActive(false);
                    btnToday.gameObject.SetActive(true);
                }
            }
            else if (SignInDay % 7 < index)
            {
                btnNotYet.gameObject.SetActive(true);
                btnSigned.gameObject.SetActive(false);
                signedMark.SetActive(false);
                btnToday.gameObject.SetActive(false);
            }
            else
            {
                btnNotYet.gameObject.SetActive(false);
                btnSigned.gameObject.SetActive(true);
                signedMark.SetActive(true);
                btnToday.gameObject.SetActive(false);
            }
        }
    }

    void PlayAds()
    {
        // An ad is shown only when one is ready; otherwise a tip pops up and a notready failure is
        // logged.
        if (GameApplication.Instance.IsIncentivizedAdAvailable())
        {
            GameApplication.Instance.ShowIncentivizedAd((bool success) =>
            {
                if (success)
                {
                    GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
                    {
                        { "action", "finish" },
                        { "from", "SignInPanel" }
                    });
                    // The reward is granted through GetRaw after 0.3 s. A cancelled or failed ad
                    // only logs a fail event.
                    Invoke("GetRaw", 0.3f);
                    return;
                }
                GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
                {
                    { "action", "fail" },
                    { "from", "SignInPanel" },
                    { "reason", "cancel" },
                    { "network", Application.internetReachability.ToString() }
                });
            });
            return;
        }
        PopupTipsPanel.PopupTips(StringTemplate.Tem("@1041").text);
        GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
        {
            { "action", "fail" },
            { "reason", "notready" },
            { "network", Application.internetReachability.ToString() }
        });
    }

    /// <summary>
    /// Plays a pooled gold effect at the ad button and returns it to the pool after 4 s. It adds
    /// gold equal to lis_temps[SignInDay].AwardCount, which after today's claim is the next day's
    /// template.
    /// </summary>
    void GetRaw()
    {
        ParticleSystem effect = Singleton<PoolManager>.Instance.CreatePool("gold/gold03", PoolType.Effect, null).GetComponent<ParticleSystem>();
        effect.Play();
        effect.transform.position = MTUtils.FindComponent<Button>(gameObject, "Btn_Ads").transform.position;
        Singleton<PoolManager>.Instance.RecyclePool(4f, effect.gameObject, false);
        GameArchives.AddGold(lis_temps[SignInDay].AwardCount, 2);
        SampleSound2D.Play3DEffect(gameObject, "gold");
    }

    /// <summary>
    /// Binds one slot's UI to its template; the constructor fills the icon and count at once.
    /// </summary>
    private class OneItem
    {
        public GameObject Item;
        public Image Icon;
        public Image Icon_b;
        public Text Count;
        public Text Count_b;
        public SignInTemplate Temp;

        public OneItem(GameObject obj, Image icon, Text count, SignInTemplate temp, Image icon_b = null, Text count_b = null)
        {
            Item = obj;
            Icon = icon;
            Count = count;
            Temp = temp;
            Icon_b = icon_b;
            Count_b = count_b;
            Icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, temp.IconName);
            Count.text = temp.AwardCount.ToString();
            // The second icon and label are filled only when icon_b was found, and Count_b is
            // expected to exist alongside it.
            if (Icon_b != null)
            {
                Icon_b.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, temp.IconNameB);
                Count_b.text = temp.UnclockName;
            }
        }
    }
}
