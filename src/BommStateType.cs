//炸弹状态
public enum BommStateType
{
    /// <summary>
    /// None is the default value, so an unset state reads as pooled.
    /// </summary>
    None,//隐藏(池中)
    Birth,//出生
    Standing,//静止待捡
    CountDown,//倒计时
    HoldUp,//被举起
    Explode,//爆炸
}
