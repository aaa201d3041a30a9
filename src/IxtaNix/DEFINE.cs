/*
 * Static helpers and shared constants for the IxtaNix screens: scene names, PlayerPrefs key
 * strings, and checks that read server state held by APIRequest.instance and DataManager.Instance.
 * Time checks go through GetTimeCurrent, which uses the config response's current_time once config
 * is loaded and the device clock before that. The image helpers form one path: LoadImage uses the
 * cached file at a path when it exists; otherwise DownloadImage starts a WWW request whose
 * coroutine saves the bytes with SaveImage, reads them back with LoadImageByte and assigns the
 * sprite. All fields are public, static and writable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace IxtaNix
{
    public class DEFINE
    {
        /// <summary>
        /// Delay passed to TaskUtil.Delay by the register popups before they load an MHBL scene or
        /// destroy themselves.
        /// </summary>
        public static float TIME_LOADING = 0.15f;
        /// <summary>
        /// Scene names are passed to SceneManager by name, so each must match a scene name in the
        /// build settings.
        /// </summary>
        public static string SCENE_HOME = "HomeIxtaNix";
        public static string SCENE_FIRST_SCENE = "Class_FirstScene";
        public static string SCENE_HOME_ACCOUNT = "Class_Account";
        public static string SCENE_GAME = "GameIxtaNix";
        public static string SCENE_MHBL = "MHBLIxtaNix";
        public static string SCENE_MHBL_FLASHSALE = "MHBLIxtaNixFlashSale";
        public static string SCENE_VIDEO_CALL = "VideoCall";
        public static string SCENE_TOPIC = "TopicIxtaNix";
        public static string SCENE_LIST_LEVEL = "LevelIxtaNix";
        public static string SCENE_LIVE_CLASS = "LiveClassIxtaNix";
        public static string SCENE_SHOP = "ShopIxtaNix";

        public static string SCENE_CATEGORIES = "Class_Categories";
        public static string SCENE_STICKER_DETAIL = "Class_StickerTopicDetail";
        public static string SCENE_ADD_STICKER = "Class_AddSticker";
        public static string SCENE_CATEGORY_STORY_DETAIL = "Class_StoryDetail";
        public static string SCENE_CATEGORY_GAME = "Class_CategoryGame";
        public static string SCENE_CATEGORY_RATING = "Class_CategoryRating";
        public static string SCENE_SUPER_MARKET = "SupperMarketGame";
        public static string SCENE_HOLIDAY = "HolidayIxtaNix";

        public static string PATH_LOCAL = string.Empty;

        /// <summary>
        /// Returns the server's time once APIRequest has loaded dataConfig, and the device's local
        /// time before that.
        /// </summary>
        public static DateTime GetTimeCurrent()
        {
            if (APIRequest.instance.dataConfig == null)
            {
                return DateTime.Now;
            }
            else
            {
                // Convert.ToDateTime parses with the current culture, so current_time must be in a
                // format that culture reads, or FormatException is thrown.
                return Convert.ToDateTime(APIRequest.instance.dataConfig.data.current_time);
            }
        }

        /// <summary>
        /// True when the current home lesson's id is one of the semicolon-separated ids in the
        /// config entry keyed CYROTO_FINAL_TEST_ID_LIST. Example: value "101;205;330" with lesson
        /// id 205 gives true, and id 206 gives false.
        /// </summary>
        public static bool isReportFinal()
        {
            if (APIRequest.instance.dataConfig is not null && APIRequest.instance.dataConfig.data is not null)
            {
                List<NodeConfig> lstConfigs = APIRequest.instance.dataConfig.data.configs;
                try
                {
                    // Single throws when the key is missing or appears more than once; the catch
                    // below turns that, and any null on the way to the lesson id, into false.
                    string dataStrings = lstConfigs.Single(a => a.key.Equals("CYROTO_FINAL_TEST_ID_LIST")).value;
                    if (dataStrings != null)
                    {
                        string[] arr_str = dataStrings.Split(';');
                        foreach (string item in arr_str)
                        {
                            // Items are compared as exact strings, so an item with spaces such as
                            // " 205" does not match id 205.
                            if (item != null && item.Equals(DataManager.Instance._homeLessonCurrent._id.ToString()))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Whole days since the first user's created_at, measured against GetTimeCurrent;
        /// TimeSpan.Days drops partial days, so an account created 47 hours ago reports 1. users[0]
        /// is read without checks, so userInfo must hold at least one user.
        /// </summary>
        public static int getDayLearn()
        {
            DateTime dateAcc = Convert.ToDateTime(APIRequest.instance.userInfo.users[0].created_at);
            return (Convert.ToDateTime(DEFINE.GetTimeCurrent()) - dateAcc).Days;
        }

        public static BottomMenu _currentMenu = BottomMenu.NONE;

        public static string SELECTED_LEVEL_ID = "SELECTED_LEVEL_ID";
        public static string SELECTED_WEEK = "SELECTED_WEEK";
        public static string SELECTED_WEEK_INDEX = "SELECTED_WEEK_INDEX";
        public static string SELECTED_WEEK_INDEX_MAX = "SELECTED_WEEK_INDEX_MAX";
        public static string SELECTED_NAME = "SELECTED_NAME";
        public static string SELECTED_NAME_VI = "SELECTED_NAME_VI";

        /// <summary>
        /// KEY_TIME_LOGIN, KEY_RESET_LOGIN and KEY_SHOW_POPUP_FULL are PlayerPrefs keys used by
        /// checkNewDay; changing their text leaves values already stored under the old keys unread.
        /// </summary>
        public static string KEY_SAVE_DELETE = "KEY_SAVE_DELETE";
        public static string KEY_TIME_SAVE = "KEY_TIME_SAVE";
        public static string KEY_TIME_LOGIN = "KEY_TIME_LOGIN";
        public static string KEY_RESET_LOGIN = "KEY_RESET_LOGIN";
        public static string KEY_SHOW_POPUP_FULL = "KEY_SHOW_POPUP_FULL";
        public static string NO = "NO";
        public static string YES = "YES";

        public static int NUM_TAB_SPEAK_USER = 5;
        public static int COUNT_TAB_SPEAK_USER = 0;
        public static string ID_LESSON_PREVIOUS = "PreviousLessonClick";

        public static bool isScreenRabbit = false;

        /// <summary>
        /// Tracks the first open of each day in PlayerPrefs. The day is saved as MM/dd/yyyy with
        /// the invariant culture, so it parses back to midnight of that day: opening at 00:30 the
        /// next day gives about 1.02 days and counts as new, while any later open on the same day
        /// stays under 1.
        /// </summary>
        public static void checkNewDay()
        {
            string[] formats = { "MM/dd/yyyy" };
            var timeOpen = DEFINE.GetTimeCurrent();
            if (PlayerPrefs.HasKey(DEFINE.KEY_TIME_LOGIN))
            {
                DateTime parsedTime;
                // A stored value that doesn't parse is treated as one day before now, which makes
                // the difference exactly 1 day and lets the branch below run.
                if (!DateTime.TryParseExact(PlayerPrefs.GetString(DEFINE.KEY_TIME_LOGIN), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedTime))
                {
                    parsedTime = DEFINE.GetTimeCurrent().AddDays(-1);
                }

                var days = timeOpen - parsedTime;

                // Runs only when at least a day has passed and the reset flag is anything but NO;
                // a missing flag reads as NO. While the flag is NO nothing is written, not even
                // the new day.
                if (days.TotalDays >= 1 && !PlayerPrefs.GetString(KEY_RESET_LOGIN, DataInfo.NO).Equals(DataInfo.NO))
                {
                    // Marks the reset as pending, sets KEY_SHOW_POPUP_FULL to NO and stores today,
                    // so the next call on the same day stays under 1 day.
                    PlayerPrefs.SetString(KEY_RESET_LOGIN, DataInfo.YES);
                    PlayerPrefs.SetString(DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.NO);
                    PlayerPrefs.SetString(DEFINE.KEY_TIME_LOGIN, timeOpen.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
                }
            }
            else
            {
                // First run with no saved day: all three keys are set at once, with the same
                // values a new day would write.
                PlayerPrefs.SetString(DEFINE.KEY_SHOW_POPUP_FULL, DataInfo.NO);
                PlayerPrefs.SetString(DEFINE.KEY_TIME_LOGIN, timeOpen.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture));
                PlayerPrefs.SetString(KEY_RESET_LOGIN, DataInfo.YES);
            }
        }

        /// <summary>
        /// True only when the configured current level is 124 and weekIndex is 0; any other level
        /// or week gives false.
        /// </summary>
        public static bool isWeek0Level1()
        {
            if (DataManager.Instance.ixtaNixConfig.currentLevel != 124)
            {
                return false;
            }
            if (DataManager.Instance.ixtaNixConfig.weekIndex != 0)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Follows profileUser.data.levelInfosClass and returns true only when the entry keyed
        /// "124" exists, is not null and its lessonFinished list holds "12084". A null at any step
        /// gives false. The ids are strings here, while isL1 compares the same ids as ints.
        /// </summary>
        public static bool isCompleteL1()
        {
            if (APIRequest.instance.profileUser != null)
            {
                if (APIRequest.instance.profileUser.data != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                    {
                        // Checking the key first means a missing entry gives false, not
                        // KeyNotFoundException from the indexer below.
                        if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x => x.Key.Equals("124")))
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass["124"]!= null)
                            {
                                if (APIRequest.instance.profileUser.data.levelInfosClass["124"].lessonFinished.Exists(x => x.Equals("12084")))
                                {
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// True only for lesson id 12084 while the configured current level is 124, the same pair
        /// that isCompleteL1 looks for in the profile.
        /// </summary>
        public static bool isL1(int _idLesson)
        {
            if (DataManager.Instance.ixtaNixConfig.currentLevel != 124)
            {
                return false;
            }
            if (_idLesson != 12084)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// An empty partFinishL1MKT returns false at once, so isCompleteL1 is not consulted in that
        /// case even when it would return true. Otherwise the level "124" entry counts as complete
        /// when its partPoints has that part as a key; failing that, isCompleteL1 decides.
        /// </summary>
        public static bool isCompleteL1ByMKT()
        {
            if (string.IsNullOrEmpty(DataManager.Instance.ixtaNixConfig.partFinishL1MKT))
            {
                return false;
            }
            // profileUser is checked for null here, as in isCompleteL1.
            if (APIRequest.instance.profileUser != null && APIRequest.instance.profileUser.data != null)
            {
                if (APIRequest.instance.profileUser.data.levelInfosClass != null)
                {
                    if (APIRequest.instance.profileUser.data.levelInfosClass.Any(x => x.Key.Equals("124")))
                    {
                        if (APIRequest.instance.profileUser.data.levelInfosClass["124"] != null)
                        {
                            if (APIRequest.instance.profileUser.data.levelInfosClass["124"].partPoints.ContainsKey(DataManager.Instance.ixtaNixConfig.partFinishL1MKT))
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            if (DEFINE.isCompleteL1())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Loads without blocking; LoadSceneCompleted is attached to the returned operation, so
        /// WaitingCycle is hidden when loading finishes.
        /// </summary>
        public static void LoadSceneAsynch(string _name)
        {
            SceneManager.LoadSceneAsync(_name).completed += LoadSceneCompleted;
        }

        public static void LoadSceneCompleted(AsyncOperation asyncOperation)
        {
            WaitingCycle.HideCycle();
        }

        /// <summary>
        /// Loads by name, then clears Unity's cache, forces a garbage collection and starts
        /// unloading unreferenced assets. Unlike LoadSceneAsynch, it does not hide WaitingCycle.
        /// </summary>
        public static void LoadScene(string _name)
        {
            SceneManager.LoadScene(_name);
            Caching.ClearCache();
            GC.Collect();
            Resources.UnloadUnusedAssets();
        }

        public static string getNameScene()
        {
            return SceneManager.GetActiveScene().name;
        }

        /// <summary>
        /// Opens a fixed tel: URL through Application.OpenURL.
        /// </summary>
        public static void PhoneCall()
        {
            string url = "tel:" + "+84900000000";
            if (!string.IsNullOrEmpty(url))
                Application.OpenURL(url);
        }

        /// <summary>
        /// False for null, empty or whitespace-only text; any other text passes.
        /// </summary>
        public static bool ValidateInputText(string text)
        {
            if (string.IsNullOrEmpty(text) || string.IsNullOrWhiteSpace(text))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A number starting with "0" needs at least 10 characters and any other needs at least 9:
        /// "090123456" (9 characters, leading 0) fails, while "901234567" passes. Only length and
        /// the leading character are checked, and numbers must not be null.
        /// </summary>
        public static bool ValidateInputPhoneNumbers(string numbers)
        {
            if (numbers.StartsWith("0") && numbers.Length < 10)
            {
                return false;
            }
            else if (numbers.Length < 9)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// The pattern is not anchored, so one ASCII letter or digit anywhere in the trimmed text
        /// is enough: "#a!" passes and "---" fails.
        /// </summary>
        public static bool ValidateInputCode(string code)
        {
            Regex regex = new Regex("[a-zA-Z0-9]");
            if (string.IsNullOrEmpty(code) || string.IsNullOrWhiteSpace(code) || !regex.IsMatch(code.Trim()))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the length is checked: any four or more characters pass, digits or not. otp must
        /// not be null.
        /// </summary>
        public static bool ValidateInputOTP(string otp)
        {
            if (otp.Length < 4)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// The pattern is not anchored, so the input passes when it contains at least one letter,
        /// digit or underscore; "a b!" passes.
        /// </summary>
        public static bool CheckValidInputUsername(string textInput)
        {
            if (string.IsNullOrEmpty(textInput) || string.IsNullOrWhiteSpace(textInput))
            {
                return false;
            }
            Regex regex = new Regex("[a-zA-Z0-9_]");
            if (regex.IsMatch(textInput))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Expects word characters, dots or hyphens, then @ and one domain label, followed by one
        /// or more suffixes of 2 or 3 word characters each. So ".com" and ".co.uk" endings pass,
        /// while a four-letter ending such as ".info" fails.
        /// </summary>
        public static bool CheckValidInputEmail(string textInput)
        {
            string email = "^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$";
            if (Regex.IsMatch(textInput, email))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// An empty url does nothing. When the file at _path exists, it is decoded into the Image
        /// right away; otherwise the image is downloaded, saved to _path and assigned when the
        /// request finishes.
        /// </summary>
        public static void LoadImage(string _url, Image _img, string _path)
        {
            if (string.IsNullOrEmpty(_url))
            {
                return;
            }
            if (!_url.Contains("https://"))
            {
                _url = LocalPathUtils.domain + _url;
            }
            // The download also writes _path, so later calls with the same path read from disk.
            if (!File.Exists(_path))
            {
                DEFINE.DownloadImage(_url, _path, _img);
            }
            else
            {
                if (_img != null)
                {
                    byte[] imageBytes = File.ReadAllBytes(_path);
                    // The 8x8 size is only a starting size; Texture2D.LoadImage resizes the
                    // texture to the decoded image.
                    Texture2D texture = new Texture2D(8, 8);
                    texture.LoadImage(imageBytes);
                    // Pivot is the bottom-left corner with one pixel per unit here, while the
                    // download path uses a centred pivot and Unity's default pixels per unit.
                    Sprite newSprite = Sprite.Create(texture,
                        new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.zero, 1);
                    _img.sprite = newSprite;
                }
            }
        }

        /// <summary>
        /// The request starts when WWW is constructed; the coroutine that waits on it runs on
        /// DataManager.Instance, not on the caller, so it follows that object's lifetime.
        /// </summary>
        public static void DownloadImage(string _url, string _pathSave, Image _img = null)
        {
            var www = new WWW(_url);
            DataManager.Instance.StartCoroutine(DEFINE.DownloadImageProgress(www, _pathSave, _url, _img));
        }

        /// <summary>
        /// Waits for the request to finish. On success it saves the bytes and then reads the file
        /// back, so the sprite comes from the same cached file LoadImage uses next time.
        /// </summary>
        public static IEnumerator DownloadImageProgress(WWW _www, string _savePath, string _url, Image _img = null)
        {
            yield return _www;
            if (string.IsNullOrEmpty(_www.error))
            {
                DEFINE.SaveImage(_savePath, _www.bytes);

                if (_img != null)
                {
                    byte[] imageBytes = LoadImageByte(_savePath);
                    Texture2D texture = new Texture2D(2, 2);
                    texture.LoadImage(imageBytes);
                    Sprite newSprite = Sprite.Create(texture,
                        new Rect(0.0f, 0.0f, texture.width, texture.height), Vector2.one / 2f);
                    _img.sprite = newSprite;
                }
            }
            else
            {
                // On failure nothing is saved and the Image keeps its current sprite; the error is
                // only logged.
                Debug.Log("Error: " + _www.error + " --url: " + _url);
            }
        }

        /// <summary>
        /// Creates missing parent directories and then writes. Write failures are logged as
        /// warnings and not rethrown.
        /// </summary>
        public static void SaveImage(string path, byte[] imageBytes)
        {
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
        /// Returns the file's full contents, or null when the directory or file is missing or the
        /// read throws.
        /// </summary>
        public static byte[] LoadImageByte(string path)
        {
            byte[] loadImageByte = null;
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
                loadImageByte = File.ReadAllBytes(path);
            }
            catch (Exception e)
            {
                Debug.LogWarning("Error: " + e.Message);
            }
            return loadImageByte;
        }

        /// <summary>
        /// Throws when _index is outside the parts list; the part matches when its name or
        /// description contains "jalnenix call" in any case.
        /// </summary>
        public static bool isJalnenixCall(int _index)
        {
            if (APIRequest.instance.dataPart == null)
            {
                return false;
            }

            // Both name and description must be non-empty before either is searched, so a name
            // "Jalnenix Call 1" with an empty description returns false.
            if (string.IsNullOrEmpty(APIRequest.instance.dataPart.parts[_index].name))
            {
                return false;
            }
            if (string.IsNullOrEmpty(APIRequest.instance.dataPart.parts[_index].description))
            {
                return false;
            }

            if (APIRequest.instance.dataPart.parts[_index].name.ToLower().Contains("jalnenix call"))
            {
                return true;
            }

            if (APIRequest.instance.dataPart.parts[_index].description.ToLower().Contains("jalnenix call"))
            {
                return true;
            }

            return false;
        }
    }
}
