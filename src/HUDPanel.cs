using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An actor's name, flag and damage, kept over its HUD_Pos on screen.
/// </summary>
public class HUDPanel : EffectWidget
{
    public bool isPlayer;
    public string PlayerName;
    public string PlayerFlag;
    public Transform Tager;

    RectTransform mRect;
    RectTransform sParent;
    Text tx_hp;
    Image sp_hp;

    protected override void SuperOnAwake()
    {
        mRect = GetComponent<RectTransform>();
        sParent = transform.parent.GetComponent<RectTransform>();
        tx_hp = MTUtils.FindComponent<Text>(gameObject, "tx_hp");
        sp_hp = MTUtils.FindComponent<Image>(gameObject, "sp_hp");
    }

    protected override void SuperOnStart()
    {
        // Set by the creator's callback, which runs after Awake.
        MTUtils.FindComponent<Text>(gameObject, "tx_name").text = PlayerName;
        MTUtils.FindComponent<Image>(gameObject, "sp_flag").sprite = UGUIAtlas.GetSprite(UGUIAtlas.AtlasType.NationalFlag, PlayerFlag);
        MTUtils.FindGameObject(gameObject, "sp_player").SetActive(isPlayer);
    }

    /// <summary>
    /// hp is the damage taken, shown as a percent; the bar is full at 100.
    /// </summary>
    public void UpdateImage(int hp)
    {
        tx_hp.text = hp + "%";
        sp_hp.fillAmount = hp / 100f;
    }

    void LateUpdate()
    {
        if (Tager == null)
        {
            return;
        }
        // The target's screen point in the parent's (the Canvas's) space.
        Vector2 pos;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(sParent, Camera.main.WorldToScreenPoint(Tager.position), null, out pos);
        mRect.anchoredPosition = pos;
    }
}
