/// <summary>
/// Kinds of bomb, in the order of the pooled Bomb_0..Bomb_3 and of GameSetting's cumulative
/// chances (below RedBombProb plain, then red, landmine, frozen).
/// </summary>
public enum BommType
{
    Normal,//普通炸弹
    Red,//红色炸弹
    Landmine,//触碰炸弹
    Frozen,//冰冻炸弹
}
