/// <summary>
/// The Chinese strings the table shows; Init creates cnString.
/// </summary>
public class GameString
{
    /// <summary>
    /// Null until Init runs; each call to Init replaces it with a fresh instance.
    /// </summary>
    public static GameString cnString = null;

    public static void Init()
    {
        // The strings are instance fields with initialisers, so they are reached only through
        // cnString once Init has run.
        cnString = new GameString();
    }

    // 算分
    public string Sf_djjb = "底金加倍";
    public string Sf_bei = "倍";
    public string Sf_dijin = "底金";
    public string Sf_fan = "番";
    public string Sf_chumen = "出门";
    public string Sf_sfjs = "算分基数";
    public string Sf_kaikou = "开口";
    public string Sf_zfgang = "中发杠";
    public string Sf_lzgang = "赖子杠";
    public string Sf_mgang = "明杠";
    public string Sf_agang = "暗杠";
    public string Sf_zimo = "自摸";
    public string Sf_fangcong = "放冲";
    public string Sf_yinhu = "硬胡";
    public string Sf_zhuang = "庄";
    public string Sf_heji = "合计";
    // 胡牌类型
    public string Hu_FengYiSe = "风一色";
    public string Hu_JiangYiSe = "将一色";
    public string Hu_QingYiSe = "清一色";
    public string Hu_PengPengHu = "碰碰胡";
    public string Hu_QuanQiuRen = "全求人";
    public string Hu_HaiDiLao = "海底捞";
    public string Hu_GangKai = "杠上开花";
    public string Hu_PiHu = "屁胡";
    public string Hu_QiangGang = "抢杠";
    // 提示
    public string Tp_paidui = "正在排队，请稍候";
    public string Tp_likai = "有玩家离开";
    public string Tp_wait = "请等待其他玩家";
    public string gametip_exitDesk = "已退出牌桌";
    public string Rname_bisai = "比赛场";
    // 按钮
    public string btn_QuitDesk = "退出桌子";
    public string btn_Start = "开始";
    public string btn_ChangeDesk = "换桌";
}
