/*
 * Drives four desk buttons (begin, ready, leave and cancel-auto), showing one set at a time
 * through ShowGameOper and turning each click into desk messages. The ready set also starts a
 * 10-second countdown in UIDaojishi with operation 3. When that countdown expires it calls
 * ShowGameOper(1) and may turn on auto state, which then shows the cancel-auto button. Every click
 * handler ends by hiding the buttons, and Hide also clears auto state and cancels the countdown.
 * The panel is rescaled when UIPad raises its screen event.
 */
using UnityEngine;

public class UIMainOper : MonoBehaviour {
    const int cnButtonNum = 4;
    /// <summary>
    /// Indices 0 to 3 match the child names looked up in Start, and allBtnLabel holds each button's
    /// label at the same index.
    /// </summary>
    UIImageButton[] AllBtn = new UIImageButton[cnButtonNum];//开始，准备，离开，取消托管
    UILabel[] allBtnLabel = new UILabel[cnButtonNum];
    static UIMainOper self = null;

    public static UIMainOper Self
    {
        get { return self; }
    }
    
    void Start()
    {
        UIPad.initScreenEvents += new InitScreen(UIPad_initScreenEvents);
        if (self == null)
        {
            self = this;
         
        }
        AllBtn[0] = transform.FindChild("btnBegin").GetComponent<UIImageButton>();
        AllBtn[1] = transform.FindChild("btnReady").GetComponent<UIImageButton>();
        AllBtn[2] = transform.FindChild("btnLeave").GetComponent<UIImageButton>();
        AllBtn[3] = transform.FindChild("btnUnAuto").GetComponent<UIImageButton>();
        int idx = 0;
        foreach (UIImageButton btn in AllBtn)
        {
            allBtnLabel[idx] = btn.GetComponentInChildren<UILabel>();
            btn.gameObject.SetActiveRecursively(false);
            idx++;
        }
    }

    // 场景销毁时取消订阅
    void OnDestroy()
    {
        // A new delegate for the same method and target compares equal, so this removes the
        // handler added in Start.
        UIPad.initScreenEvents -= new InitScreen(UIPad_initScreenEvents);
    }

    void UIPad_initScreenEvents(ScreenType stype)
    {
        // Wide ratios scale the panel by 1.5 and 4:3 by 1.2; any other ratio keeps the current
        // scale.
        switch (stype)
        {
            case ScreenType.Ratio_16x9:
            case ScreenType.Ratio_5x3:
            case ScreenType.Ratio_16x10:
            case ScreenType.Ratio_3x2:
                transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                break;
            case ScreenType.Ratio_4x3:
                transform.localScale = new Vector3(1.2f, 1.2f, 1.2f);
                break;
            default:
                break;
        }
    }

    public void ShowGameOper(byte type)
    {
        // Outside login state 3, every type just hides the panel.
        if (MessageLogic.m_LoginState == 3)
        {
            if (type == 1)
            {
                // Type 1 shows only the begin button, labelled as quit on desk type 1.
                if (Desk.DeskType == 1)
                {
                    allBtnLabel[0].text = GameString.cnString.btn_QuitDesk;
                }
                else { allBtnLabel[0].text = GameString.cnString.btn_Start; }
                AllBtn[0].gameObject.SetActiveRecursively(true);
                AllBtn[1].gameObject.SetActiveRecursively(false);
                AllBtn[2].gameObject.SetActiveRecursively(false);
                AllBtn[3].gameObject.SetActiveRecursively(false);
            }
            else if (type == 2)
            {
                if (Desk.DeskType == 1)
                {
                    allBtnLabel[2].text = GameString.cnString.btn_QuitDesk;
                }
                else { allBtnLabel[2].text = GameString.cnString.btn_ChangeDesk; }
                AllBtn[0].gameObject.SetActiveRecursively(false);
                AllBtn[1].gameObject.SetActiveRecursively(true);
                AllBtn[2].gameObject.SetActiveRecursively(true);
                AllBtn[3].gameObject.SetActiveRecursively(false);
                // ShowOper is ignored while a countdown already runs, so a second type 2 call does
                // not restart the timer.
                if (Desk.DeskType == 0)
                {
                    UIDaojishi.Self.ShowOper(3, 10);
                }
                else
                {//体验场  只有非房主才自动
                    if (Desk.Owner != Desk.Players[0].Uid)
                    {
                        UIDaojishi.Self.ShowOper(3, 10);
                    }
                }
                
            }
            else if (type == 3)
            {
                // Type 3 shows only the cancel-auto button; any other type changes nothing.
                AllBtn[0].gameObject.SetActiveRecursively(false);
                AllBtn[1].gameObject.SetActiveRecursively(false);
                AllBtn[2].gameObject.SetActiveRecursively(false);
                AllBtn[3].gameObject.SetActiveRecursively(true);
            }
        }
        else
        {
            Hide();
        }
    }
    public void Hide()
    {
        foreach (UIImageButton btn in AllBtn)
        {
            if (btn.gameObject.active)
            {
                btn.gameObject.SetActiveRecursively(false);
            }
        }
        UIDaojishi.Self.ISAutoState = false;//挂起自动的 倒计时
        // Cancels the countdown before it expires, so its operation 3 action does not run.
        UIDaojishi.Self.Hide();
    }

    void sm_Begin_Click()
    {
        if (MessageLogic.m_LoginState == 3)
        {
            // State 0 sends SendMsg_3_1 with 1 and state 20 sends nothing. Any other state sends
            // the ready message on desk type 0, or the two exit messages on other desk types.
            if (Desk.Players[0].State == 0)
            {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if (Desk.Players[0].State != 20)
            {
                if (Desk.DeskType == 0)
                {
                    GameMsg.Self.SendMsg_4_1(true);
                }
                else
                {//只有体验场房主有解散桌子功能

                    MessageLogic.SendMsg_3_1(2, 0, 0);
                    MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
                }
            }
        }
        // Runs even outside login state 3, so a click always clears the buttons and the countdown.
        Hide();
    }
    void sm_Ready_Click()
    {
        if (MessageLogic.m_LoginState == 3)
        {
            if (Desk.Players[0].State == 0)
            {
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if (Desk.Players[0].State != 20)
            {
                GameMsg.Self.SendMsg_4_1(true);
            }
        }
        // Same rule as the begin click, except any state other than 0 or 20 always sends the ready
        // message.
        Hide();
    }
    void sm_Leave_Click()
    {
        if (MessageLogic.m_LoginState == 3)
        {
            
            //执行离开逻辑 如果是加场 发送离开房间 回到体验场 如果在 体验场 发送怎么换桌子
            if (Desk.Players[0].State != 0)
            {//离开桌子
                MessageLogic.SendMsg_3_1(2, 0, 0);
                MessageLogic.SendMsg_3_1(1, 0, 0);
            }
            else if (Desk.Players[0].State == 0)
            {
                if (Desk.DeskType == 0)
                {
                    MessageLogic.SendMsg_3_1(1, 0, 0);
                }
                else
                {
                    //体验场桌子退出
                    MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
                }
            }

        }
        Hide();
    }

    void sm_UnAuto_Click()
    {
        // Unlike Hide, this leaves the countdown running and only clears auto state and its
        // timeout count.
        foreach (UIImageButton btn in AllBtn)
        {
            if (btn.gameObject.active)
            {
                btn.gameObject.SetActiveRecursively(false);
            }
        }
        UIDaojishi.Self.ISAutoState = false;
    }

}
