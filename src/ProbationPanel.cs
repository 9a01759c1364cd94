/*
 * Offers the player a free trial of one randomly chosen shop item that is not yet unlocked, in
 * return for watching a rewarded ad. SuperOnAwake filters the shop list, picks the item into
 * ProbationTemp and shows its icon. The ad button runs PlayAds, and a finished ad schedules
 * GetRaw. GetRaw writes the trial flags and keys into GameArchives, swaps the player's model for
 * an actor item, and fades the panel out. The other button just fades the panel out.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ProbationPanel : EffectWidget
{
	/// <summary>
	/// Player whose model is replaced when an actor-type trial is granted.
	/// </summary>
	public PlayerActor sPlayerActor;

	private Image sp_Icon;

	/// <summary>
	/// Chosen in SuperOnAwake and read by GetRaw after the ad finishes.
	/// </summary>
	private ShopTemplate ProbationTemp;

	protected override void SuperOnAwake()
	{
		sp_Icon = MTUtils.FindComponent<Image>(gameObject, "Icon");
		MTUtils.FindComponent<Button>(gameObject, "Btn_Ads").onClick.AddListener(PlayAds);
		MTUtils.FindComponent<Button>(gameObject, "Btn_NoNeed").onClick.AddListener(delegate
		{
			FadeOutAndDestroy(null, 0.3f, Ease.Linear);
		});
		List<ShopTemplate> list = ShopTemplate.Lis();
		int i = 0;
		// The index only advances when nothing was removed, so the element that shifts into slot i
		// is checked next. For example, in [A locked, B unlocked, C] B is removed at i=1, and C
		// moves to index 1 and is checked without skipping.
		while (i < list.Count)
		{
			if (list[i].ItemType == 1)
			{
				// For ItemType 1 the entry's ModelName is a key into ActorTemplate, so the unlock
				// test uses the resolved actor's ModelName. Other types test ModelName directly as
				// an effect.
				if (GameArchives.IsUnclockObj(ActorTemplate.Tem(list[i].ModelName).ModelName))
				{
					list.RemoveAt(i);
				}
				else
				{
					i++;
				}
			}
			else if (GameArchives.IsUnclockEffect(list[i].ModelName))
			{
				list.RemoveAt(i);
			}
			else
			{
				i++;
			}
		}
		// The int overload of Random.Range excludes the upper bound, so the index falls in
		// 0..Count-1.
		ProbationTemp = list[Random.Range(0, list.Count)];
		sp_Icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, ProbationTemp.IconName);
	}

	protected override void SuperOnStart()
	{
	}

	private void PlayAds()
	{
		if (GameApplication.Instance.IsIncentivizedAdAvailable())
		{
			GameApplication.Instance.ShowIncentivizedAd(delegate(bool b)
			{
				if (b)
				{
					GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
					{
						{ "action", "finish" },
						{ "from", "ProbationPanel" }
					});
					// The reward is applied 0.3 seconds later through Invoke by method name, so
					// this string must match GetRaw exactly.
					Invoke("GetRaw", 0.3f);
				}
				else
				{
					GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
					{
						{ "action", "fail" },
						{ "from", "ProbationPanel" },
						{ "reason", "cancel" },
						{
							"network",
							Application.internetReachability.ToString()
						}
					});
				}
			});
		}
		else
		{
			// No ad is ready, so a tip is shown and the failure is logged with reason "notready".
			PopupTipsPanel.PopupTips(StringTemplate.Tem("@1041").text);
			GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>
			{
				{ "action", "fail" },
				{ "from", "ProbationPanel" },
				{ "reason", "notready" },
				{
					"network",
					Application.internetReachability.ToString()
				}
			});
		}
	}

	private void GetRaw()
	{
		// Actor trials set IsProbationPlayer and PlayerProbationModelKey. Effect trials set
		// IsProbationBomb and BombProbationEffectKey. ShopPanel reads these same flags to decide
		// which item counts as current.
		if (ProbationTemp.ItemType == 1)
		{
			ActorTemplate actorTemplate = ActorTemplate.Tem(ProbationTemp.ModelName);
			GameArchives.IsProbationPlayer = true;
			GameArchives.PlayerProbationModelKey = actorTemplate.ModelName;
			bool isunclock;
			sPlayerActor.ChangeModel(actorTemplate.ModelName, out isunclock, needEvent: true);
			// The saved player colour is applied again after every model change.
			sPlayerActor.ChangeColor(GameArchives.PlayerColor);
		}
		else
		{
			GameArchives.IsProbationBomb = true;
			GameArchives.BombProbationEffectKey = ProbationTemp.ModelName;
		}
		FadeOutAndDestroy(null, 0.3f, Ease.Linear);
	}
}
