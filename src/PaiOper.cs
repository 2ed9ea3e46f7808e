/// <summary>
/// Tile operations, numbered as on the wire.
/// </summary>
public enum PaiOper
{
    OPER_CHI_L,
    OPER_CHI_M,
    OPER_CHI_R,
    OPER_PENG,
    OPER_MGANG,
    OPER_BGANG,
    OPER_AGANG,
    OPER_PIZI,
    OPER_LAIZIG,
    OPER_BUHUA,
    OPER_TING,
    OPER_JIABEI,
    OPER_HU,
    OPER_ZHAHU,
    OPER_HAIDILAO,
    OPER_NULL,
    OPER_GUO,
}

// 可操作项：操作类型和牌
public class OPERRet
{
    public PaiOper Oper;
    public byte Pai;

    public OPERRet(PaiOper oper, byte pai)
    {
        Oper = oper;
        Pai = pai;
    }
}
