/*
 * Plays a gold reward effect and credits the gold. On start it emits a particle burst, sized by
 * GoldCount, that flies to GoldPanel's image if that image exists. It then tweens a counter from 0
 * to GoldCount, adding each step to the archive, and destroys itself after 2.5 seconds. GoldFly
 * and GoldFly2 are other coin animations built from clones of the hidden "gold" template.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using DG.Tweening;

public class GemFlyPanel : EffectWidget
{
	public Transform ToPoint;
	/// <summary>
	/// In GoldFly3 a zero StartPoint keeps the particle prefab's own position; in GoldFly it is the
	/// centre the coins scatter around.
	/// </summary>
	public Vector2 StartPoint = Vector2.zero;
	public int GemCount;
	public int GoldCount;

	RectTransform gold;
	ParticleSystem goldParticleGo;
	Vector3[] corners;
	protected  override void SuperOnAwake()
	{
		gameObject.GetComponent<UGUIAnimationEvent>();
		gold = MTUtils.FindComponent<RectTransform>(gameObject, "gold");
		goldParticleGo = MTUtils.FindComponent<ParticleSystem>(gameObject, "goldParticle");
	}

	// Use this for initialization
	protected override void SuperOnStart()
	{
		// The particles target the image's transform, so they are skipped without it, but the gold
		// is still credited.
		if (GoldPanel.Instance.image != null)
		{
			GoldFly3();
		}
		// The template stays hidden, and the clones are shown one by one.
		gold.gameObject.SetActive(false);

		Add();

		// After 2500 ms the object is destroyed; the null checks cover a panel that was already
		// removed.
		Singleton<TimerManager>.Instance.DoOnce(2500, new Handler(() =>
        {	
			if (null != this && null != gameObject)
			{
				Destroy(gameObject);
			}
        }));
	}

	void Add()
	{
		// The tween yields whole numbers, and only the change since lastgold is added. With
		// GoldCount 10, steps at 3 and then 10 add 3 and 7, so the total always equals GoldCount;
		// with 0 nothing is added.
		int lastgold = 0;

		DOTween.To(() => 0, a => {
			if(a!=lastgold){
			GameArchives.AddGold(a - lastgold, 0);
			lastgold = a;
		}} , GoldCount, 1) 
				.SetEase(Ease.Linear)
				.SetDelay(1);
	}

	void GoldFly()
	{
		RectTransform goldTemp = Instantiate(gold, gold.transform.parent);

		RectTransform goldRect = goldTemp.GetComponent<RectTransform>();
		goldTemp.GetComponent<Animator>().speed = UnityEngine.Random.Range(0.4f, 1);
		// A single coin starts at zero, while more coins scatter up to 110 units around
		// StartPoint.
		if (GoldCount > 1)
		{
			goldRect.anchoredPosition = StartPoint + new Vector2(UnityEngine.Random.Range(-110f, 110f), UnityEngine.Random.Range(-110f, 110f));
		}
		else
		{
			goldRect.anchoredPosition = Vector2.zero;
		}
		// Both tweens wait 1 s and last a random 0 to 1 s; the clone is destroyed when the move
		// ends.
		goldTemp.transform.DOScale(Vector3.one * 0.5f, UnityEngine.Random.Range(0, 1f)).SetDelay(1);
		goldTemp.transform.DOMove(GoldPanel.Instance.image.transform.position, UnityEngine.Random.Range(0, 1f)).SetDelay(1).OnComplete(() =>
		{
			Destroy(goldTemp.gameObject);
		});
		goldTemp.gameObject.SetActive(true);
	}

	// 金币飞入动画
	void GoldFly2()
	{
		// 飞入金币个数限制
		int maxGoldCreateCount = 20;
		// At most 20 coins are made, whatever GoldCount is.
		for (int i = 0; i < GoldCount && i < maxGoldCreateCount; i++)
		{
			Vector3 targetAnchoredPos = (Vector2.zero + new Vector2(UnityEngine.Random.Range(-150f, 150f), UnityEngine.Random.Range(-150f, 150f)));
			RectTransform goldTemp = Instantiate(gold, gold.transform.parent);

			// 动画组
			Sequence goldSeq = DOTween.Sequence();
			// 延迟开始动作
			float delayTime = UnityEngine.Random.Range(0f, 0.3f);
			// Each coin starts up to 0.3 s late. The scale tween is inserted at time 0, so it runs
			// during that delay, before the jump out to a random point within 150 units and the
			// jump to the gold image.
			goldSeq.AppendInterval(delayTime);
			goldTemp.GetComponent<Animator>().enabled = false;
			goldTemp.localScale = Vector3.one * 0.5f;
			goldTemp.anchoredPosition = Vector2.zero;
			// 弹开动画
			goldSeq.Append(goldTemp.DOJumpAnchorPos(targetAnchoredPos, 1, 2, 0.5f));
			// 放大
			goldSeq.Insert(0, goldTemp.transform.DOScale(Vector3.one, 0.4f));
			// 飞入动画
			goldSeq.Append(goldTemp.DOJump(GoldPanel.Instance.image.transform.position, 0.5f, 1, UnityEngine.Random.Range(0.5f, 1f)));
			goldSeq.AppendCallback(() =>
			{

				Destroy(goldTemp.gameObject);
			});
			goldSeq.SetEase(Ease.OutCubic);
			goldTemp.gameObject.SetActive(true);
		}
	}

	void GoldFly3()
	{
		SampleSound2D.PlayEffect("gold_N");
		ParticleSystem goldParticle = Instantiate(goldParticleGo, gameObject.transform);
		if (!StartPoint.Equals(Vector2.zero))
		{
			goldParticle.transform.position = StartPoint;
		}
		ParticleSystem goldParticleTemp = goldParticle.GetComponent<ParticleSystem>();
		var goldParticleTempMain = goldParticleTemp.main;
		// Both the cap and the rate are GoldCount + 1, so 10 gold gives at most 11 particles,
		// emitted at 11 per second.
		goldParticleTempMain.maxParticles = GoldCount + 1;
		var emission = goldParticleTemp.emission;
		emission.rateOverTime = GoldCount + 1;
		if (GoldCount < 3)
		{
			// For fewer than 3 coins, prewarm starts the system as if one loop had already run, so
			// the few particles show at once.
			goldParticleTempMain.prewarm = true;
		}
		goldParticle.GetComponent<ParticleSystemTarget>().Target = GoldPanel.Instance.image.transform;
		goldParticle.gameObject.SetActive(true);
	}
}
