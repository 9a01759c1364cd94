/*
 * Handles a coin that pops out of a blast and is then collected. Popup throws it with physics on
 * and records it in Lis_PopupGold, while the delayed overload drops it and tries PickupGold later.
 * Collection takes one of three paths: RecycleToPlayer starts a pull that Update finishes near the
 * target, PickupGold counts the coin and floats it away before recycling, and RecycleObj returns
 * it without counting. IsRecycle stays set from the first of these until the next Popup, so a coin
 * is counted at most once per popup.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class PopupGold : MonoBehaviour
{
    /// <summary>
    /// Holds coins added by the thrown Popup; the pull path in Update removes a coin when it
    /// collects it.
    /// </summary>
    public static List<PopupGold> Lis_PopupGold = new List<PopupGold>();
    public Rigidbody sRigidbody;

    public Collider sCollider;

    public Vector3 throwForce = new Vector3(3, 4, 0.0f);

    public bool IsRecycle = false;

    private bool IsMoveToPoint;

    private Transform ToPoint;

    private void Start()
    {
    }

    public void Popup(Vector3 startPos)
    {
        Lis_PopupGold.Add(this);
        IsRecycle = false;
        sRigidbody.useGravity = true;
        sCollider.enabled = true;
        transform.parent = null;
        transform.position = startPos + new Vector3(0f, 2f, 0f);
        // Example: throwForce (3, 4, 0), rotated by a random yaw and scaled by 0.5 to 1, gives 1.5
        // to 3 horizontal speed and 2 to 4 upward speed.
        sRigidbody.velocity = Quaternion.AngleAxis(Random.Range(0, 360), Vector3.up) * throwForce * Random.Range(0.5f, 1f);
    }

    public void Popup(Vector3 startPos, float delyTime)
    {
        IsRecycle = false;
        sRigidbody.useGravity = true;
        sCollider.enabled = true;
        transform.parent = null;
        transform.position = startPos + new Vector3(0f, 2f, 0f);
        // No throw here: the coin falls from 2 units above startPos, and PickupGold after the
        // delay does nothing if the coin hasn't settled yet.
        Invoke("PickupGold", delyTime);
    }

    public void RecycleObj(bool isPlayEf)
    {
        IsRecycle = true;
        Singleton<PoolManager>.Instance.RecycleObj(gameObject);
    }

    public bool RecycleObj()
    {
        if (IsRecycle)
        {
            return false;
        }
        if (!IsGrounded())
        {
            return false;
        }
        transform.parent = null;
        IsRecycle = true;
        PlayEffect();
        Singleton<PoolManager>.Instance.RecycleObj(gameObject);
        return true;
    }

    /// <summary>
    /// Starts the fly-to-player pull. The collider is off on the way, and Update counts and
    /// recycles the coin when it arrives.
    /// </summary>
    public void RecycleToPlayer(Transform player)
    {
        if (IsRecycle)
        {
            return;
        }
        // Drops tweens registered with this GameObject as id, such as the float started by
        // PickupGold.
        DOTween.Kill(gameObject);
        sCollider.enabled = false;
        sRigidbody.useGravity = false;

        SampleSound2D.Play3DEffect(gameObject, "gold");

        ToPoint = player;

        IsMoveToPoint = true;
    }

    private void Update()
    {
        if (IsMoveToPoint)
        {
            // Random.Range(3, 6) gives 3 to 5, so each frame closes that many times deltaTime of
            // the gap; the coin is counted once it comes within 1 unit.
            transform.position = Vector3.Lerp(transform.position, ToPoint.position, Time.deltaTime * Random.Range(3, 6));
            if (Vector3.Distance(transform.position, ToPoint.position) < 1f)
            {
                if (!IsRecycle)
                {
                    Lis_PopupGold.Remove(this);
                    GameArchives.s_currentLevelCollectCoin++;
                    PlayEffect();
                    IsMoveToPoint = false;
                    IsRecycle = true;
                    Singleton<PoolManager>.Instance.RecycleObj(gameObject);
                }
            }
        }
    }

    public bool PickupGold()
    {
        if (IsRecycle)
        {
            return false;
        }
        if (!IsGrounded())
        {
            return false;
        }
        GameArchives.s_currentLevelCollectCoin++;
        SampleSound2D.Play3DEffect(gameObject, "gold");
        PlayEffect();
        DOTween.Kill(gameObject);
        IsRecycle = true;
        sRigidbody.useGravity = false;
        sCollider.enabled = false;
        // Parented to the camera so the shrink and 3-unit rise move with the view; the coin is
        // unparented before recycling.
        transform.parent = Camera.main.transform;
        transform.DOScale(Vector3.zero, 1f);
        transform.DOBlendableMoveBy(new Vector3(0f, 3f, 0f), 1f).OnComplete(delegate
        {
            transform.parent = null;
            Singleton<PoolManager>.Instance.RecycleObj(gameObject);
        }).SetEase(Ease.Linear).SetId(gameObject);
        transform.Find("shadowRoot").gameObject.SetActive(false);
        return true;
    }

    private void PlayEffect()
    {
        ParticleSystem ps = Singleton<PoolManager>.Instance.CreatePool("gold/gold02", PoolType.Effect, null).GetComponent<ParticleSystem>();
        ps.Play();
        ps.transform.position = transform.position;
        Singleton<PoolManager>.Instance.RecyclePool(2f, ps.gameObject, true);
    }

    private bool IsGrounded()
    {
        if (sRigidbody)
        {
            Vector3 velocity = sRigidbody.velocity;
            if (velocity.magnitude < 0.5f && Physics.Raycast(new Ray(transform.position, Vector3.down), out RaycastHit _, 0.33f, 5888))
            {
                return true;
            }

        }
        return false;
    }
}
