/*
 * Sets up the game at startup and reacts to the app leaving and returning. Awake turns off logging
 * and stores itself as the shared instance. It then pulls remote settings, fixes frame rate and
 * quality, wires the sound callbacks, registers local notifications and opens the startup scene
 * through the loading scene. Focus and pause callbacks freeze or resume game time, schedule
 * reminders, log a background analytics event and may show an ad. Two bullet-time methods tween
 * Time.timeScale down and back, sharing one flag so slowdowns never overlap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.UI;
using DG.Tweening;

public class GameApplication : MTApplicationImp
{
	/// <summary>
	/// True from the start of a slowdown until the tween back to normal speed completes; both
	/// bullet-time methods ignore calls while it is set.
	/// </summary>
	private bool isBulletTime;
	
	public static string StartupScene = "GameScene";
	static GameApplication _instance = null;
	
	public static GameApplication Instance
	{
		get {
			// With no instance yet, AddComponent runs Awake on the new object, which stores it in
			// _instance, so later reads reuse it.
			return _instance != null?_instance:new GameObject().AddComponent<GameApplication>();
		}
	}
	
	protected override void Awake ()
	{
		Debug.unityLogger.logEnabled = false;
		_instance = this;
		base.Awake ();
		
		InitRRemoteSetting ();
		// Re-requests settings after two seconds and applies them directly, so the sign-in flag is
		// set even if the Updated event never fires.
		StartCoroutine (WaitToInitRemoteSetting ());
		
		Application.targetFrameRate = 60;
		QualitySettings.pixelLightCount = 5;
		QualitySettings.shadows = ShadowQuality.HardOnly;
		QualitySettings.shadowDistance = 50;
		
		SampleSound2D.OnKey2Audio = new SampleSound2D.EventKey2AudioInfo (Sound2DKey2AudioProxy.OnKey2Audio);
		SampleSound2D.OnKey2AudioNoParam = new SampleSound2D.EventKey2AudioInfoNoParam (Sound2DKey2AudioProxy.OnKey2AudioNoParam);
		
		Login ();
		
		Input.multiTouchEnabled = false;
		
		RegisterLocalNotification ();
		
		//登录界面首屏
		if (StartupScene != "")
		{
			LoadingScene.GotoScene (StartupScene, "LoadingScene");
		}
	}
	
	private void InitRRemoteSetting()
	{
		RemoteSettings.Updated += OnRemoteSettingsUpadated;
		RemoteSettings.ForceUpdate ();
	}

	static void OnRemoteSettingsUpadated()
	{
		GameArchives.isOpen_Signin = RemoteSettings.GetBool ("isopen_signin", true);
	}

	IEnumerator WaitToInitRemoteSetting()
	{
		yield return new WaitForSeconds (2);
		RemoteSettings.ForceUpdate();
		yield return null;
		OnRemoteSettingsUpadated ();
	}
	

	#region 进后台定义登录逻辑
	void OnApplicationFocus (bool isFocus)
	{
		ClearAllLocalNotifications ();
		
		//Focus: 锁屏/关闭消息中心 -> 解锁  或者 home 键退到后台，然后再切回来
		//不进入focus: 触发系统通知拉出消息中心，然后关闭消息中心
		if (!isFocus) {
			AddCommonLocalNotifications (MessageTemplate.Tem ("notify:nextday").text.text, MessageTemplate.Tem ("notify:thirdday").text.text, MessageTemplate.Tem ("notify:fourthday").text.text);
			Time.timeScale = 0;
		} else {
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Because pausing stamps s_last_show_ads_time, the ad interval checked on resume measures time
	/// spent away; with the default 60, a 90-second absence shows an ad and a 30-second one does
	/// not.
	/// </summary>
	void OnApplicationPause (bool pause)
	{
		if (pause) {
			//上一次展示广告的时间
			GameArchives.s_last_show_ads_time = DateTime.Now;

			//统计时长
			int gametime =  (int)(DateTime.Now - GameArchives.s_game_time).TotalSeconds;
			string key = "background";
			Dictionary<string, object> param = new Dictionary<string, object >();
			param.Add ("type", GameArchives.t_page_table_now);
			// The map name is reported only when the page value is 1 or 2; otherwise "-1" is sent.
			param.Add ("mapname", GameArchives.t_page_table_now==1 || GameArchives.t_page_table_now==2 ? GameArchives.t_play_map_name : "-1");
			param.Add ("time", gametime);
			param.Add ("starnum", GameArchives.OnLineGameTimes);
			UnityAnalyticsCustom (key, param);
			GameArchives.OnLineGameTimes = 0;

		} else {
			//来回的记录时间
			GameArchives.s_game_time = DateTime.Now;
			
			//展示全屏广告
			if(Instance.IsInterstitialAdAvailable() == true){
				if((DateTime.Now - GameArchives.s_last_show_ads_time).TotalSeconds >= RemoteSettings.GetInt("show_interstitial_ads_time", 60)){
					GameArchives.s_last_show_ads_time = DateTime.Now;
					Instance.ShowInterstitialAd();
					//统计
					string key = "interstitial";
					Dictionary<string, object> param = new Dictionary<string, object 	>();
					param.Add ("action", "start");
					param.Add ("from", "background");
					Instance.UnityAnalyticsCustom (key, param);
				}
			}
		}
	}

	#endregion
	
	public override void Login ()
	{
		

	}

	public void BulletTime ()
	{
		if (!isBulletTime) {
			// A roll above Probability cancels, so with 0.1 about one call in ten starts a
			// slowdown.
			if (UnityEngine.Random.Range (0f, 1f) > GameSetting.Instance.Probability)
				return;
			isBulletTime = true;
			// Eases timeScale to BulletTimeScale over 0.75 s, then back to 1 over another 0.75 s;
			// SetUpdate(true) runs both tweens on unscaled time so the slowdown doesn't slow them.
			DOTween.To (() => Time.timeScale, a => {
			    Time.timeScale = a;
			    // Scales the physics step with game speed: at 0.6 it becomes 0.012 s, so physics
			    // still steps about every 0.02 real seconds.
			    Time.fixedDeltaTime = 0.02f * (Time.timeScale);
			    }, GameSetting.Instance.BulletTimeScale, 0.75f)
				.OnComplete (() => {
					DOTween.To (() => Time.timeScale, a => {
					    Time.timeScale = a;
					    Time.fixedDeltaTime = 0.02f * (Time.timeScale);
					    }, 1.0f, 0.75f)
						.OnComplete (() => isBulletTime = false)
						.SetUpdate (true);
				})
				.SetUpdate (true);
		}
	}

	/// <summary>
	/// Same slowdown as BulletTime without the probability roll.
	/// </summary>
	public void BulletTimeHeavy ()
	{
		Debug.LogWarning ("BulletTimeHeavy");
		if (!isBulletTime) {
			isBulletTime = true;
			DOTween.To (() => Time.timeScale, a => {
			    Time.timeScale = a;
			    Time.fixedDeltaTime = 0.02f * (Time.timeScale);
			    
			    }, GameSetting.Instance.BulletTimeScale, 0.75f)
				.OnComplete (() => {
					DOTween.To (() => Time.timeScale, a => {
					    Time.timeScale = a;
					    Time.fixedDeltaTime = 0.02f * (Time.timeScale);
					    }, 1.0f, 0.75f)
						.OnComplete (() => isBulletTime = false)
						.SetUpdate (true);
				})
				.SetUpdate (true);
		}
	}
}
