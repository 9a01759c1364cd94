/*
 * Shop screen for previewing, buying and equipping character models (ItemType 1) and bomb effects
 * (other types). SuperOnAwake takes a preview platform from the pool, splits ShopTemplate entries
 * into actor and effect lists, counts unlocked actors and picks the current item, preferring an
 * active trial. SuperOnStart moves the player onto the platform, sets the camera and builds two
 * scroll lists, whose items call back into OnSelectSkin, OnClickUse and OnClickBuy. SelectTemp
 * holds the previewed item and drives item highlighting, the camera and the repeating bomb
 * preview. OnClickClose restores the player and camera, returns the platform and plays "close",
 * whose EndClose event raises ED_OnClickClose and destroys the panel.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
public class ShopPanel : EffectWidget
{
	public PlayerActor sPlayerActor;

	public ED_Void ED_OnClickClose;

	private Animator sAnimator;

	private Animator sAn_PreviewPlatform;

	private CameraMove sCameraMove;

	/// <summary>
	/// Player transform state saved in SuperOnStart and restored in OnClickClose.
	/// </summary>
	private Transform OldParent;

	private Vector3 OldPos;

	private Vector3 OldRot;

	private GameObject PreviewPlatform;

	private GameObject ModelParent;

	private GameObject bomb;

	private GameObject player;

	private List<ShopTemplate> Lis_ActorTemp = new List<ShopTemplate>();

	private List<ShopTemplate> Lis_EffectTemp = new List<ShopTemplate>();

	/// <summary>
	/// Keyed by the modelIndex of each instantiated view item. The Update handlers bind whichever
	/// dataIndex that item currently shows.
	/// </summary>
	private Dictionary<int, CommodityItem> mDic_ActorCommodityItem = new Dictionary<int, CommodityItem>();

	private Dictionary<int, CommodityItem> mDic_EffectCommodityItem = new Dictionary<int, CommodityItem>();

	private CommodityItem Model_Commodity;

	private ListScrollRect ActorContent;

	private ListScrollRect EffectContent;

	private RectTransform select_Actor;

	private RectTransform select_Effect;

	private RectTransform attribute;

	private Text tx_move;

	private Text tx_radius;

	private Text tx_time;

	private Text tx_actor;

	private UGUISlider slider_move;

	private UGUISlider slider_radius;

	private UGUISlider slider_time;

	private UGUISlider slider_actor;

	/// <summary>
	/// Number of unlocked actor entries. It is recomputed by UpdateCount after purchases.
	/// </summary>
	private int UnclockActorCount;

	private GameObject actorNewGo;

	private GameObject effectNewGo;

	private ShopTemplate SelectTemp;

	protected override void SuperOnAwake()
	{
		PreviewPlatform = Singleton<PoolManager>.Instance.CreatePool("PreviewPlatform", PoolType.Bomm, null);
		ModelParent = MTUtils.FindGameObjectByName(PreviewPlatform, "Model");
		bomb = MTUtils.FindGameObjectByName(ModelParent, "bomb");
		player = MTUtils.FindGameObjectByName(ModelParent, "player");
		sAn_PreviewPlatform = PreviewPlatform.GetComponent<Animator>();
		sAnimator = gameObject.GetComponent<Animator>();
		Model_Commodity = MTUtils.FindComponent<CommodityItem>(gameObject, "Item");
		Model_Commodity.gameObject.SetActive(false);
		ActorContent = MTUtils.FindComponent<ListScrollRect>(gameObject, "ActorContent");
		EffectContent = MTUtils.FindComponent<ListScrollRect>(gameObject, "EffectContent");
		MTUtils.FindComponent<Button>(gameObject, "Btn_Actor").onClick.AddListener(OnClickActor);
		MTUtils.FindComponent<Button>(gameObject, "Btn_Effect").onClick.AddListener(OnClickEffect);
		MTUtils.FindComponent<Button>(gameObject, "Btn_Close").onClick.AddListener(OnClickClose);
		select_Actor = MTUtils.FindComponent<RectTransform>(gameObject, "select_Actor");
		select_Effect = MTUtils.FindComponent<RectTransform>(gameObject, "select_Effect");
		actorNewGo = MTUtils.FindGameObject(gameObject, "new_Actor");
		effectNewGo = MTUtils.FindGameObject(gameObject, "new_Effect");
		attribute = MTUtils.FindComponent<RectTransform>(gameObject, "attribute");
		slider_move = MTUtils.FindComponent<UGUISlider>(gameObject, "slider_move");
		slider_radius = MTUtils.FindComponent<UGUISlider>(gameObject, "slider_radius");
		slider_time = MTUtils.FindComponent<UGUISlider>(gameObject, "slider_time");
		tx_move = MTUtils.FindComponent<Text>(gameObject, "tx_move");
		tx_radius = MTUtils.FindComponent<Text>(gameObject, "tx_radius");
		tx_time = MTUtils.FindComponent<Text>(gameObject, "tx_time");
		slider_actor = MTUtils.FindComponent<UGUISlider>(gameObject, "slider_actor");
		tx_actor = MTUtils.FindComponent<Text>(gameObject, "tx_actor");
		GoldPanel.Create(attribute.transform.parent.gameObject);
		List<ShopTemplate> list = ShopTemplate.Lis();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].ItemType == 1)
			{
				ActorTemplate actorTemplate = ActorTemplate.Tem(list[i].ModelName);
				if (GameArchives.IsUnclockObj(actorTemplate.ModelName))
				{
					UnclockActorCount++;
				}
				// While a trial is active, the trial model is matched against the resolved
				// ActorTemplate name. Otherwise the owned PlayerModelKey is compared with the shop
				// entry's ModelName directly.
				if (GameArchives.IsProbationPlayer)
				{
					if (GameArchives.PlayerProbationModelKey == actorTemplate.ModelName)
					{
						SelectTemp = list[i];
					}
				}
				else if (GameArchives.PlayerModelKey == list[i].ModelName)
				{
					SelectTemp = list[i];
				}
				Lis_ActorTemp.Add(list[i]);
			}
			else
			{
				Lis_EffectTemp.Add(list[i]);
			}
		}
		// Called from the "close" animation, so the panel is destroyed only after that animation
		// reaches its event.
		gameObject.GetComponent<UGUIAnimationEvent>().SetCallBackEvent("EndClose", EndClose);
	}

	protected override void SuperOnStart()
	{
		PreviewPlatform.transform.position = sPlayerActor.transform.position;
		// Fill fraction of unlocked actors. For example, 3 of 12 gives 0.25 and the text "3/12".
		slider_actor.TweenAdd(UnclockActorCount * 1f / Lis_ActorTemp.Count);
		tx_actor.text = UnclockActorCount + "/" + Lis_ActorTemp.Count;
		// The update handlers are subscribed before the lists are built.
		ActorContent.ED_UpdateItem += ActorUpdateItemInfo;
		ActorContent.ListViewTranCount(Lis_ActorTemp.Count, ActorInstantiateItem);
		EffectContent.ED_UpdateItem += EffectUpdateItemInfo;
		EffectContent.ListViewTranCount(Lis_EffectTemp.Count, EffectInstantiateItem);
		OldParent = sPlayerActor.transform.parent;
		OldPos = sPlayerActor.transform.position;
		OldRot = sPlayerActor.transform.eulerAngles;
		// The player is parented at local origin under the platform's "player" node, so it is
		// shown on the preview platform.
		sPlayerActor.transform.parent = player.transform;
		sPlayerActor.transform.localPosition = Vector3.zero;
		sCameraMove = GameObject.Find("Camera").GetComponent<CameraMove>();
		sCameraMove.TargetOffset = new Vector3(0f, -1.5f, 0f);
		sCameraMove.Height = 2.5f;
		sCameraMove.Distance = 4f;
		sCameraMove.SmoothFactor = 3f;
		// Opens the actor tab with the current or trial model selected.
		OnClickActor();
	}

	/// <summary>
	/// Rescans the whole ShopTemplate list. Actor items receive it as ED_OnUpdateCount, and
	/// OnClickBuy calls it after an actor purchase.
	/// </summary>
	private void UpdateCount()
	{
		UnclockActorCount = 0;
		List<ShopTemplate> list = ShopTemplate.Lis();
		for (int i = 0; i < list.Count; i++)
		{
			if (list[i].ItemType == 1 && GameArchives.IsUnclockObj(ActorTemplate.Tem(list[i].ModelName).ModelName))
			{
				UnclockActorCount++;
			}
		}
		slider_actor.TweenAdd(UnclockActorCount * 1f / Lis_ActorTemp.Count);
		tx_actor.text = UnclockActorCount + "/" + Lis_ActorTemp.Count;
	}

	private Transform ActorInstantiateItem(int modelIndex, int dataIndex)
	{
		CommodityItem commodityItem = UnityEngine.Object.Instantiate(Model_Commodity, ActorContent.transform);
		commodityItem.ED_OnClickSelect = OnSelectSkin;
		commodityItem.ED_OnClickUse = OnClickUse;
		commodityItem.ED_OnClickBuy = OnClickBuy;
		commodityItem.ED_OnUpdateCount = UpdateCount;
		commodityItem.name = "Actor_" + dataIndex;
		// Dictionary.Add throws on a repeated key, so each modelIndex must be instantiated only
		// once.
		mDic_ActorCommodityItem.Add(modelIndex, commodityItem);
		return commodityItem.transform;
	}

	private void ActorUpdateItemInfo(int modelIndex, int dataIndex)
	{
		if (mDic_ActorCommodityItem.ContainsKey(modelIndex) && Lis_ActorTemp.Count > dataIndex)
		{
			mDic_ActorCommodityItem[modelIndex].SetShopData = Lis_ActorTemp[dataIndex];
			// Only the item whose key matches SelectTemp is highlighted.
			mDic_ActorCommodityItem[modelIndex].IsSelect = SelectTemp.key == Lis_ActorTemp[dataIndex].key;
		}
	}

	private Transform EffectInstantiateItem(int modelIndex, int dataIndex)
	{
		// Effect items get no ED_OnUpdateCount, because the counter tracks actors only.
		CommodityItem commodityItem = UnityEngine.Object.Instantiate(Model_Commodity, EffectContent.transform);
		commodityItem.ED_OnClickSelect = OnSelectSkin;
		commodityItem.ED_OnClickUse = OnClickUse;
		commodityItem.ED_OnClickBuy = OnClickBuy;
		commodityItem.name = "Effect_" + dataIndex;
		mDic_EffectCommodityItem.Add(modelIndex, commodityItem);
		return commodityItem.transform;
	}

	private void EffectUpdateItemInfo(int modelIndex, int dataIndex)
	{
		if (mDic_EffectCommodityItem.ContainsKey(modelIndex) && Lis_EffectTemp.Count > dataIndex)
		{
			mDic_EffectCommodityItem[modelIndex].SetShopData = Lis_EffectTemp[dataIndex];
			mDic_EffectCommodityItem[modelIndex].IsSelect = SelectTemp.key == Lis_EffectTemp[dataIndex].key;
		}
	}

	private void OnClickEffect()
	{
		// While an effect trial is active, only the trial effect can be selected. The owned
		// BombEffectKey is reached only when there is no trial, and if no entry matches,
		// SelectTemp is left unchanged.
		for (int i = 0; i < Lis_EffectTemp.Count; i++)
		{
			if (GameArchives.IsProbationBomb)
			{
				if (GameArchives.BombProbationEffectKey != Lis_EffectTemp[i].ModelName)
				{
					continue;
				}
				OnSelectSkin(Lis_EffectTemp[i]);
				break;
			}
			if (GameArchives.BombEffectKey == Lis_EffectTemp[i].ModelName)
			{
				OnSelectSkin(Lis_EffectTemp[i]);
				break;
			}
		}
		ActorContent.mScrollRect.gameObject.SetActive(false);
		EffectContent.mScrollRect.gameObject.SetActive(true);
		select_Actor.gameObject.SetActive(false);
		select_Effect.gameObject.SetActive(true);
	}

	private void OnClickActor()
	{
		// Same rule as OnClickEffect: a trial model, matched through ActorTemplate, takes priority
		// over the owned PlayerModelKey.
		for (int i = 0; i < Lis_ActorTemp.Count; i++)
		{
			if (GameArchives.IsProbationPlayer)
			{
				if (GameArchives.PlayerProbationModelKey != ActorTemplate.Tem(Lis_ActorTemp[i].ModelName).ModelName)
				{
					continue;
				}
				OnSelectSkin(Lis_ActorTemp[i]);
				break;
			}
			if (GameArchives.PlayerModelKey == Lis_ActorTemp[i].ModelName)
			{
				OnSelectSkin(Lis_ActorTemp[i]);
				break;
			}
		}
		ActorContent.mScrollRect.gameObject.SetActive(true);
		EffectContent.mScrollRect.gameObject.SetActive(false);
		select_Actor.gameObject.SetActive(true);
		select_Effect.gameObject.SetActive(false);
	}

	/// <summary>
	/// Previews an item without equipping it. It first stops any repeating bomb preview, so
	/// switching to an actor does not keep spawning bombs.
	/// </summary>
	private void OnSelectSkin(ShopTemplate temp)
	{
		SelectTemp = temp;
		if (IsInvoking("PlayBombEffect"))
		{
			CancelInvoke("PlayBombEffect");
		}
		if (temp.ItemType == 1)
		{
			if (!attribute.gameObject.activeSelf)
			{
				attribute.gameObject.SetActive(true);
			}
			// Restarts the platform's "rot" animation from its first frame.
			sAn_PreviewPlatform.Play("rot", 0, 0f);
			sCameraMove.TargetOffset = new Vector3(0f, -1.7f, 0f);
			sCameraMove.Height = 3f;
			sCameraMove.Distance = 4.5f;
			bomb.gameObject.SetActive(false);
			player.gameObject.SetActive(true);
			ActorTemplate actorTemplate = ActorTemplate.Tem(temp.ModelName);
			RefreshNew(actorTemplate.ModelName);
			SelectActor(actorTemplate);
			SampleSound2D.PlayEffect("hero");
			bool isunclock;
			// needEvent is false because this is only a preview. OnClickUse and OnClickBuy pass
			// true.
			sPlayerActor.ChangeModel(actorTemplate.ModelName, out isunclock, needEvent: false);
			sPlayerActor.ChangeColor(GameArchives.PlayerColor);
			ActorContent.UpdateShow();
			// Random.Range(0, 10) yields 0..9, so values 6..9 (4 of 10) play "Idle" and the rest
			// play "Happy".
			sPlayerActor._animator.Play((UnityEngine.Random.Range(0, 10) > 5) ? "Idle" : "Happy");
		}
		else
		{
			// SelectTemp was just set to temp, so this clears the new-unlock mark for the selected
			// effect.
			RefreshNew(SelectTemp.ModelName);
			sCameraMove.TargetOffset = new Vector3(0f, -5.6f, 0f);
			sCameraMove.Height = 11f;
			sCameraMove.Distance = 11f;
			if (attribute.gameObject.activeSelf)
			{
				attribute.gameObject.SetActive(false);
			}
			bomb.gameObject.SetActive(true);
			player.gameObject.SetActive(false);
			// Spawns the first preview bomb immediately and then every 2 seconds, until
			// OnSelectSkin or OnClickClose cancels it.
			InvokeRepeating("PlayBombEffect", 0f, 2f);
			EffectContent.UpdateShow();
		}
	}

	/// <summary>
	/// Equips the item. Actors go through ChangeModel with its event raised, and effects through
	/// SetSelectBombEffect.
	/// </summary>
	private void OnClickUse(ShopTemplate temp)
	{
		if (temp.ItemType == 1)
		{
			ActorTemplate actorTemplate = ActorTemplate.Tem(temp.ModelName);
			bool isunclock;
			sPlayerActor.ChangeModel(actorTemplate.ModelName, out isunclock, needEvent: true);
			sPlayerActor.ChangeColor(GameArchives.PlayerColor);
			ActorContent.UpdateShow();
		}
		else
		{
			// The effect list is refreshed afterwards so its items can show the new in-use state.
			GameArchives.SetSelectBombEffect(temp.ModelName);
			EffectContent.UpdateShow();
		}
	}

	/// <summary>
	/// Buys when gold is at least Price, unlocking with "3" for actors and "4" for effects, and
	/// then deducts the price. For example, 500 gold for a 300 item unlocks it and calls
	/// UseGold(300, 1). 200 gold only shows the tip.
	/// </summary>
	private void OnClickBuy(ShopTemplate temp)
	{
		if (GameArchives.GoldCount >= temp.Price)
		{
			if (temp.ItemType == 1)
			{
				ActorTemplate actorTemplate = ActorTemplate.Tem(temp.ModelName);
				GameArchives.ShopUnclock("3", actorTemplate.ModelName);
				bool isunclock;
				sPlayerActor.ChangeModel(actorTemplate.ModelName, out isunclock, needEvent: true);
				sPlayerActor.ChangeColor(GameArchives.PlayerColor);
				ActorContent.UpdateShow();
				UpdateCount();
			}
			else
			{
				GameArchives.ShopUnclock("4", temp.ModelName);
				EffectContent.UpdateShow();
			}
			// Gold is deducted after the unlock, and only on the affordable branch.
			GameArchives.UseGold(temp.Price, 1);
		}
		else
		{
			PopupTipsPanel.PopupTips(StringTemplate.Tem("@1034").text);
		}
	}

	private void OnClickClose()
	{
		// Removes the preview bombs that PlayBombEffect parented under the bomb node.
		for (int i = 0; i < bomb.transform.childCount; i++)
		{
			UnityEngine.Object.Destroy(bomb.transform.GetChild(i).gameObject);
		}
		if (IsInvoking("PlayBombEffect"))
		{
			CancelInvoke("PlayBombEffect");
		}
		sCameraMove.TargetOffset = Vector3.zero;
		sCameraMove.Height = 1.2f;
		sCameraMove.Distance = 3f;
		sCameraMove.SmoothFactor = 10f;
		sPlayerActor._animator.Play("Idle");
		sPlayerActor.transform.parent = OldParent;
		sPlayerActor.transform.position = OldPos;
		sPlayerActor.transform.eulerAngles = OldRot;
		Singleton<PoolManager>.Instance.RecycleObj(PreviewPlatform.gameObject);
		// Returns the player to the trial model if one is active, otherwise to the saved
		// PlayerModel.
		if (GameArchives.IsProbationPlayer)
		{
			bool isunclock;
			sPlayerActor.ChangeModel(GameArchives.PlayerProbationModelKey, out isunclock, needEvent: true);
		}
		else
		{
			sPlayerActor.ChangeModel(out var _, GameArchives.PlayerModel);
		}
		sPlayerActor.ChangeColor(GameArchives.PlayerColor);
		// EndClose runs when this animation fires its "EndClose" event.
		sAnimator.Play("close");
	}

	private void EndClose()
	{
		// Notifies the owner before the panel is destroyed.
		ED_OnClickClose?.Invoke();
		DirectDestroy();
	}

	/// <summary>
	/// Stats are shown as value*100 out of 100. For example, MoveSpeed 0.75 shows "75/100", and the
	/// slider is tweened to 0.75.
	/// </summary>
	private void SelectActor(ActorTemplate temp)
	{
		slider_move.TweenAdd(temp.MoveSpeed, null, Ease.InOutSine);
		slider_radius.TweenAdd(temp.BombDistance, null, Ease.InOutSine);
		slider_time.TweenAdd(temp.BombTime, null, Ease.InOutSine);
		tx_move.text = Mathf.RoundToInt(temp.MoveSpeed * 100f) + "/100";
		tx_radius.text = Mathf.RoundToInt(temp.BombDistance * 100f) + "/100";
		tx_time.text = Mathf.RoundToInt(temp.BombTime * 100f) + "/100";
	}

	private void PlayBombEffect()
	{
		// Spawns only while an ItemType 2 entry is selected. The effect name is
		// "explosions/e_bomb_0_" plus its ModelName, and the bomb is placed 3 units above the bomb
		// node.
		if (SelectTemp.ItemType == 2)
		{
			Bomm previewBomb = Singleton<PoolManager>.Instance.CreatePool("Bomb_0", PoolType.Bomm, bomb).GetComponent<Bomm>();
			previewBomb._isShop = true;
			previewBomb._effectName = "explosions/e_bomb_0_" + SelectTemp.ModelName;
			previewBomb.TransState(BommStateType.Birth);
			previewBomb.transform.position = bomb.transform.position + new Vector3(0f, 3f, 0f);
		}
	}

	/// <summary>
	/// Clears the given item from all three new-unlock lists and then updates the tab badges. Both
	/// badges are hidden when the general list is empty. Otherwise each badge follows its own list,
	/// so an empty actor list hides only the actor badge.
	/// </summary>
	private void RefreshNew(string useItem = "")
	{
		if (!string.IsNullOrEmpty(useItem))
		{
			GameArchives.newUnlockItemList.Remove(useItem);
			GameArchives.newUnlockActorList.Remove(useItem);
			GameArchives.newUnlockEffectList.Remove(useItem);
		}
		if (GameArchives.newUnlockItemList.Count == 0)
		{
			actorNewGo.SetActive(false);
			effectNewGo.SetActive(false);
			return;
		}
		if (GameArchives.newUnlockActorList.Count > 0)
		{
			actorNewGo.SetActive(true);
		}
		else
		{
			actorNewGo.SetActive(false);
		}
		if (GameArchives.newUnlockEffectList.Count > 0)
		{
			effectNewGo.SetActive(true);
		}
		else
		{
			effectNewGo.SetActive(false);
		}
	}
}
