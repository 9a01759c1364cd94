/*
 * Shows one row of a ranking list. Assigning SetRankData stores a WinPanel.RankData and writes its
 * name, best score and kill count into child Text components that Awake finds by name.
 */
using UnityEngine;
using UnityEngine.UI;
public class RankItem : MonoBehaviour
{
	private RawImage sp_NationalFlag;

	private Image sp_bg_01;

	private Image sp_bg_02;

	private Text tx_Ranking;

	private Text tx_Name;

	private Text tx_Score;

	private Text tx_Kills;

	private WinPanel.RankData mRankData;

	/// <summary>
	/// Readable despite its name. Every assignment also refreshes the displayed texts.
	/// </summary>
	public WinPanel.RankData SetRankData
	{
		get
		{
			return mRankData;
		}
		set
		{
			mRankData = value;
			UpdateShowData(mRankData);
		}
	}

	private void Awake()
	{
		tx_Ranking = MTUtils.FindComponent<Text>(gameObject, "tx_ranking");
		tx_Name = MTUtils.FindComponent<Text>(gameObject, "tx_name");
		tx_Score = MTUtils.FindComponent<Text>(gameObject, "tx_BestTime");
		tx_Kills = MTUtils.FindComponent<Text>(gameObject, "tx_Kills");
	}

	/// <summary>
	/// Re-applies data assigned before Start so it is written once the Text references from Awake
	/// exist.
	/// </summary>
	private void Start()
	{
		if (mRankData != null)
		{
			SetRankData = mRankData;
		}
	}

	private void UpdateShowData(WinPanel.RankData data)
	{
		tx_Name.text = data.Name;
		// MaxScore is assigned directly, so it is already a string. KillNum is converted.
		tx_Score.text = data.MaxScore;
		tx_Kills.text = data.KillNum.ToString();
	}
}
