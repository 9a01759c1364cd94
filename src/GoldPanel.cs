using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The coin balance shown on a panel; it counts up or down to GameArchives.GoldCount whenever that
/// changes.
/// </summary>
public class GoldPanel : MonoBehaviour
{
	private static List<GoldPanel> sLis_GoldPanel = new List<GoldPanel>();

	// The newest live balance; GemFlyPanel flies coins to its image.
	public static GoldPanel Instance
	{
		get { return sLis_GoldPanel.Count > 0 ? sLis_GoldPanel[sLis_GoldPanel.Count - 1] : null; }
	}

	public Image image;

	private Text tx_gold;

	private int mGold;

	private float mAniTime;

	public static GoldPanel Create(GameObject parent)
	{
		return MTUtils.InstantiateDump("UI/Prefabs/GoldPanel", parent).AddComponent<GoldPanel>();
	}

	private void Awake()
	{
		image = MTUtils.FindComponent<Image>(gameObject, "sp_gold");
		tx_gold = MTUtils.FindComponent<Text>(gameObject, "tx_gold");
		mGold = GameArchives.GoldCount;
		tx_gold.text = mGold.ToString();
		sLis_GoldPanel.Add(this);
	}

	private void Update()
	{
		// One count-up at a time (AddNumberAni takes about a second), then on to the latest balance.
		mAniTime -= Time.deltaTime;
		if (mAniTime <= 0f && mGold != GameArchives.GoldCount)
		{
			mGold = GameArchives.GoldCount;
			GameArchives.AddNumberAni(tx_gold, mGold);
			mAniTime = 1.1f;
		}
	}

	private void OnDestroy()
	{
		sLis_GoldPanel.Remove(this);
	}
}
