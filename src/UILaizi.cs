/*
 * Shows a panel with a Majiang tile set by SetLaizi, the room name, and a multiplier label set by
 * SetBeilv. ShowLaizi opens it with the multiplier hidden, and ShowBeilv later reveals the
 * multiplier with a half-second flash. ReShow reopens the panel with every child active except the
 * flash image, so the multiplier stays visible.
 */
using UnityEngine;
using System.Collections;

public class UILaizi : MonoBehaviour {
    UILabel lbbei;
    Majiang mj;
    static UILaizi self = null;
    Transform imgAni;

    UILabel roomName;
    UILabel fanjianroom;
    public static UILaizi Self
    {
        get { return self; }
    }
	void Start () {
        if (self == null)
        {
            self = this;
            
        }
        lbbei = transform.FindChild("lbJiabei").GetComponent<UILabel>();
        mj = transform.FindChild("mjLaizi").GetComponent<Majiang>();
        // fanjianroom and roomName both come from the child lbRoomName, so Getroom and SetBeilv
        // write to the same label.
        fanjianroom = transform.FindChild("lbRoomName").GetComponent<UILabel>();
        imgAni = transform.FindChild("imgAni");
        roomName = transform.FindChild("lbRoomName").GetComponent<UILabel>();
        Hide();
	}

    public void SetLaizi(byte val)
    {
        mj.PaiVal = val;
    }
    

    void Getroom ()
    {
        if (Room.GetCurrRoomType() != null)
        {
            fanjianroom.text = Room.GetCurrRoomType().RoomName;
        }
        
    }
    public void SetBeilv(int val)
    {


        string nameRoom = Room.GetCurrRoomType().RoomName;

        // An empty room name is replaced by Rname_bisai; a multiplier of 2 then reads "X 2".
        if(nameRoom.Equals(string.Empty))
            roomName.text = GameString.cnString.Rname_bisai;
        else
            roomName.text = nameRoom;

        lbbei.text = "X " + val.ToString();
    }

    public void ShowLaizi()
    {
        gameObject.SetActiveRecursively(true);
        Getroom();
        lbbei.gameObject.SetActiveRecursively(false);
        imgAni.gameObject.SetActiveRecursively(false);
        // Visible is set to false and then true, so the tile's setter runs for both states even if
        // the tile was already shown.
        mj.Visible = false;
        mj.Visible = true;
    }
    public void ReShow()
    {
        gameObject.SetActiveRecursively(true);
        imgAni.gameObject.SetActiveRecursively(false);
        mj.Visible = false;
        mj.Visible = true;
    }
    public void Hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void ShowBeilv()
    {
        StartCoroutine(showBeilv());
    }

    IEnumerator showBeilv()
    { 
        SoundHelper.Self.PlaySound("btnChi", SoundType.uiSound);
        imgAni.gameObject.SetActiveRecursively(true);
        lbbei.gameObject.SetActiveRecursively(true);
        yield return new WaitForSeconds(0.5f);
        imgAni.gameObject.SetActiveRecursively(false);
        JiabeiAni.Self.Hide();
    }
}
