/*
 * Trigger volume with two switchable roles. With IsExit, an AI or Player collider leaving it is
 * returned to the pool and its Actor's PlayerDeath is called. With IsEnter, a Bomb entering is
 * forced to explode and Gold is recycled unless it already has been.
 */
using UnityEngine;

public class RecycleObj : MonoBehaviour
{
    public bool IsExit=false;
    public bool IsEnter = false;

    private void OnTriggerExit(Collider other) {
        if(IsExit)
        {
            if(other.CompareTag("AI"))
            {
                //直接回收到池子里面
                Singleton<PoolManager>.Instance.RecycleObj(other.gameObject);
               other.GetComponent<Actor>().PlayerDeath();
            }
            else if(other.CompareTag("Player"))
            {
                 //直接回收到池子里面
                Singleton<PoolManager>.Instance.RecycleObj(other.gameObject);

                //玩家死亡系统
               other.GetComponent<Actor>().PlayerDeath();

                
            }
        }
    }

     private void OnTriggerEnter(Collider other) {
         if(IsEnter)
         {
             if(other.CompareTag("Bomb"))
             {
                //炸弹进入了禁止区域
                 other.GetComponent<Bomm>().TransState(BommStateType.Explode);
             }
             else if(other.CompareTag("Gold"))
             {
                 PopupGold GoldComp=other.GetComponent<PopupGold>();
                 if(!GoldComp.IsRecycle)
                 {
                     GoldComp.RecycleObj(false);
                 }
             }
         }
    }


}
