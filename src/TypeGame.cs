 /*
  * Declares the minigame kinds as an enum, a component holding only an isISpeakGame flag, and an
  * IGame base component whose virtual TestFunction has an empty body for subclasses to override.
  */
 using DG.Tweening;
using TMPro;
 using UnityEngine;

public enum TypeGameEnum
{
    ChonHinhGiongNhau,
    NgheNoiChu,
    KeoTuOxuongO,
    TreoNhanh,
    KeoXeOTo,
    NUll,
    NgheNoiChon4Chu,
    NgheNoiChonChu4Hinh,
    NgheNoiViet,
    MotoXuongChuong,
    RoiXuongChuong,
    TimTu,
    NgheNoiChon2Hinh,
    ChanThoMacLuoi,
    DapBong,
    BanhGaoNho,
    BanhGaoTo,
    KeoXeDapGan
}

public class TypeGame : MonoBehaviour
{
    public bool isISpeakGame;
}
 
public class IGame : MonoBehaviour
{

    public virtual void TestFunction(int id)
    {
    }

    int P { get; set; }
}
