using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One shop entry: icon, lock with its price (coins, ads or level), owned / in use marks; its
/// buttons raise the shop's events. Ad-priced items are unlocked here once enough ads are watched.
/// </summary>
public class CommodityItem : MonoBehaviour
{
	public ED_1Param<ShopTemplate> ED_OnClickSelect;

	public ED_1Param<ShopTemplate> ED_OnClickUse;

	public ED_1Param<ShopTemplate> ED_OnClickBuy;

	public ED_Void ED_OnUpdateCount;

	private ShopTemplate mTemp;

	// The key unlocks are saved under: the actor's model name, or the effect's ModelName.
	private string mKey;

	private Image sp_icon;

	private Text tx_price;

	private GameObject sp_lock;

	private GameObject sp_inuse;

	private GameObject sp_select;

	private GameObject sp_new;

	private Button btn_use;

	private Button btn_buy;

	private Button btn_ads;

	public ShopTemplate SetShopData
	{
		get
		{
			return mTemp;
		}
		set
		{
			mTemp = value;
			mKey = (mTemp.ItemType == 1) ? ActorTemplate.Tem(mTemp.ModelName).ModelName : mTemp.ModelName;
			UpdateShow();
		}
	}

	public bool IsSelect
	{
		set
		{
			sp_select.SetActive(value);
		}
	}

	private string AdsKey
	{
		get
		{
			return "GA-ShopAds-" + mTemp.key;
		}
	}

	private int AdsCount
	{
		get
		{
			return PlayerPrefs.GetInt(AdsKey, 0);
		}
	}

	private void Awake()
	{
		sp_icon = MTUtils.FindComponent<Image>(gameObject, "sp_icon");
		tx_price = MTUtils.FindComponent<Text>(gameObject, "tx_price");
		sp_lock = MTUtils.FindGameObject(gameObject, "sp_lock");
		sp_inuse = MTUtils.FindGameObject(gameObject, "sp_inuse");
		sp_select = MTUtils.FindGameObject(gameObject, "sp_select");
		sp_new = MTUtils.FindGameObject(gameObject, "sp_new");
		btn_use = MTUtils.FindComponent<Button>(gameObject, "Btn_Use");
		btn_buy = MTUtils.FindComponent<Button>(gameObject, "Btn_Buy");
		btn_ads = MTUtils.FindComponent<Button>(gameObject, "Btn_Ads");
	}

	private void Start()
	{
		// Listeners go on in Start: the shop's model item is hidden before it starts, so only the
		// clones get them.
		MTUtils.FindComponent<Button>(gameObject, "Btn_Select").onClick.AddListener(() => ED_OnClickSelect?.Invoke(mTemp));
		btn_use.onClick.AddListener(() => ED_OnClickUse?.Invoke(mTemp));
		btn_buy.onClick.AddListener(() => ED_OnClickBuy?.Invoke(mTemp));
		btn_ads.onClick.AddListener(OnClickAds);
	}

	private void UpdateShow()
	{
		bool owned;
		bool inUse;
		if (mTemp.ItemType == 1)
		{
			owned = GameArchives.IsUnclockObj(mKey);
			inUse = GameArchives.IsProbationPlayer ? GameArchives.PlayerProbationModelKey == mKey : GameArchives.PlayerModelKey == mTemp.ModelName;
		}
		else
		{
			owned = GameArchives.IsUnclockEffect(mKey);
			inUse = (GameArchives.IsProbationBomb ? GameArchives.BombProbationEffectKey : GameArchives.BombEffectKey) == mTemp.ModelName;
		}
		sp_icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, mTemp.IconName);
		sp_lock.SetActive(!owned);
		sp_inuse.SetActive(inUse);
		sp_new.SetActive(GameArchives.newUnlockItemList.Contains(mKey));
		btn_use.gameObject.SetActive(owned && !inUse);
		// CurrencyType 1: bought with Price coins; 2: AdsTimes ads; 3: a level gift at ExpLevel.
		btn_buy.gameObject.SetActive(!owned && mTemp.CurrencyType == 1);
		btn_ads.gameObject.SetActive(!owned && mTemp.CurrencyType == 2);
		tx_price.gameObject.SetActive(!owned);
		if (mTemp.CurrencyType == 2)
		{
			tx_price.text = AdsCount + "/" + mTemp.AdsTimes;
		}
		else if (mTemp.CurrencyType == 3)
		{
			tx_price.text = "Lv." + mTemp.ExpLevel;
		}
		else
		{
			tx_price.text = mTemp.Price.ToString();
		}
	}

	private void OnClickAds()
	{
		if (!GameApplication.Instance.IsIncentivizedAdAvailable())
		{
			PopupTipsPanel.PopupTips(StringTemplate.Tem("@1041").text);
			return;
		}
		GameApplication.Instance.ShowIncentivizedAd((b) =>
		{
			if (!b)
			{
				return;
			}
			GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object> { { "action", "finish" }, { "from", "shop" } });
			PlayerPrefs.SetInt(AdsKey, AdsCount + 1);
			PlayerPrefs.Save();
			if (AdsCount >= mTemp.AdsTimes)
			{
				GameArchives.ShopUnclock((mTemp.ItemType == 1) ? "3" : "4", mKey);
				ED_OnUpdateCount?.Invoke();
			}
			UpdateShow();
		});
	}
}
