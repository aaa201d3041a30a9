/*
 * Runs a promotion panel with a preview video, a countdown line and a purchase registration form.
 * Start reads the countdown length from remote config and prepares the video, and Update counts
 * down and rebuilds the text every frame. The form opens with the video paused and the phone
 * prefilled, then sends name, phone and address through APIRequest.ApiBuyPackage.
 * CallBackBuyPackage shows success or the error and logs analytics. SetABTest chooses which buy
 * button is shown and which analytics event variant is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Firebase.RemoteConfig;
using UnityEngine.Video;
using Lean.Localization;

public class PanelGoiCuocUniWebView : MonoBehaviour
{
    public GameObject PopupDangKyMua;
    public InputField inputDangNhap;
    public InputField inputSoDienThoai;
    public InputField inputDiaChi;
    public TMP_Text textErrorStep3;
    public Button btnXacNhan;
    public Image imgPlay;
    public GameObject Video_Game;
    public GameObject MandenVideo;

    public GameObject PopUpThanhToanPrefab;
    public Text timeKM;

    public MyScrollRect scrollRect;

    /// <summary>
    /// Stays false until SetABTest sets it.
    /// </summary>
    private bool mIsTestAB = false;
    public GameObject mBuyBtn;
    public GameObject mBuy_ABBtn;

    /// <summary>
    /// Seconds left in the countdown. GetTimeCountdown sets it once and Update lowers it every
    /// frame.
    /// </summary>
    private double timerStart;

    /// <summary>
    /// Exactly one of the two buy buttons is active after this call.
    /// </summary>
    public void SetABTest(bool isTest)
    {
        this.mIsTestAB = isTest;
        mBuyBtn.SetActive(!isTest);
        mBuy_ABBtn.SetActive(isTest);
    }

    /// <summary>
    /// Nothing follows the wait, so the coroutine only holds until the video is prepared.
    /// </summary>
    IEnumerator Start()
    {
        SoundManager.instance.PlayFxSound(SoundManager.instance.DANG_KY_KH);
        GetTimeCountdown();
        Video_Game.GetComponent<VideoPlayer>().Prepare();
        yield return new WaitUntil(() => Video_Game.GetComponent<VideoPlayer>().isPrepared);
    }

    private void Update()
    {
        // The line is rebuilt every frame from the remaining seconds. For example, 3725.4 s shows
        // 01 h, 02 min and 05 s. The day field is literal text, and only hours, minutes and
        // seconds come from t.
        timerStart -= Time.deltaTime;

        TimeSpan t = TimeSpan.FromSeconds(timerStart);
        timeKM.text = "Trợ giá khóa học tới 51%." +
                                "Còn"+"<b>" + "<color=#EC2727>"+" 00 "+"</color>"+"ngày "+"<color=#EC2727>"+ t.Hours.ToString("00") + "</color>" + " giờ " + "<color=#EC2727>"+" " + t.Minutes.ToString("00")+ "</color>"+" phút " + "<color=#EC2727>"+ t.Seconds.ToString("00")+"</color>"+" giây" + "</b>";
    }

    private void GetTimeCountdown()
    {
        // "default" counts down to the next local midnight. An integer string means that many
        // hours, and any other value falls back to 2 hours.
        var data_time_sales = FirebaseRemoteConfig.DefaultInstance.GetValue("time_sales");

        string res = data_time_sales.StringValue;

        Debug.Log("res: " + res);

        TimeSpan time;
        if (res.Equals("default"))
        {
            time = DateTime.Today.AddDays(1) - DateTime.Now;
        }
        else
        {
            int num = 0;
            if (!int.TryParse(res, out num))
            {
                num = 2;
            }

            Debug.Log("num: " + num);

            // The left DateTime.Now is read first, so the difference is at most num hours. After
            // flooring, 6 hours can give 21599 rather than 21600 seconds.
            time = DateTime.Now.AddHours(num) - DateTime.Now;
        }

        timerStart = System.Math.Floor(time.TotalSeconds);
    }

    public void OnClickDieuKhoan()
    {
        Application.OpenURL("https://www.jalnenix.example/dieu-khoan" + Define.EndPointJalnenixNew());
    }

    public void OnClickChinhSachBaoMat()
    {
        Application.OpenURL("https://www.jalnenix.example/chinh-sach-bao-mat" + Define.EndPointJalnenixNew());
    }

    public void OnClickDieuKienGiaoDich()
    {
        Application.OpenURL(("https://www.jalnenix.example/dieu-kien-giao-dich-chung" + Define.EndPointJalnenixNew()));
    }

    /// <summary>
    /// Toggles on the current playing state. While paused, the play image and the overlay are
    /// shown.
    /// </summary>
    public void ClickPlayPause()
    {
        if (IsPlaying)
        {
            Video_Game.GetComponent<VideoPlayer>().Pause();
            imgPlay.gameObject.SetActive(true);
            MandenVideo.SetActive(true);
        }
        else
        {
            Video_Game.GetComponent<VideoPlayer>().Play();
            imgPlay.gameObject.SetActive(false);
            MandenVideo.SetActive(false);
        }
    }

    /// <summary>
    /// Reads the VideoPlayer state on every access.
    /// </summary>
    public bool IsPlaying
    {
        get { return Video_Game.GetComponent<VideoPlayer>().isPlaying; }
    }

    #region XỬ LÝ CHỨC NĂNG ĐĂNG KÝ MUA

    /// <summary>
    /// Pauses the video, opens the form, clears the name, address and error text, and prefills the
    /// phone when user info has one. It then sends the registration event variant that matches
    /// mIsTestAB.
    /// </summary>
    public void OnclickPopUpDangKyMua()
    {
        Video_Game.GetComponent<VideoPlayer>().Pause();
        imgPlay.gameObject.SetActive(true);
        MandenVideo.SetActive(true);
        PopupDangKyMua.SetActive(true);
        inputDangNhap.text = "";
        inputDiaChi.text = "";
        textErrorStep3.text = "";
        // LoadData
        if (APIRequest.instance.userInfo.info.phone != null)
        {
            inputSoDienThoai.text = APIRequest.instance.userInfo.info.phone;
        }
        else
        {
            inputSoDienThoai.text = "";
        }

        if (mIsTestAB)
        {
            UsingFirebaseAnalytic.instance.COD_AB_Register();
        }
        else
        {
            UsingFirebaseAnalytic.instance.CODRegister();
        }
    }

    public void OnClickDisablePopUp()
    {
        PopupDangKyMua.SetActive(false);
    }

    /// <summary>
    /// Fields are checked in the order name, phone, address, and the first empty one sets the error
    /// and stops. Only an exactly empty string fails, so whitespace passes.
    /// </summary>
    public void OnClickDangKyMua()
    {
        if (inputDangNhap.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập họ tên";
            return;
        }

        if (inputSoDienThoai.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập số điện thoại";
            return;
        }

        if (inputDiaChi.text == "")
        {
            textErrorStep3.text = "Vui lòng nhập địa chỉ";
            return;
        }

        // The user id falls back to -1 and the token to an empty string when they are missing.
        int UserId = PlayerPrefs.GetInt(DataInfo.KEY_USER_ID, -1);
        string Access_Token = PlayerPrefs.GetString(DataInfo.KEY_TOKEN, "");
        // The confirm button stays disabled until CallBackBuyPackage turns it back on.
        btnXacNhan.interactable = false;
        StartCoroutine(APIRequest.instance.ApiBuyPackage(inputDangNhap.text, inputSoDienThoai.text, inputDiaChi.text,
            "1", "1", UserId.ToString(), Access_Token, "", "", "","",
            CallBackBuyPackage));
    }

    /// <summary>
    /// callback true means a response arrived, and resultCode 1 within it marks success. Any other
    /// code shows the server message in the form's error text. A false callback hides the form and
    /// opens a generic dialog.
    /// </summary>
    void CallBackBuyPackage(bool callback)
    {
        btnXacNhan.interactable = true;
        if (callback)
        {
            PopupDangKyMua.SetActive(false);
            if (APIRequest.instance.buyPackage.resultCode == 1)
            {
                Debug.Log("BUY SUCSESS");
                ShowPopUpThanhToanThanhCong("Nhân viên Sollabex sẽ gọi cho bạn và xác nhận đơn hàng sau vài phút nữa!");
                textErrorStep3.text = "";
                if (mIsTestAB)
                {
                    UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("success");
                }
                else
                {
                    UsingFirebaseAnalytic.instance.CODConfirm("success");
                }
            }
            else
            {
                Debug.Log("BUY ERROR");
                textErrorStep3.text = APIRequest.instance.buyPackage.message;
                if (mIsTestAB)
                {
                    UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("Fail");
                }
                else
                {
                    UsingFirebaseAnalytic.instance.CODConfirm("Fail");
                }
            }
        }
        else
        {
            if (mIsTestAB)
            {
                UsingFirebaseAnalytic.instance.CODConfirm_AB_Btn("Fail");
            }
            else
            {
                UsingFirebaseAnalytic.instance.CODConfirm("Fail");
            }
            PopupDangKyMua.SetActive(false);
            PopupManager.PopUpDialog("Thông báo", "Có lỗi xảy ra vui lòng thử lại sau!", "Đóng", "", "",
                PopupManager.DialogType.OkDialog, null, () => { });
        }
    }

    /// <summary>
    /// Creates the payment popup as a child of this panel. The prefab must carry a PopUpThanhToan
    /// component.
    /// </summary>
    public void ShowPopUpThanhToanThanhCong(string pText)
    {
        GameObject popup = Instantiate(PopUpThanhToanPrefab, this.gameObject.transform);
        popup.GetComponent<PopUpThanhToan>().textTilte.text = "Thành Công";
        popup.GetComponent<PopUpThanhToan>().textContent.text = pText;
    }

    #endregion

    /// <summary>
    /// Destroys the whole panel.
    /// </summary>
    public void btnBack()
    {
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Pauses the video and shows the paused visuals once the vertical position falls below 0.95.
    /// Nothing here resumes playback.
    /// </summary>
    public void CheckMoveScroll()
    {
        if (scrollRect.verticalNormalizedPosition < 0.95)
        {
            Video_Game.GetComponent<VideoPlayer>().Pause();
            imgPlay.gameObject.SetActive(true);
            MandenVideo.SetActive(true);
        }
    }
}
