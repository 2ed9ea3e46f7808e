// EffectHelper.prfEffect 的下标
public enum EffectNameIndex
{
    /// <summary>
    /// Values 1 and 2 have no name; Chi starts at 3.
    /// </summary>
    Dachu = 0,
    Chi = 3,
    Peng = 4,
    Gang = 5,
    Hu = 6,
}
