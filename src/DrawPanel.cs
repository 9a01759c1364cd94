/*
 * Runs a gashapon draw screen: on awake it wires the ad, gold and close buttons and binds named
 * animation events on the camera's "root" animator to sound and haptic callbacks. A draw is paid
 * for either by a finished rewarded ad, which starts a cooldown, or by 200 gold. StartDraw fetches
 * a result string from the archive, skins the egg by the string's last "_" field and plays the
 * wobble clip. The "OnDrawEnd" event then chains timed Invoke calls that open the egg, play rarity
 * sounds, show GiftPanel, return the machine and re-enable the buttons, with lotteryResult shared
 * along the way. A one-second repeating timer shows the ad cooldown and brings the ad button back
 * when it runs out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;
using System.Collections.Generic;

public class DrawPanel : EffectWidget
{
	Button btn_ads;
	Button btn_gold;
	Button btn_close;
	Animator ani_Gashapon;

	GoldPanel sGoldPanel;

	GameObject m_egg_outGo;
	MeshRenderer m_eggS;
	MeshRenderer m_eggX;
	Animator mEggoutAni;
	UGUIAnimationEvent animationEvent;

	public HomePanel homePanel;

	DateTime videoCDEndTime;
	GameObject mMaskGo;
	string video_cdStrFormat;
	Text tx_time;
	TimeSpan timeSpan;

	protected override void SuperOnAwake()
	{
		btn_ads = MTUtils.FindComponent<Button>(gameObject, "btn_ads");
		btn_ads.onClick.AddListener(OnVideoGet);

		btn_gold = MTUtils.FindComponent<Button>(gameObject, "btn_gold");
		btn_gold.onClick.AddListener(OnGoldGet);

		btn_close = MTUtils.FindComponent<Button>(gameObject, "btn_close");
		btn_close.onClick.AddListener(OnCloseClick);

		// The animator is looked up under a scene object named "Camera", so that object must exist
		// when this panel wakes.
		ani_Gashapon = MTUtils.FindComponent<Animator>(GameObject.Find("Camera"), "root");
		animationEvent = ani_Gashapon.gameObject.GetComponent<UGUIAnimationEvent>();
		// These keys must match the animation event names in the clips; OnDrawEnd starts the
		// reveal chain.
		animationEvent.SetCallBackEvent("OnDrawEnd", OnDrawEnd);
		animationEvent.SetCallBackEvent("DrawDropEffect1", DrawDropEffect1);
		animationEvent.SetCallBackEvent("DrawDropEffect2", DrawDropEffect2);
		animationEvent.SetCallBackEvent("DrawDropEffect3", DrawDropEffect3);
		animationEvent.SetCallBackEvent("DrawRollEffect", DrawRollEffect);
		animationEvent.SetCallBackEvent("DrawSwitchEffect", DrawSwitchEffect);

		m_egg_outGo = MTUtils.FindGameObject(ani_Gashapon.gameObject, "egg_out");
		mEggoutAni = MTUtils.FindComponent<Animator>(m_egg_outGo, "egg04");
		UGUIAnimationEvent mEggoutAniEvent = mEggoutAni.gameObject.GetComponent<UGUIAnimationEvent>();
		animationEvent.SetCallBackEvent("OpenEggEffect", OpenEggEffect);
		animationEvent.SetCallBackEvent("EggDropEffect", EggDropEffect);
		m_eggS = MTUtils.FindComponent<MeshRenderer>(m_egg_outGo, "eggS");
		m_eggX = MTUtils.FindComponent<MeshRenderer>(m_egg_outGo, "eggX");

		RectTransform sp_top = MTUtils.FindComponent<RectTransform>(gameObject, "sp_top");
		sGoldPanel = GoldPanel.Create(sp_top.gameObject);

		mMaskGo = MTUtils.FindGameObject(this.gameObject, "mask");
		tx_time = MTUtils.FindComponent<Text>(gameObject, "time");
		// With an empty prefix the countdown text is just "mm:ss".
		video_cdStrFormat = "";
		
		// If a cooldown is already running, this hides the ad button behind the mask and starts
		// the countdown.
		CheckIsVideoCD();

		// 200 is the same price that OnGoldGet and SetButtonEnable check, so all three must change
		// together.
		if (GameArchives.GoldCount < 200)
		{
			btn_gold.interactable = false;
		}
	}

	protected override void SuperOnStart()
	{
	}

	private void Start(){
	}

	void OnVideoGet()
	{
		if (GameApplication.Instance.IsIncentivizedAdAvailable())
		{
			// The cooldown is recorded before CheckIsVideoCD so the countdown starts at once, and
			// the panel is hidden by alpha 0 until DrawReturn restores it.
			GameApplication.Instance.ShowIncentivizedAd((b) =>
			{
				if (b)
				{
					GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>{{"action", "finish"}, {"from", "draw"}});
					// 记录广告播放时间
					GameArchives.Inst.SetRewardVideoCD("draw");
					CheckIsVideoCD();

					SetButtonEnable(false);
					GetComponent<CanvasGroup>().alpha = 0;
					StartDraw("video");
				}
				else
				{
					GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>{{"action", "fail"}, {"reason", "cancel"}, {"network", Application.internetReachability.ToString()} });
				}
			});
		}
		else
		{
			// With no ad ready, only a tip is shown and no draw starts.
			PopupTipsPanel.PopupTips(StringTemplate.Tem("@1041").text);
			GameApplication.Instance.UnityAnalyticsCustom("rewardedVideo", new Dictionary<string, object>{{"action", "fail"}, {"reason", "notready"}, {"network", Application.internetReachability.ToString()} });
		}
	}

	void OnGoldGet()
	{
		// The balance is checked again here because the button state can lag behind the gold
		// count.
		if(GameArchives.GoldCount >= 200)
		{
			GameArchives.UseGold(200, 1);
			// The buttons stay disabled for the whole draw, until DrawReturnEnd.
			SetButtonEnable(false);
			this.StartDraw("gold");
		}
	}

	void OnCloseClick()
	{
		// homePanel must be assigned by whoever opens this panel, or the lines below throw after
		// the fade starts.
		m_egg_outGo.SetActive(false);
		ani_Gashapon.Play("root_Close");

		FadeOutAndDestroy(null, 0.3f, Ease.Linear);
		
		homePanel.gameObject.SetActive(true);
		homePanel.CheckGashaponNew();
	}

	private string lotteryResult = "";

	/// <summary>
	/// 开抽奖
	/// </summary>
	/// <param name="type">抽奖方式 video,gold</param>
	void StartDraw(string type="")
	{
		// The result is kept in a field because EggOpenFinish reads it later; a result ending in
		// "_3" gives eggType "3" and the material "egg03", and a string without "_" is used whole.
		lotteryResult = GameArchives.Inst.GetLottertyResult();
		Debug.Log(lotteryResult);

		string[] sArray = lotteryResult.Split(new char[1] { '_' });//从范围中分割数据到数组中  
		string eggType = sArray[sArray.Length-1];//抽的奖励类型
		//设置蛋的材质球
		m_eggS.material = Resources.Load<Material>("Entities/Materials/draw/egg/egg0" + eggType);
		m_eggX.material = Resources.Load<Material>("Entities/Materials/draw/egg/egg0" + eggType);

		// The bound animation events fire during the camera animator's clips, and OnDrawEnd begins
		// the reveal.
		ani_Gashapon.Play("root_Wobbleanim");
		m_egg_outGo.SetActive(true);
		mEggoutAni.Play("eggIdle");

		GameApplication.Instance.UnityAnalyticsCustom("draw", new Dictionary<string, object>{{"from", type}, {"result", lotteryResult} });
	}

	/// <summary>
	/// 装蛋动画播放完毕
	/// </summary>
	void OnDrawEnd()
	{
		// Counting from this event, the egg contents appear after 0.5 s, the machine returns after
		// 2.5 s and the buttons come back after 3.0 s.
		mEggoutAni.Play("eggopen");
		Invoke("EggOpenFinish", 0.5f);
		Invoke("DrawReturn", 2.5f);
	}



	void EggOpenFinish()
	{
		// Any type other than "1" to "4" plays no sound but still opens the GiftPanel.
		string[] sArray = lotteryResult.Split(new char[1] { '_' });//从范围中分割数据到数组中  
		string eggType = sArray[sArray.Length-1];//抽的奖励类型
		//开出功能蛋
		if(eggType=="1" || eggType=="2")
		{
			SampleSound2D.PlayEffect("ordinaryGashapon");
		}
		else if(eggType=="3")
		{
			SampleSound2D.PlayEffect("rareGashapon");
			SampleSound2D.PlayEffect("Cheer");
		}
		else if(eggType=="4")
		{
			SampleSound2D.PlayEffect("epicGashapon");
			SampleSound2D.PlayEffect("Cheer");
		}

		// The GiftPanel is created under "Canvas" and gets the full result string in its setup
		// callback.
		PanelManager.Create<GiftPanel>("UI/Prefabs/GiftPanel", GameObject.Find("Canvas"), (panel)=>{
			panel.lotteryResultString = lotteryResult;
		}, PanelManager.CloseType.FadeIn, 0.9f, Ease.InOutSine, null, 0f);
	}

	void DrawReturn()
	{
		ani_Gashapon.Play("root_Returnanim");
		// This restores the alpha that the video path set to 0.
		GetComponent<CanvasGroup>().alpha = 1;
		Invoke("DrawReturnEnd", 0.5f);
	}

	void DrawReturnEnd()
	{
		SetButtonEnable(true);
	}

	void SetButtonEnable(bool enable)
	{
		// Each button needs the enable flag plus its own condition: no running ad cooldown, and at
		// least 200 gold.
		btn_ads.interactable = enable && !GameArchives.Inst.IsRewardVideoCD("draw");
		btn_gold.interactable = enable && !(GameArchives.GoldCount < 200);
		btn_close.interactable = enable;
	}

	void CheckIsVideoCD()
	{
		//检测是否处于广告倒计时中
		if(GameArchives.Inst.IsRewardVideoCD("draw")){
			// The end time is read once and the label is refreshed every second from now on.
			videoCDEndTime = GameArchives.Inst.GetRewardVideoCDEndTime("draw");
			UpdateCDTime();			
			InvokeRepeating("UpdateCDTime", 0, 1);
			
			mMaskGo.SetActive(true);
			btn_ads.gameObject.SetActive(false);
		}
	}

	void UpdateCDTime(){
		// Only the minute and second parts are shown; 90 seconds left reads "01:30".
		timeSpan = videoCDEndTime - DateTime.Now;
		tx_time.text = video_cdStrFormat + string.Format("{0:00}:{1:00}", timeSpan.Minutes, timeSpan.Seconds);
		// At expiry the timer stops and the mask is hidden.
		if(timeSpan.TotalSeconds <= 0)
		{
			CancelInvoke("UpdateCDTime");
			mMaskGo.SetActive(false);
			// Usable only when no draw is playing, as SetButtonEnable leaves the close button.
			btn_ads.interactable = btn_close.interactable;
			btn_ads.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// 摇蛋孵蛋的过程
	/// </summary>
	void OpenEggEffect(){
		SampleSound2D.PlayEffect("fraction");
	}

	void EggDropEffect(){
		SampleSound2D.PlayEffect("agg");
	}

	/// <summary>
	/// Each of these callbacks runs when the animation event of the same name fires; they play a
	/// sound, and some add a haptic pulse.
	/// </summary>
	void DrawDropEffect1(){
		Debug.Log("DrawDropEffect1");
		SampleSound2D.PlayEffect("d1");
	}

	void DrawDropEffect2(){
		Debug.Log("DrawDropEffect2");
		SampleSound2D.PlayEffect("d2");
		GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Heavy);
	}

	void DrawDropEffect3(){
		GameApplication.Instance.TapticImpact(MTApplication.TapticImpactType.Light);
	}
	void DrawRollEffect(){
		SampleSound2D.PlayEffect("Wobble");
	}
	void DrawSwitchEffect(){
		SampleSound2D.PlayEffect("switch");
	}

	
}
