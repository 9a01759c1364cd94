/*
 * Forwards physics contacts on this object to subscribers through delegate fields, passing the
 * collision or collider together with this component as the sender. mColliderType holds a tag that
 * subscribers can read from the sender.
 */
using UnityEngine;

public class ColliderMessage : MonoBehaviour
{
    /// <summary>
    /// 标签列表
    /// </summary>
    public enum ColliderType
    {
        /// <summary>
        /// 无标签
        /// </summary>
        None,
        /// <summary>
        /// 玩家
        /// </summary>
        Player,
        /// <summary>
        /// 全体人
        /// </summary>
        EveryMan,
        AIMan,
        /// <summary>
        /// 脚
        /// </summary>
        Heeler,
    }

    /// <summary>
    /// 传出碰撞物体
    /// </summary>
    public ED_2Param<Collision, ColliderMessage> ED_CollisionTag;
    /// <summary>
    /// 碰撞物体标签
    /// </summary>
    public ED_2Param<Collision, ColliderMessage> ED_CollisionEnter;
    public ColliderMessage.ColliderType mColliderType;
    public ED_2Param<Collider, ColliderMessage> ED_TriggerEnter;
    public ED_2Param<Collider, ColliderMessage> ED_TriggerStay;
    void OnCollisionEnter(Collision collision)
    {
        // ED_CollisionEnter fires only when the other object also carries a ColliderMessage, while
        // ED_CollisionTag fires for every collision that has a subscriber.
        if (collision.gameObject.GetComponent<ColliderMessage>() != null && ED_CollisionEnter != null)
        {
            ED_CollisionEnter(collision, this);
        }
        if (ED_CollisionTag != null)
        {
            ED_CollisionTag(collision, this);
        }

    }
    void OnTriggerEnter(Collider other)
    {

        ColliderMessage p = other.gameObject.GetComponent<ColliderMessage>();
        // Trigger entry is forwarded whether or not the other object carries a ColliderMessage.
        if (ED_TriggerEnter != null)
        {
            ED_TriggerEnter(other, this);
        }
     
    }

}
