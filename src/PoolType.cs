//对象池类型
public enum PoolType
{
    UI,
    Effect,
    /// <summary>
    /// RoundMode.SpawnBomb draws its bombs from the pool under this type.
    /// </summary>
    Bomm,
}
