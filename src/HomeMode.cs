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
    }

    public override void OnModeExit(MT.LiteFSMState fsm)
    {
        base.OnModeExit(fsm);
        mHomePanel.DirectDestroy();
    }
}
