/*
 * Runs the on-screen countdown used by the claim and desk panels. ShowOper starts a coroutine that
 * fills the cover sprite and shows the last five seconds as digits. When time runs out, it
 * performs the action chosen by the operation code. Only one countdown runs at a time:
 * ShowOperAddTime extends it, and Hide cancels it before that action runs. Two expiries in a row
 * outside auto state switch auto state on, and any assignment to ISAutoState resets that count.
 */
using UnityEngine;
using System.Collections;

public class UIDaojishi : MonoBehaviour
{
    public UIFilledSprite cover;
    public UILabel zi;

    /// <summary>
    /// Set by the first instance that runs Start; later instances leave it unchanged.
    /// </summary>
    static UIDaojishi self = null;

    /// <summary>
    /// True while a countdown is live; the loop checks it every frame, and the expiry action runs
    /// only if it is still true.
    /// </summary>
    bool flgAni;

    private bool isAutoState=false;
    private int Daojishi2Auto=0;
    public bool ISAutoState
    {
        set {
            Daojishi2Auto = 0;
            isAutoState = value;
        }
    }
    float ExpAniTime = 1;

    /// <summary>
    /// UIOperHelper reads this to decide whether a pass should also hide the countdown.
    /// </summary>
    public byte currOperType = 0;

    public static UIDaojishi Self
    {
        get { return self; }
    }
    void Start()
    {
        if (self == null)
        {
            self = this;

        }
        gameObject.SetActiveRecursively(false);
        
    }
    public void ShowOper(byte oper,float tm)
    {
        // A call made while a countdown runs is ignored, including its time and operation code.
        if (!flgAni)
        {
            gameObject.SetActiveRecursively(true);
            zi.gameObject.SetActiveRecursively(false);
            flgAni = true;
            ExpAniTime = tm;
            currOperType = oper;
            StartCoroutine(playAni(oper));
        }
    }
    public void ShowOperAddTime(float tm)
    {
        if (flgAni)
        {
            ExpAniTime += tm;
        }
    }
    public void Hide()
    {
        if (flgAni)
        {
            gameObject.SetActiveRecursively(false);
            flgAni = false;
        }
    }

    private float getExpAnitime()
    {
        // In auto state the loop ends after one second, while the fill and the digits still use
        // ExpAniTime.
        if (isAutoState)
        {
            return 1;
        }
        return ExpAniTime;
    }

    IEnumerator playAni(byte oper)
    {
        float begTime = Time.time;
        float deltTime = 0;
        float smoothval = 0;
        int lastTime = 0;
        while (deltTime < getExpAnitime()&&flgAni)
        {
            deltTime = Time.time - begTime;
            smoothval = deltTime / ExpAniTime;
            // Rounds the remaining time up: with ExpAniTime 10 and 5.3 s elapsed, (int)5.7 gives
            // 5.
            int leftTime =(int) (ExpAniTime - deltTime+1);
            cover.fillAmount = smoothval;
            // Digits appear only in the last five seconds, and lastTime stops each number from
            // replaying its animation and sound on every frame.
            if (leftTime < 6 && leftTime != lastTime)
            {
                zi.text = leftTime.ToString();
                zi.gameObject.SetActiveRecursively(true);
                zi.gameObject.animation.Play();
                SoundHelper.Self.PlaySound("second", SoundType.uiSound);
                lastTime = leftTime;
            }
            // Yielding a plain value resumes on the next frame.
            yield return 3;

        }
        // Skipped when Hide ran before expiry, so a cancelled countdown has no effect.
        if (flgAni)
        {
            if (oper == 1)
            {
                UIOperHelper.Self.DaojishiOver();
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();

            }
            else if (oper == 2)
            {
                GameRun.Self.DaojishiOver();
                GameRun.Self.playerHandsPai.FindPaiHuanyuan();
            }
            else if (oper == 3)
            {
                if (Desk.Players[0].State != 0)
                {
                    //退出
                    if (Desk.DeskType == 0)
                    {
                        MessageLogic.SendMsg_3_1(2, 0, 0);
                    }
                    else if (Desk.DeskType == 1)
                    {
                        if (Desk.Owner != Desk.Players[0].Uid)
                        {
                            MessageLogic.SendMsg_3_1(2, 0, 0);
                            MessageLogic.SendMsg_2_11(2, Room.currRoomInfo.roomIndex, 0, 0, 0, 0);
                        }
                    }
                }

                UIMainOper.Self.ShowGameOper(1);//准备状态
            }
            if (!isAutoState)
            {
                // The second expiry in a row turns on auto state, and the setter then resets this
                // counter to 0.
                Daojishi2Auto++;

                if (Daojishi2Auto > 1)
                {
                    ISAutoState = true;
                    UIMainOper.Self.ShowGameOper(3);//准备显示取消托管
                }
            }

            Hide();
        }
    }

}
