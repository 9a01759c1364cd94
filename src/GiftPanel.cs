using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a draw's prize and grants it: coins fly to the balance (GemFlyPanel credits them), items
/// are unlocked as the shop's buy does.
/// </summary>
public class GiftPanel : EffectWidget
{
	// GameArchives.GetLottertyResult: "coin_<amount>_<egg>" or "item_<3 actor|4 effect>_<ShopTemplate key>_<ratio>".
	public string lotteryResultString;

	protected override void SuperOnAwake()
	{
		MTUtils.FindComponent<Button>(gameObject, "Btn_Close").onClick.AddListener(DirectDestroy);
	}

	protected override void SuperOnStart()
	{
		// Read here: PanelManager's callback sets the result after Awake.
		string[] sArray = lotteryResultString.Split('_');
		Image sp_icon = MTUtils.FindComponent<Image>(gameObject, "sp_icon");
		Text tx_title = MTUtils.FindComponent<Text>(gameObject, "tx_title");
		if (sArray[0] == "coin")
		{
			int count = int.Parse(sArray[1]);
			sp_icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, "icon_coin");
			tx_title.text = "+" + count;
			PanelManager.Create<GemFlyPanel>("UI/Prefabs/GemFlyPanel", GameObject.Find("Canvas"), (panel) =>
			{
				panel.GoldCount = count;
			});
		}
		else
		{
			ShopTemplate temp = ShopTemplate.Tem(sArray[2]);
			GameArchives.ShopUnclock(sArray[1], (sArray[1] == "3") ? ActorTemplate.Tem(temp.ModelName).ModelName : temp.ModelName);
			sp_icon.sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.Game, temp.IconName);
			tx_title.text = StringTemplate.Tem("@1008").text;
		}
	}
}
