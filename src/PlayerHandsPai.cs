using System.Collections.Generic;

/// <summary>
/// This player's hand, drawn on the Majiang children in order.
/// </summary>
public class PlayerHandsPai : PaiArr
{
    public bool CanChupai = false;      // 轮到自己出牌
    public List<byte> HandPai = new List<byte>();

    public void SetHandPai(List<byte> pais)
    {
        HandPai = new List<byte>(pais);
        refresh();
    }

    // 摸牌
    public void AddPai(byte pai)
    {
        HandPai.Add(pai);
        refresh();
    }

    void refresh()
    {
        Majiang[] mjs = GetComponentsInChildren<Majiang>();
        for (int i = 0; i < mjs.Length; i++)
        {
            mjs[i].Highlight = false;
            mjs[i].Visible = i < HandPai.Count;
            if (i < HandPai.Count)
            {
                mjs[i].PaiVal = HandPai[i];
                setLaiziFlgToPai(mjs[i]);
            }
        }
    }

    // 高亮（on=false 还原）操作要用到的手牌：吃用 pai、pai+1、pai+2 各一张，其他用与 pai 相同的牌
    public void FindOperPaiChangecol(byte pai, PaiOper oper, bool on)
    {
        bool isChi = oper == PaiOper.OPER_CHI_L || oper == PaiOper.OPER_CHI_M || oper == PaiOper.OPER_CHI_R;
        List<byte> chiPai = new List<byte>();
        chiPai.Add(pai);
        chiPai.Add((byte)(pai + 1));
        chiPai.Add((byte)(pai + 2));
        foreach (Majiang mj in GetComponentsInChildren<Majiang>())
        {
            if (!mj.Visible)
            {
                continue;
            }
            if (isChi)
            {
                // 每种牌只用一张
                if (chiPai.Remove(mj.PaiVal))
                {
                    mj.Highlight = on;
                }
            }
            else if (mj.PaiVal == pai)
            {
                mj.Highlight = on;
            }
        }
    }

    // 手牌全部还原
    public void FindPaiHuanyuan()
    {
        foreach (Majiang mj in GetComponentsInChildren<Majiang>())
        {
            mj.Highlight = false;
        }
    }
}
