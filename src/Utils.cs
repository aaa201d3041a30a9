/*
 * Static helpers for a Unity app. They answer questions about the current user, language, device
 * and scene from PlayerPrefs, LeanLocalization, and the DataManager.Instance and
 * APIRequest.instance singletons. They also open language-specific web pages, cache downloaded
 * images under persistentDataPath, load scenes with a memory clean-up, and convert between level
 * ids and level numbers. JalnenixTask adds UniTask loaders for images and audio. Each loader first
 * looks for a local ES3 file at the given path, downloads only when that file is missing, and
 * reports the outcome through a success or error callback instead of a return value.
 */
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Lean.Localization;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Everything reached from outside is static. Shared state lives in DataManager.Instance,
/// APIRequest.instance, PlayerPrefs and LeanLocalization, so those must be ready before most of
/// these methods are called.
/// </summary>
public class Define
{
    public static Define.BabiStaticClass babiStatic;

    public static bool IsAgeTypeDefault()
    {
        // A missing key falls back to TYPE_L1_EASY. The result is false only when the stored value
        // equals TYPE_L1_HART, so a fresh install counts as the default age type.
        if (PlayerPrefs.GetString(DataInfo.KEY_L1_TYPE, DataInfo.TYPE_L1_EASY).Equals(DataInfo.TYPE_L1_HART))
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Returns "2" only when at least one flag is set and IsAgeTypeDefault is false. Every other
    /// combination, including both flags false, yields null.
    /// </summary>
    public static string getClassify(bool isPartClassifyEnglish, bool isPartClassifyMath)
    {
        if (isPartClassifyEnglish || isPartClassifyMath)
        {
            if (IsAgeTypeDefault())
            {
                return null;
            }
            else
            {
                return "2";
            }
        }
        else
        {
            return null;
        }
    } 

    public static void SetJalnenixEnglish()
    {
        // Writes the shared edu state that isBabilaEnglish and isBabilaMath read back, so
        // whichever setter ran last decides both answers.
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.ENGLISH;
    }

    public static void SetJalnenixMath()
    {
        DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
    }

    public static bool isBabilaEnglish()
    {
        return DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.ENGLISH;
    }

    public static bool isBabilaMath()
    {
        return DataManager.Instance.jalnenixState.JalnenixEdu == JALNENIX_EDU_FOR.MATH;
    }

    public static string getVersionBuild()
    {
        return Application.version;
    }

    public static bool isEnglishVersion()
    {
        // Compares the LeanLocalization language name with an exact, case-sensitive string. The
        // five language checks below work the same way and must match the names registered with
        // LeanLocalization.
        if (LeanLocalization.CurrentLanguage.Equals("English"))
        {
            return true;
        }
        return false;
    }

    public static bool isVietNamVersion()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Vietnamese"))
        {
            return true;
        }
        return false;
    }
    
    public static bool isThailanVersion()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Thai"))
        {
            return true;
        }
        return false;
    }

    public static bool isIndoVersion()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Indonesian"))
        {
            return true;
        }
        return false;
    }

    public static bool isSpanish()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Spanish"))
        {
            return true;
        }
        return false;
    }

    public static bool isPortugual()
    {
        if (LeanLocalization.CurrentLanguage.Equals("Portuguese"))
        {
            return true;
        }
        return false;
    }

    public static void PhoneCall()
    {
        string phoneNumber;
        // Only the Vietnamese language gets a number. For every other language phoneNumber stays
        // empty and the IsNullOrEmpty guard makes the call a no-op.
        if (isVietNamVersion())
        {
            phoneNumber = "tel:+10000000000";
        }
        else
        {
            phoneNumber = String.Empty;
        }

        if (!String.IsNullOrEmpty(phoneNumber))
        {
            OpenURLController.OpenURLByPlatform(phoneNumber);
        }
    }

    public static string getOSVersion()
    {
        return SystemInfo.operatingSystem;
    }
    public static bool isNetworkError()
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            return true;
        }

        return false;
    }

    public static bool IsIpad()
    {
        if (SystemInfo.deviceModel.ToLower().StartsWith("ipad"))
        {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Divides the longer screen side by the shorter one, so orientation does not matter. A
    /// 2048x1536 screen gives 1.33 and returns true; 1920x1080 gives 1.78 and returns false.
    /// </summary>
    public static bool IsIpadByScreen()
    {
        float ratioScreen = 0f;
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;
        
        if (screenWidth > screenHeight)
        {
           ratioScreen = screenWidth / screenHeight;
        }
        else
        {
            ratioScreen = screenHeight / screenWidth; 
        }
        
        if (ratioScreen <= 1.6f) return true;
        return false;
    }

    public static bool isEditor()
    {
        bool result = false;
        return result;
    }

    public static bool isAndroid()
    {
        bool result = false;
        return result;
    }

    public static bool isiOS()
    {
        bool result = false;
        return result;
    }

    public static bool isPC()
    {
        bool result = false;
        result = true;
        return result;
    }

    #region --------------- IMAGE ---------------

    /// <summary>
    /// The download runs as a coroutine hosted on DataManager.Instance, so that object must exist
    /// and stay active until the download finishes.
    /// </summary>
    public static void DownloadImage(string url, string pathSave, GameObject obj = null)
    {
        WWW www = new WWW(url);
        DataManager.Instance.StartCoroutine(DownloadImageProgress(www, pathSave, obj));
    }

    /// <summary>
    /// Waits for the WWW request, hides the target Image, then writes the bytes to savePath and
    /// reads them back from disk to build the sprite. The image is shown again only on success;
    /// after an error it stays hidden and only a log entry remains.
    /// </summary>
    public static IEnumerator DownloadImageProgress(WWW www, string savePath, GameObject obj)
    {
        yield return www;

        if (obj != null)
        {
            obj.GetComponent<Image>().enabled = false;
        }

        if (string.IsNullOrEmpty(www.error))
        {
            //Success
            SaveImage(savePath, www.bytes);

            if (obj != null)
            {
                byte[] fileData = LoadImageByte(savePath);
                // The 2x2 size is only a starting value, because LoadImage resizes the texture to
                // the decoded image. The sprite pivot is the centre (0.5, 0.5).
                Texture2D texture = new Texture2D(2, 2);

                texture.LoadImage(fileData);
                Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one / 2f);
                var img = obj.GetComponent<Image>();
                img.sprite = sprite;
                img.enabled = true;
            }
        }
        else
        {
            //Error
            Debug.Log("Error: " + www.error);
        }
    }

    public static void SaveImage(string path, byte[] imageBytes)
    {
        //Create Directory if it does not exist
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
        }

        try
        {
            File.WriteAllBytes(path, imageBytes);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error: " + e.Message);
        }
    }

    /// <summary>
    /// Returns null when the folder or the file is missing, and also when the read throws. Callers
    /// must therefore handle a null array.
    /// </summary>
    public static byte[] LoadImageByte(string path)
    {
        byte[] dataByte = null;

        //Exit if Directory or File does not exist
        if (!Directory.Exists(Path.GetDirectoryName(path)))
        {
            Debug.LogWarning("Directory does not exist");
            return null;
        }

        if (!File.Exists(path))
        {
            Debug.Log("File does not exist");
            return null;
        }

        try
        {
            dataByte = File.ReadAllBytes(path);
        }
        catch (Exception e)
        {
            Debug.LogWarning("Error: " + e.Message);
        }

        return dataByte;
    }

    public static void LoadImage(string urlImg, GameObject obj)
    {
        if (string.IsNullOrEmpty(urlImg))
        {
            return;
        }
        // The local cache path mirrors the URL's path under persistentDataPath. For a relative
        // urlImg such as "/img/a.png", both the cache file and the download URL (domain + urlImg)
        // come from the same string.
        var filePath = Application.persistentDataPath + urlImg;
        if (!urlImg.Contains("https://"))
        {
            urlImg = LocalPathUtils.domain + urlImg;
        }
        else
        {
            try
            {
                string[] result = urlImg.Split('?');
                if (result.Length > 0)
                {
                    var domainText = LocalPathUtils.domain;
                    var spritePath = result[0];
                    spritePath = spritePath.Replace(domainText, "");
                    filePath = Application.persistentDataPath + spritePath;
                }
            }
            catch (Exception e)
            {
               
            }
           
        }

        // On a cache miss the download is started and the method returns at once; the sprite
        // arrives later through DownloadImageProgress. On a hit the file is read synchronously.
        if (File.Exists(filePath) == false)
        {
            DownloadImage(urlImg, filePath, obj);
            return;
        }
        else
        {
            if (obj != null)
            {
                byte[] fileData = File.ReadAllBytes(filePath);
                Texture2D texture = new Texture2D(8, 8);

                texture.LoadImage(fileData);
                // A cached image uses pivot (0,0) and 1 pixel per unit, while a freshly downloaded
                // one uses a centred pivot and the default pixels per unit. Code that relies on
                // the pivot sees different sprites on the first and later loads.
                Sprite sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.zero, 1f);
                obj.GetComponent<Image>().sprite = sprite;
            }
        }
    }
    #endregion MEDIA
    #region --------------- SCENE ---------------
    /// <summary>
    /// These values are the scene names passed to the load methods below and compared by the
    /// isSceneHome checks, so renaming a scene in the build requires changing the matching string
    /// here.
    /// </summary>
    public static string SCENE_CATEGORIES = "Categories";
    public static string SCENE_CATEGORY_DETAILS = "CategoryDetail";
    public static string SCENE_FIRST_SCENE = "FirstScene";
    public static string SCENE_GAME = "Game";
    public static string SCENE_HOME = "HomeIxtaNix";
    public static string SCENE_L1_NEW = "L1New";
    public static string SCENE_L1_GAME = "L1Game";
    public static string SCENE_L1_PART_RATING = "L1PartRating";
    public static string SCENE_HOME_LEVEL = "HomeLevel";
    public static string SCENE_HOME_LIVE_CLASS = "HomeLiveClass";
    public static string SCENE_HOME_ACCOUNT = "HomeAccount";
    public static string SCENE_HOME_STICKER = "HomeSticker";
    public static string SCENE_PART_RATING = "PartRating";
    public static string SCENE_SHOW_LOADING_MAIN = "ShowLoadingMain";
    public static string SCENE_SPLASH = "SplashScene";
    public static string SCENE_VIDEO_CALL = "VideoCall";
    public static string SCENE_MATH_1 = "Math_1";
    public static string SCENE_MATH_2 = "Math_2";
    public static string SCENE_MGM = "MGM";
    public static string SCENE_MATH_MHBL = "MathMhbl";
    public static string SCENE_MATH_MHBL_VIP = "MathMhblVip";
    public static string SCENE_MATH_MHBL_FREE_USER = "MathMhblFreeUser";
    public static string SCENE_PACKAGE_MHBL = "PackageMhbl";
    public static string SCENE_MHBL_NORMAL_VER_2 = "MHBLNormalVer2";
    public static string SCENE_MHBL_JALNENIX_PRO = "MHBLJalnenixPro";
    public static string SCENE_MHBL_FLASH_SALE = "MHBLFlashSale";
    public static string SCENE_MHBL_BENEFIT = "MHBLBenefit";
    public static string SCENE_STORY_MHBL = "StoryMhbl";
    public static string SCENE_FIRST_SCENE_INDO = "Indo_FirstScene";
    public static string SCENE_SUPPER_MARKET = "SupperMarketGame";
    public static string SCENE_TET_2024 = "Tet2024";
    public static string SCENE_MATH_STICKER = "MathSticker";

    public static string getNameScene()
    {
        return SceneManager.GetActiveScene().name;
    }
    public static void loadScene(string sceneName)
    {
        // After starting the load, the method clears Unity's asset bundle cache, forces a garbage
        // collection and unloads assets no longer referenced. The three loaders below repeat the
        // same clean-up after their own load call.
        SceneManager.LoadScene(sceneName);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
    public static void LoadSceneAsync(string sceneName)
    {
        SceneManager.LoadSceneAsync(sceneName);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
    public static void loadSceneAddtive(string sceneName)
    {
        SceneManager.LoadScene(sceneName, LoadSceneMode.Additive);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }

    public static void unloadSceneAddtive(string sceneName)
    {
        // UnloadAllEmbeddedSceneObjects also destroys objects that were created inside the scene
        // being unloaded.
        SceneManager.UnloadSceneAsync(sceneName, UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        Caching.ClearCache();
        GC.Collect();
        Resources.UnloadUnusedAssets();
    }
    #endregion SCENE
    #region --------------- STAR ---------------
    public static int MAX_GAME_PER_DAY_USER_FREE = 2;
    public static int MAX_GAME_PER_DAY_CATEGORY = 5;
    /// <summary>
    /// Lấy star dựa vào điểm đạt được
    /// </summary>
    /// <param name="_point"></param>
    /// <returns>
    /// 1. 0 star: 0
    /// 2. 1 star hoặc bị minus: từ 0 điểm đến 30
    /// 3. 2 star: từ 30 đến dưới 80
    /// 4. 3 star: từ 80 điểm trở lên
    /// </returns>
    public static int getStarByPoint(int _point)
    {
        // Ranges are checked in order: 1–30 gives 1 star, 31–79 gives 2, and 80 or more gives 3.
        // Zero and negative points fall through to 0. For example, 30 gives 1 and 80 gives 3.
        if (_point > 0 && _point <= 30)
        {
            return 1;
        }
        else if (_point > 30 && _point < 80)
        {
            return 2;
        }
        else if (_point >= 80)
        {
            return 3;
        }
        else
        {
            return 0;
        }
    }
    #endregion ---------------
    #region -------------- CHECK NETWORK ---------------

    #endregion -------------

    #region ------------------------- CHECK USER REGISTER ------------------------------

    public static bool isVipClass()
    {
        // isVipClass and isUserVip both test vipDayClass, so a user counts as VIP while any class
        // VIP days remain.
        return DataManager.Instance.jalnenixKeyProfile.vipDayClass > 0;
    }

    public static bool isUserVip()
    {
        return DataManager.Instance.jalnenixKeyProfile.vipDayClass > 0;
    }

    public static bool isUserVipMath()
    {
        return DataManager.Instance.jalnenixKeyProfile.vipDayMath > 0;
    }
    
    public static bool isUserVipStory()
    {
        return DataManager.Instance.jalnenixKeyProfile.vipDayStory > 0;
    }

    public static bool isUserFree()
    {
        // Free means no class VIP days and no math VIP days; story VIP days are not considered
        // here.
        return !isUserVip() && !isUserVipMath();
    }

    public static bool isSceneHomeEnglish()
    {
        return getNameScene().Equals(SCENE_HOME);
    }

    public static bool isSceneHomeMath()
    {
        // This is a prefix match, so every scene whose name starts with "Math" counts, including
        // Math_1, Math_2, MathMhbl, MathMhblVip, MathMhblFreeUser and MathSticker.
        return getNameScene().StartsWith("Math");
    }

    public static bool isSceneHomeCategory()
    {
        return getNameScene().Equals("Categories");
    }



    #endregion
    #region ------------------------- GET APP JALNENIX CLASS ------------------------------

    /// <summary>
    /// Editors and standalone players on macOS and Windows map to "pc". Any platform not listed,
    /// such as Linux or WebGL, also falls to "pc" through the default branch.
    /// </summary>
    public static string GetPlatform()
    {
        var plf = Application.platform;
        switch (plf)
        {
            case RuntimePlatform.IPhonePlayer:
                return "ios";
            case RuntimePlatform.OSXEditor:
            case RuntimePlatform.OSXPlayer:
            case RuntimePlatform.WindowsEditor:
            case RuntimePlatform.WindowsPlayer:
                return "pc";
            case RuntimePlatform.Android:
                return "android";
            default:
                return "pc";
        }
    }

    /// <summary>
    /// Opens the teacher contact link only for the Vietnamese language; for any other language the
    /// link is empty and nothing opens.
    /// </summary>
    public static void KetNoiGiaoVien()
    {
        string connectLink;
        if (isVietNamVersion())
        {
            connectLink = "https://zalo.me/0000000000000000000";
        }
        else
        {
            connectLink = String.Empty;
        }

        if (!String.IsNullOrEmpty(connectLink))
        {
            OpenURLController.OpenURLByPlatform(connectLink);
        }
    }

    public static void RateApp()
    {

    }

    /// <summary>
    /// The checks run in order PC, Android, iOS, and the first one that returns true wins. PC opens
    /// the store page in the browser, while the mobile branches pass the store link to the
    /// NativeShare share sheet.
    /// </summary>
    public static void ShareApp()
    {
        if (isPC())
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID");
        }
        else if (isAndroid())
        {
            new NativeShare().SetText("https://play.google.com/store/apps/details?id=APP_PACKAGE_ID").Share();
        }
        else if (isiOS())
        {
            new NativeShare().SetText("https://apps.apple.com/app/idAPP_STORE_ID").Share();
        }
    }

    /// <summary>
    /// The same page opens for every language, and unlike the FAQ, terms and privacy pages it
    /// carries no source parameter.
    /// </summary>
    public static void AboutJalnenix()
    {
        var link = string.Format("https://kidsclass.example/about-school/");
        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    /// <summary>
    /// The Vietnamese FAQ page opens without the source parameter; other languages get it appended.
    /// </summary>
    public static void CauHoiThuongGap()
    {
        string link;
        if (isVietNamVersion())
        {
            link = string.Format("https://kidsclass.example/cau-hoi-thuong-gap");
        }
        else
        {
            // EndPointJalnenixNew starts with "?", so append it only to URLs that have no query
            // string yet.
            link = "https://www.kidsclass.example/faqs" + EndPointJalnenixNew();
        }

        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    public static void GoStoreAndroid()
    {
        if (isAndroid())
        {
            Application.OpenURL("market://details?id=APP_PACKAGE_ID");
        }
    }

    public static void GoStoreiOS()
    {
        if (isiOS())
        {
            OpenURLController.OpenURLByPlatform("itms-apps://itunes.apple.com/app/idAPP_STORE_ID");
        }
    }

    public static void GoStorePCWin7()
    {
        if (isPC())
        {
            Application.OpenURL("https://app.kidsclass.example/class_win7");
        }
    }
    public static void GoStorePCWin10()
    {
        if (isPC())
        {
            Application.OpenURL("https://app.kidsclass.example/class_win10");
        }
    }

    public static void ZaloGroup()
    {
        OpenURLController.OpenURLByPlatform("https://zalo.me/0000000000000000000");
    }

    public static void OpenMGM()
    {
        // The MGM URL has no query string yet, so the "?" variant of the source parameter is used.
        OpenURLController.OpenURLByPlatform("https://kidsclass.example/mgm" + EndPointJalnenixNew());
    }
    /// <summary>
    /// Language changes only the lang parameter (vi or en). The profile id always comes from the
    /// first entry in userInfo.users.
    /// </summary>
    public static void KetQuaHocTap()
    {
        string link;
        if (isVietNamVersion())
        {
            // Reads users[0], so this throws if the user list is null or empty.
            // EndPointJalnenixExist starts with "&" because this URL already has a query string.
            link = String.Format("https://app.kidsclass.example/weeklyReportClass.html?profileid={0}&lang=vi", APIRequest.instance.userInfo.users[0].id) + EndPointJalnenixExist();
        }
        else
        {
            link = String.Format("https://app.kidsclass.example/weeklyReportClass.html?profileid={0}&lang=en", APIRequest.instance.userInfo.users[0].id) + EndPointJalnenixExist();
        }
        
        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    /// <summary>
    /// Mở điều khoản sử dụng Tiếng anh hoặc Tiếng việt
    /// </summary>
    public static void ClickTerm()
    {
        string link = string.Empty;

        // Vietnamese opens a separate terms page without the source parameter, and every other
        // language gets the English page with "?source=…" appended. ClickPolicy below follows the
        // same pattern.
        if (isVietNamVersion())
        {
            link = string.Format("https://kidsclass.example/chinh-sach-dieu-khoan-dich-vu");
        }
        else
        {
            link = "https://kidsclass.example/term-of-use" + EndPointJalnenixNew();
        }

        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    /// <summary>
    /// Mở chính sách bảo mật Tiếng anh hoặc Tiếng việt
    /// </summary>
    public static void ClickPolicy()
    {
        string link = string.Empty;

        if (isVietNamVersion())
        {
            link = string.Format("https://kidsclass.example/chinh-sach-bao-mat-thong-tin");
        }
        else
        {
            link = "https://kidsclass.example/privacy" + EndPointJalnenixNew();
        }

        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    public static void ClickDeleteAcccount()
    {
        string link = string.Empty;
        // Unlike the terms and privacy links, neither language variant of this page receives the
        // source parameter.
        if (isVietNamVersion())
        {
            link = string.Format("https://kidsclass.example/rui-ro-tai-khoan");
        }
        else
        {
            link = string.Concat("https://kidsclass.example/risks-of-cancelling-account");
        }
        if (!string.IsNullOrEmpty(link))
        {
            OpenURLController.OpenURLByPlatform(link);
        }
    }

    public static string EndPointJalnenixNew()
    {
        // The two EndPoint methods differ only in their leading "?" or "&". Both carry the same
        // source value, so a change to one must be copied to the other.
        return "?source=IxtaNixApp";
    }

    public static string EndPointJalnenixExist()
    {
        return "&source=IxtaNixApp";
    }
    #endregion -------------

    #region ---------------------------NEW MODE---------------------------------------------

    public static int getLevelByLevelId(int _levelId)
    {
        // Maps the five fixed English level ids to levels 1–5 and any other id to 0. It is the
        // inverse of the fallback table in GetLevelIdByLevel.
        if (_levelId == 124)
        {
            return 1;
        }
        else if (_levelId == 125)
        {
            return 2;
        }
        else if (_levelId == 130)
        {
            return 3;
        }
        else if (_levelId == 153)
        {
            return 4;
        }
        else if (_levelId == 157)
        {
            return 5;
        }
        return 0;
    }

    /// <summary>
    /// Lấy số lượng word tổng theo từng level
    /// </summary>
    /// <param name="_level">[1,2,3,4,5]</param>
    /// <returns></returns>
    public static int getWordByLevel(int _level)
    {
        // Levels outside 1–5 leave wordCunt at 0. Levels 4 and 5 share the same total.
        int wordCunt = 0;
        switch (_level)
        {
            case 1:
                wordCunt = 592;
                break;
            case 2:
                wordCunt = 540;
                break;
            case 3:
                wordCunt = 760;
                break;
            case 4:
                wordCunt = 800;
                break;
            case 5:
                wordCunt = 800;
                break;
        }
        return wordCunt;
    }
    #endregion

    #region MATH

    /// <summary>
    /// Lấy Level theo level Id
    /// </summary>
    /// <param name="_levelId"></param>
    /// <returns></returns>
    public static int getLevelByLevelIdMath(int _levelId)
    {
        // Unlike the English mapping, an unknown math level id returns 1 instead of 0. Both an
        // unrecognised id and id 31 therefore read as level 1.
        if (_levelId == 31)
        {
            return 1;
        }
        else if (_levelId == 34)
        {
            return 2;
        }
        else if (_levelId == 60)
        {
            return 3;
        }
        else if (_levelId == 61)
        {
            return 4;
        }
        else if (_levelId == 62)
        {
            return 5;
        }
        else if (_levelId == 63)
        {
            return 6;
        }
        else if (_levelId == 64)
        {
            return 7;
        }
        else
        {
            return 1;
        }
    }

    /// <summary>
    /// Server data takes priority over the fixed table. The lookup is used when dataHome.data has
    /// an entry whose levelId equals _level, and that entry's id is returned.
    /// </summary>
    public static int GetLevelIdByLevel(int _level)
    {
        // With the null-conditional chain, a missing instance, dataHome or data list turns Count
        // into null. A null count compared with 0 is false, so the code falls to the fixed table
        // instead of throwing.
        if (APIRequest.instance?.dataHome?.data?.Count > 0 && 
            APIRequest.instance.dataHome.data.Any(x => _level == x.levelId))
        {
            // SingleOrDefault throws if two entries share the same levelId, so the home data must
            // hold at most one entry per level.
            return APIRequest.instance.dataHome.data.SingleOrDefault(y => _level == y.levelId).id;
        }

        // Fixed fallback: levels 1–5 map to the same five ids that getLevelByLevelId accepts, and
        // any other level gives 0.
        if (_level == 1)
        {
            return 124;
        }
        else if (_level == 2)
        {
            return 125;
        }
        else if (_level == 3)
        {
            return 130;
        }
        else if (_level == 4)
        {
            return 153;
        }
        else if (_level == 5)
        {
            return 157;
        }
        return 0;
    }

    public static int getLevelIdByLevelMath(int _level)
    {
        // Anything outside 1–7 maps to id 31, the same id as level 1, so the round trip through
        // getLevelByLevelIdMath returns 1 for such levels.
        if (_level == 1)
        {
            return 31;
        }
        else if (_level == 2)
        {
            return 34;
        }
        else if (_level == 3)
        {
            return 60;
        }
        else if (_level == 4)
        {
            return 61;
        }
        else if (_level == 5)
        {
            return 62;
        }
        else if (_level == 6)
        {
            return 63;
        }
        else if (_level == 7)
        {
            return 64;
        }
        else
        {
            return 31;
        }
    }

    #endregion

    #region BABI
    /// <summary>
    /// Five Babi level ids map to levels 1–5 and anything else to 0. GetLevelIdByLevel_Babi below
    /// is the exact inverse for levels 1–5.
    /// </summary>
    public static int GetLevelByLevelId_Babi(int _levelId)
    {
        if (_levelId == 24)
        {
            return 1;
        }
        else if (_levelId == 25)
        {
            return 2;
        }
        else if (_levelId == 30)
        {
            return 3;
        }
        else if (_levelId == 53)
        {
            return 4;
        }
        else if (_levelId == 57)
        {
            return 5;
        }
        return 0;
    }

    public static int GetLevelIdByLevel_Babi(int _level)
    {
        if (_level == 1)
        {
            return 24;
        }
        else if (_level == 2)
        {
            return 25;
        }
        else if (_level == 3)
        {
            return 30;
        }
        else if (_level == 4)
        {
            return 53;
        }
        else if (_level == 5)
        {
            return 57;
        }
        return 0;
    }

    public class BabiStaticClass : MonoBehaviour
    {
    }

    #endregion BABI    

    #region ------------------ REGISTER MATH MOI ------------------------

    public static bool isRegisterMHBLForm3Local()
    {
        // A missing key falls back to DataInfo.NO, so the result is true only after DataInfo.YES
        // has been stored locally.
        if (PlayerPrefs.GetString(DataInfo.REGISTER_FORM_V3_SUCCESS, DataInfo.NO).Equals(DataInfo.YES))
        {
            return true;
        }
        return false;
    }
    #endregion

    #region ---------------- JALNENIX CLASS NEW FUNCTION UTILS -------------------------------

    #region -------------------------- FREE TRIAL ---------------------------------
    /// <summary>
    /// Returns true when the levelInfos entry under key "24" lists the chosen lesson as finished.
    /// Missing profile data or a missing key gives false.
    /// </summary>
    public static bool isCompleteFreeTrialLesson()
    {
        if (APIRequest.instance.profileUser == null) return false;
        if (APIRequest.instance.profileUser.data == null) return false;

        if (APIRequest.instance.profileUser.data.levelInfos.Any(x => x.Key.Equals("24")))
        {
            var isCompleteLesson = false;

            // Accounts flagged is_new_class_version_over_2025 look for the first id in
            // listLessonIDForL1New, so that list needs at least one entry. Other accounts look for
            // the fixed lesson "243".
            if (APIRequest.instance.profileUser.is_new_class_version_over_2025)
            {
                isCompleteLesson = APIRequest.instance.profileUser.data.levelInfos["24"].lessonFinished.Any(x => x.Equals(DataManager.Instance.jalnenixConfigL1.listLessonIDForL1New[0]));
            } 
            else
            {
                isCompleteLesson = APIRequest.instance.profileUser.data.levelInfos["24"].lessonFinished.Any(x => x.Equals("243"));
            }

            if (isCompleteLesson)
            {
                return true;
            }
        }

        return false;

    }
    #endregion

    #region ------------------ UPDATE TO STORE  ---------------
    /// <summary>
    /// Dispatches on the platform checks in the order Android, iOS, PC, so only the first matching
    /// store link is opened.
    /// </summary>
    public static void GoToStore()
    {
        if (isAndroid())
        {
            GoStoreAndroid();
        }
        else if (isiOS())
        {
            GoStoreiOS();
        }
        else if (isPC())
        {
            var osVN = SystemInfo.operatingSystem;
            // Any OS string containing "Windows 7" or "Windows 8" goes to the Win7 link. Every
            // other PC OS, including newer Windows and macOS, gets the Win10 link.
            if (osVN.Contains("Windows 7") || osVN.Contains("Windows 8.1") || osVN.Contains("Windows 8"))
            {
                GoStorePCWin7();
            }
            else
            {
                GoStorePCWin10();
            }
        }
    }

    #endregion

    #region ------------ DateTime ------------

    public static DateTime ConvertTimeStampToDateTime(long _time)
    {
        // The input is milliseconds since the Unix epoch, so 86400000 is one day after it. The
        // DateTime returned holds the UTC clock value with Kind Unspecified; it is not converted
        // to local time.
        var _dateTime = DateTimeOffset.FromUnixTimeMilliseconds(_time).DateTime;
        return _dateTime;
    }

    public static DateTime ConvertStringtoDateTime(string _time)
    {
        DateTime dateTimeValue;
        // TryParse uses the current culture. For null or unparsable text the method returns the
        // current local time, so callers cannot tell a parse failure from a real value.
        if (DateTime.TryParse(_time, out dateTimeValue))
        {
            return dateTimeValue;
        }
        return DateTime.Now;
    }
    #endregion
    #endregion

    #region ---------------- OTHER ----------------

    [System.Serializable]
    public class DeviceTestIOS
    {
        public string name;
        public string udid;
        public string os;
    }

    #endregion ---------------- OTHER ----------------
}

/// <summary>
/// Async helpers that hand back their result through callbacks. Each caller passes the local file
/// path, which acts as the cache key on later calls.
/// </summary>
public class JalnenixTask
{
    public static async UniTask TaskLoadImage(
        string filePath, int index, Action<Sprite> onSuccessCallBack, Action onErrorCallback)
    {
        // The wait grows with index: index 0 starts at once and index 3 waits 3000 ms, so a batch
        // of calls loads one image per second.
        await UniTask.Delay(TimeSpan.FromMilliseconds(1000 * index));
        if (string.IsNullOrEmpty(filePath))
        {
            onErrorCallback?.Invoke();
            return;
        }

        // No download is attempted here; a missing file goes straight to onErrorCallback.
        if (File.Exists(filePath))
        {
            var loadedData = ES3.LoadImage(filePath);

            var spr = Sprite.Create(loadedData, new Rect(0f, 0f, loadedData.width, loadedData.height), Vector2.one / 2f);
            onSuccessCallBack?.Invoke(spr);
        }
        else
        {
            onErrorCallback?.Invoke();
        }
    }

    public static async UniTask TaskDownloadImage(
        string url, string filePath, bool isSaveImage, Action<Sprite> onSuccessCallBack, Action onErrorCallback)
    {
        if (string.IsNullOrEmpty(url))
        {
            onErrorCallback?.Invoke();
            return;
        }

        // A file already at filePath is used without any network request, even if the URL now
        // points to a different image.
        if (File.Exists(filePath))
        {
            var loadedData = ES3.LoadImage(filePath);

            var spr = Sprite.Create(loadedData, new Rect(0f, 0f, loadedData.width, loadedData.height), Vector2.one / 2f);

            onSuccessCallBack?.Invoke(spr);
        }
        else
        {
            using var www = UnityWebRequestTexture.GetTexture(url);
            // UnityWebRequest timeout is in seconds, so a request that has not finished after 10
            // seconds is aborted and handled in the catch or the error check below.
            www.timeout = 10;
            try
            {
                await www.SendWebRequest().WithCancellation(CancellationToken.None);
            }
            catch (Exception)
            {
                onErrorCallback?.Invoke();
                return;
            }

            // A request that ends without throwing can still carry a network or HTTP error, so
            // this second check is needed before the texture is read.
            if (!www.isDone || www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
                onErrorCallback?.Invoke();
                return;
            }

            var loadedData = DownloadHandlerTexture.GetContent(www);
            var spr = Sprite.Create(loadedData, new Rect(0f, 0f, loadedData.width, loadedData.height), Vector2.one / 2f);

            // Saving makes the next call with the same filePath take the cache branch above.
            // Without it every call downloads again.
            if (isSaveImage)
            {
                ES3.SaveImage(loadedData, filePath);
            }

            onSuccessCallBack?.Invoke(spr);
        }
    }

    public static async UniTask TaskDownloadAudioClip(
        string urlClip, string filePath, bool isSave, Action<AudioClip> onSuccessCallback,
        Action onErrorCallback)
    {
        if (string.IsNullOrEmpty(urlClip))
        {
            onErrorCallback?.Invoke();
            return;
        }

        AudioClip audioClip = null;
        var audioType = AudioType.WAV;
        var extension = String.Empty;
        // The audio type depends only on the URL suffix, and EndsWith is case-sensitive. A URL
        // ending in ".wav" is loaded as WAV and saved as ".wav"; any other URL, including one
        // ending in ".WAV", is treated as MPEG and saved with ".mp3".
        if (urlClip.EndsWith(".wav"))
        {
            audioType = AudioType.WAV;
            extension = ".wav";
        }
        else
        {
            audioType = AudioType.MPEG;
            extension = ".mp3";
        }

        // filePath is given without an extension, so "clips/a" plus a ".wav" URL becomes
        // "clips/a.wav" for both the cache check and the save.
        var newFilePath = string.Format("{0}{1}", filePath, extension);
        if (File.Exists(newFilePath))
        {
            onSuccessCallback?.Invoke(ES3.LoadAudio(newFilePath, audioType));
            return;
        }

        var audioType1 = AudioType.WAV;
        if (urlClip.EndsWith(".wav"))
        {
            audioType1 = AudioType.WAV;
            extension = ".wav";
        }
        else
        {
            audioType1 = AudioType.MPEG;
            extension = ".mp3";
        }

        using UnityWebRequest www = UnityWebRequestMultimedia.GetAudioClip(urlClip, audioType1);
        // This request has no timeout, unlike the image download. An exception from the request
        // reaches onErrorCallback and is never rethrown.
        try
        {
            await www.SendWebRequest();
        }
        catch (Exception)
        {
            Debug.Log(www.error);
            onErrorCallback?.Invoke();
            return;
        }

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            onErrorCallback?.Invoke();
        }
        else
        {
            audioClip = DownloadHandlerAudioClip.GetContent(www);

            if (isSave)
            {
                // The raw downloaded bytes are saved rather than the decoded clip, so
                // ES3.LoadAudio can decode them on a later call with the same audio type.
                ES3.SaveRaw(www.downloadHandler.data, newFilePath);
            }

            onSuccessCallback?.Invoke(audioClip);
        }
    }


    public static async UniTask TaskDownloadVideo(string urlClip, string filePath,
        Action onSuccessCallback, Action onErrorCallback)
    {
        if (string.IsNullOrEmpty(urlClip))
        {
            onErrorCallback?.Invoke();
            return;
        }
    }
}
