/*
 * Countdown overlay driven by its own animation. On awake it binds the animation's named events to
 * a countdown sound for each tick and to TimeDownEnd. It also fills the tip text from a string
 * template, turning literal \n or \N sequences into line breaks. At the end event it raises
 * ED_OnTimeDownEnd and destroys itself.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class TimeDownPanel : EffectWidget
{
    public ED_Void ED_OnTimeDownEnd;

    /// <summary>
    /// When true, the tips object is hidden at start; it must be set before SuperOnStart runs.
    /// </summary>
    public bool _isGuidance = false;

    protected override void SuperOnAwake()
    {
        var eventer = gameObject.GetComponent<UGUIAnimationEvent>();
        eventer.SetCallBackEvent("TimeDownEnd", TimeDownEnd);

        eventer.SetCallBackEvent("SoundThree", SoundThree);
        eventer.SetCallBackEvent("SoundTwo", SoundTwo);
        eventer.SetCallBackEvent("SoundOne", SoundOne);
        eventer.SetCallBackEvent("SoundGo", SoundGo);
        MTUtils.FindGameObject(gameObject, "@1032").GetComponent<Text>().text = StringTemplate.Tem("@1032").text.Replace("\\n", System.Environment.NewLine).Replace("\\N", System.Environment.NewLine);
    }
    protected override  void SuperOnStart()
    {
        if (_isGuidance)
        {
            MTUtils.FindGameObjectByName(gameObject, "Obj_Tips").SetActive(false);
        }
    }

    void SoundThree()
    {
        SampleSound2D.PlayEffect("countdown");
    }
    void SoundTwo()
    {
        SampleSound2D.PlayEffect("countdown");
    }
    void SoundOne()
    {
        SampleSound2D.PlayEffect("countdown");
    }
    void SoundGo()
    {
        SampleSound2D.PlayEffect("countdown");
    }
    

    void TimeDownEnd()
    {
        // Listeners run before the panel is destroyed.
        ED_OnTimeDownEnd?.Invoke();
        DirectDestroy();
    }
}
