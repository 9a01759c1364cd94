using UnityEngine;

/// <summary>
/// The home screen mode: the player stands on the stage under the camera and HomePanel is shown.
/// </summary>
public class HomeMode : SceneModeProxy<GameScene>
{
    private HomePanel mHomePanel;

    public override void OnModeEnter(MT.LiteFSMState fsm)
    {
        base.OnModeEnter(fsm);
        GameArchives.t_page_table_now = 0;
        PlayerActor player = Main.sPlayerActor;
        player.transform.position = Vector3.zero;
        player.transform.eulerAngles = Vector3.zero;
        CameraMove cameraMove = Camera.main.GetComponent<CameraMove>();
        cameraMove.Target = player.gameObject;
        cameraMove.Reach();
        SampleSound2D.PlayBackground("bgm_home");
        mHomePanel = PanelManager.Create<HomePanel>("UI/Prefabs/HomePanel", GameObject.Find("Canvas"), panel =>
        {
            panel.sPlayerActor = player;
            panel.ED_OnClickPlay = () => Main.ChangeMode((int)GameScene.ModeType.Round);
        });
        // Every third showing of the home screen offers a locked shop item as a trial.
        if (++GameArchives.s_play_timeCount % 3 == 0 && HasLockedItem())
        {
            PanelManager.Create<ProbationPanel>("UI/Prefabs/ProbationPanel", GameObject.Find("Canvas"), panel => panel.sPlayerActor = player);
        }
    }

    //商店里还有未解锁的角色或特效
    private bool HasLockedItem()
    {
        foreach (ShopTemplate temp in ShopTemplate.Lis())
        {
            if (temp.ItemType == 1)
            {
                if (!GameArchives.IsUnclockObj(ActorTemplate.Tem(temp.ModelName).ModelName)) return true;
            }
            else if (!GameArchives.IsUnclockEffect(temp.ModelName))
            {
                return true;
            }
        }
        return false;
    }

    public override void OnModeExit(MT.LiteFSMState fsm)
    {
        base.OnModeExit(fsm);
        mHomePanel.DirectDestroy();
    }
}
