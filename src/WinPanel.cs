using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A round's results: one RankItem a row from GameArchives.mLis_RankDatas, in that order, with the
/// coins collected and the balance.
/// </summary>
public class WinPanel : EffectWidget
{
	public class RankData
	{
		public string Name;

		public string MaxScore;

		public int KillNum;
	}

	public ED_Void ED_OnClickClose;

	public bool IsWin;

	protected override void SuperOnAwake()
	{
		GoldPanel.Create(MTUtils.FindComponent<RectTransform>(gameObject, "sp_top").gameObject);
		MTUtils.FindComponent<Button>(gameObject, "Btn_Close").onClick.AddListener(() =>
		{
			ED_OnClickClose?.Invoke();
			DirectDestroy();
		});
	}

	protected override void SuperOnStart()
	{
		// Filled in Start, after the creator's callback has set IsWin.
		MTUtils.FindComponent<Text>(gameObject, "tx_title").text = StringTemplate.Tem(IsWin ? "@1005" : "@1006").text;
		MTUtils.FindComponent<Text>(gameObject, "tx_coin").text = GameArchives.s_currentLevelCollectCoin.ToString();
		RankItem model = MTUtils.FindComponent<RankItem>(gameObject, "RankItem");
		model.gameObject.SetActive(false);
		for (int i = 0; i < GameArchives.mLis_RankDatas.Count; i++)
		{
			RankItem item = Object.Instantiate(model, model.transform.parent);
			item.name = "Rank_" + i;
			// Shown before the data is set: RankItem finds its labels in Awake.
			item.gameObject.SetActive(true);
			item.SetRankData = GameArchives.mLis_RankDatas[i];
			MTUtils.FindComponent<Text>(item.gameObject, "tx_ranking").text = (i + 1).ToString();
		}
	}
}
