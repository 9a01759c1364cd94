/*
 * Builds the home screen: on awake it adds a coin balance under sp_top and wires the buttons, and
 * on start it fills in level and experience and may open the sign-in calendar by itself. The shop,
 * draw and sign-in buttons each hide this panel and create their own panel on the Canvas. The shop
 * and sign-in panels get OnPanelClose as their close callback, which shows this panel again and
 * refreshes it. The draw panel is handed this panel itself instead.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The home screen: level, experience and gold, and the buttons that open the shop, the lucky
/// draw and the sign-in calendar, and start a round.
/// </summary>
public class HomePanel : EffectWidget
{
	/// <summary>
	/// Passed on to the shop panel when it opens.
	/// </summary>
	public PlayerActor sPlayerActor;

	/// <summary>
	/// Set by the creator's callback; HomeMode makes it switch the scene to a round.
	/// </summary>
	public ED_Void ED_OnClickPlay;

	//每次启动只自动弹一次签到
	private static bool sIsAutoSignIn;

	private GameObject sp_drawNew;

	protected override void SuperOnAwake()
	{
		// The GoldPanel counts up or down to the balance by itself, so this panel never sets gold
		// text.
		GoldPanel.Create(MTUtils.FindGameObject(gameObject, "sp_top"));
		sp_drawNew = MTUtils.FindGameObject(gameObject, "sp_drawNew");
		MTUtils.FindComponent<Button>(gameObject, "Btn_Play").onClick.AddListener(() => ED_OnClickPlay?.Invoke());
		MTUtils.FindComponent<Button>(gameObject, "Btn_Shop").onClick.AddListener(OnClickShop);
		MTUtils.FindComponent<Button>(gameObject, "Btn_Draw").onClick.AddListener(OnClickDraw);
		MTUtils.FindComponent<Button>(gameObject, "Btn_SignIn").onClick.AddListener(OnClickSignIn);
	}

	protected override void SuperOnStart()
	{
		UpdateShow();
		// The static flag outlives this panel, so the calendar opens by itself at most once per
		// run. It opens only when sign-in is enabled and today is not signed.
		if (!sIsAutoSignIn && GameArchives.isOpen_Signin && !IsSignInToday())
		{
			// Set before opening, so the panel created by OnClickSignIn cannot trigger it again.
			sIsAutoSignIn = true;
			OnClickSignIn();
		}
	}

	/// <summary>
	/// 等级与经验进度
	/// </summary>
	public void UpdateShow()
	{
		ExpTemplate ep = GameArchives.GetExpTemp();
		MTUtils.FindComponent<Text>(gameObject, "tx_level").text = "Lv." + ep.Level;
		MTUtils.FindComponent<Text>(gameObject, "tx_exp").text = GameArchives.PlayerExp + "/" + ep.MaxExp;
		MTUtils.FindComponent<Image>(gameObject, "sp_exp").fillAmount = GameArchives.GetExpProgress();
		CheckGashaponNew();
	}

	/// <summary>
	/// 可以抽奖时显示提示
	/// </summary>
	public void CheckGashaponNew()
	{
		// The draw hint shows with at least 200 coins, or when the draw's reward video is not
		// cooling down.
		sp_drawNew.SetActive(GameArchives.GoldCount >= 200 || !GameArchives.Inst.IsRewardVideoCD("draw"));
	}

	// Same dates as SignInPanel keeps.
	private bool IsSignInToday()
	{
		// Day of year and year are compared separately against the saved values. With no saved
		// keys both read 0, and since DayOfYear is at least 1 the result is false.
		return DateTime.Now.DayOfYear <= PlayerPrefs.GetInt("GA-SignInDate", 0) && DateTime.Now.Year <= PlayerPrefs.GetInt("GA-SignInYear", 0);
	}

	private void OnClickShop()
	{
		// Hidden rather than destroyed, so OnPanelClose can show it again with its listeners
		// intact.
		gameObject.SetActive(false);
		PanelManager.Create<ShopPanel>("UI/Prefabs/ShopPanel", GameObject.Find("Canvas"), panel =>
		{
			panel.sPlayerActor = sPlayerActor;
			panel.ED_OnClickClose = OnPanelClose;
		});
	}

	private void OnClickDraw()
	{
		gameObject.SetActive(false);
		// The draw panel gets no close callback; it receives this panel to call back into.
		PanelManager.Create<DrawPanel>("UI/Prefabs/DrawPanel", GameObject.Find("Canvas"), panel => panel.homePanel = this);
	}

	private void OnClickSignIn()
	{
		gameObject.SetActive(false);
		PanelManager.Create<SignInPanel>("UI/Prefabs/SignInPanel", GameObject.Find("Canvas"), panel => panel.ED_OnClickClose = OnPanelClose);
	}

	private void OnPanelClose()
	{
		gameObject.SetActive(true);
		UpdateShow();
	}
}
