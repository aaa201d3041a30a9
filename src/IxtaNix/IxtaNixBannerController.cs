/*
 * Fetches banner metadata from APIRequest and saves each banner image under
 * Application.persistentDataPath, in a folder named after that banner set's edit day. A regular
 * set and a flash-sale set run the same chain, each on its own fields and folders. InitData or
 * InitDataFlashSale waits for the API callback, writes the paths into fields and starts the small
 * check. The small check either downloads the small banners or skips them, and both roads lead to
 * the big check unless the data is null; the big check waits 2 s and then downloads the big
 * banners. The path fields are the shared state every later step reads, so the Init callback must
 * run first.
 */
using Cysharp.Threading.Tasks;
using System;
using System.IO;
using UnityEngine;

namespace IxtaNix
{
    public class IxtaNixBannerController : MonoBehaviour
    {


        /// <summary>
        /// These four paths are used by the regular flow; the flash-sale flow keeps its own four
        /// below, so running both at once does not mix their folders.
        /// </summary>
        string PATH_BANNER_SMALL = string.Empty;
        string PATH_BANNER_BIG = string.Empty;
        /// <summary>
        /// The delete-folder paths are the parents of the dated folders. Their subfolders are wiped
        /// when the dated folder for the current edit day is missing.
        /// </summary>
        string PATH_DELETE_FOLDER_SMALL = string.Empty;
        string PATH_DELETE_FOLDER_BIG = string.Empty;

        /// <summary>
        /// These flash-sale counterparts are filled only inside InitDataFlashSale's callback. Until
        /// then they are empty strings, so the flash-sale check and download methods must not run
        /// earlier.
        /// </summary>
        string PATH_BANNER_SMALL_FLASH_SALE = string.Empty;
        string PATH_BANNER_BIG_FLASH_SALE = string.Empty;
        string PATH_DELETE_FOLDER_SMALL_FLASH_SALE = string.Empty;
        string PATH_DELETE_FOLDER_BIG_FLASH_SALE = string.Empty;

        /// <summary>
        /// Returns at once. Paths and downloads happen only when GetIxtaNixBanner reports success,
        /// so a false result leaves the fields empty and nothing is fetched.
        /// </summary>
        public void InitData()
        {

            APIRequest.instance.GetIxtaNixBanner(isDone =>
            {
                if (isDone)
                {


                    // Convert.ToDateTime parses with the current culture and throws on text it
                    // cannot read, which ends the callback before any path is set.
                    DateTime dayEditSmall = Convert.ToDateTime(APIRequest.instance.bannerIxtaNix.dataBanner.dayEditBannerSmall);
                    // The name is Year-Month-Day with no zero padding, so a single-digit month or
                    // day keeps one digit. A new edit day gives a new folder name and so forces a
                    // fresh download.
                    string nameSmall = string.Format("{0}-{1}-{2}", dayEditSmall.Year, dayEditSmall.Month, dayEditSmall.Day);


                    DateTime dayEditBig = Convert.ToDateTime(APIRequest.instance.bannerIxtaNix.dataBanner.dayEditBannerBig);
                    string nameBig = string.Format("{0}-{1}-{2}", dayEditBig.Year, dayEditBig.Month, dayEditBig.Day);


                    // Each dated folder sits inside its delete folder, as in
                    // <persistentDataPath>/BannerSmall/<nameSmall>. This nesting is what lets the
                    // check methods clear stale days by deleting sibling folders.
                    PATH_BANNER_SMALL = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerSmall", nameSmall);
                    PATH_BANNER_BIG = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerBig", nameBig);

                    PATH_DELETE_FOLDER_SMALL = string.Format("{0}/{1}", Application.persistentDataPath, "BannerSmall");
                    PATH_DELETE_FOLDER_BIG = string.Format("{0}/{1}", Application.persistentDataPath, "BannerBig");

                    // Only the small check starts here; the big set is reached through it rather
                    // than started directly.
                    CheckFolderAvailableBannerSmall(PATH_BANNER_SMALL, PATH_DELETE_FOLDER_SMALL);
                }
            }).Forget();
        }
        /// <summary>
        /// Suppose the parent folder exists and the dated folder is present. The small banners then
        /// count as cached, and control goes straight to the big check without calling
        /// DownloadBannerSmall, so a file missing inside that folder is not fetched again.
        /// </summary>
        private void CheckFolderAvailableBannerSmall(string _path, string _pathDeleteFolder)
        {
            if (Directory.Exists(_pathDeleteFolder))
            {
                var available = Directory.Exists(_path);
                if (!available)
                {
                    // The dated folder is missing, so each subfolder of the parent belongs to an
                    // older edit day and is removed with its contents before downloading. Files
                    // lying directly in the parent are left in place.
                    DirectoryInfo di_2 = new DirectoryInfo(_pathDeleteFolder);

                    foreach (DirectoryInfo dir in di_2.GetDirectories())
                    {
                        dir.Delete(true);
                    }

                    DownloadBannerSmall().Forget();
                }
                else
                {
                    CheckFolderAvailableBannerBig(PATH_BANNER_BIG, PATH_DELETE_FOLDER_BIG).Forget();
                }
            }
            else
            {
                // With no parent folder there is nothing stale to delete, so the method logs and
                // goes straight to the download.
                Debug.LogError("not exit path delete folder");

                DownloadBannerSmall().Forget();

            }
        }

        /// <summary>
        /// The 2000 ms delay runs before any check, so the big set starts at least two seconds
        /// after the small step hands off. Every branch ends in DownloadBannerBig. Older dated
        /// subfolders are deleted first only when the parent exists but the dated folder does not.
        /// </summary>
        private async UniTaskVoid CheckFolderAvailableBannerBig(string _path, string _pathDeleteFolder)
        {

            await UniTask.Delay(2000);

            if (Directory.Exists(_pathDeleteFolder))
            {
                var available = Directory.Exists(_path);
                if (!available)
                {
                    DirectoryInfo di_2 = new DirectoryInfo(_pathDeleteFolder);

                    foreach (DirectoryInfo dir in di_2.GetDirectories())
                    {
                        dir.Delete(true);
                    }

                    DownloadBannerBig().Forget();
                }
                else
                {
                    // Unlike the small check, a present dated folder does not skip the download.
                    // DownloadBannerBig then skips each file that already exists.
                    DownloadBannerBig().Forget();
                }
            }
            else
            {
                DownloadBannerBig().Forget();
            }
        }
        /// <summary>
        /// Returns without continuing to the big set when the data is null, so the big banners are
        /// then never downloaded in this run; an empty small list moves straight on to the big set.
        /// </summary>
        private async UniTaskVoid DownloadBannerSmall()
        {
            // The data is read from the shared APIRequest instance after this 100 ms delay, so it
            // reflects whatever that instance holds at that moment.
            await UniTask.Delay(100);

            if (APIRequest.instance.bannerIxtaNix == null)
            {
                return;
            }
            else if (APIRequest.instance.bannerIxtaNix.dataBanner.bannerSmall.Count == 0)
            {
                CheckFolderAvailableBannerBig(PATH_BANNER_BIG, PATH_DELETE_FOLDER_BIG).Forget();
                return;
            }
            else
            {
                // File names come from list position, not from the URL. Index 0 becomes 1, so a
                // first banner whose URL ends in .png is saved as <PATH_BANNER_SMALL>/1.png. Any
                // other ending gets .jpg, including .PNG, because this EndsWith check is
                // case-sensitive.
                for (int i = 0; i < APIRequest.instance.bannerIxtaNix.dataBanner.bannerSmall.Count; i++)
                {
                    string url = APIRequest.instance.bannerIxtaNix.dataBanner.bannerSmall[i].url;

                    var temp = string.Empty;


                    if (url.EndsWith(".png"))
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "png");
                    }
                    else
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL, i + 1, "jpg");
                    }

                    // An existing file at that path is kept and not downloaded again. Within one
                    // dated folder, a changed URL at the same position therefore keeps the old
                    // image; only a new edit day gives new paths.
                    if (!File.Exists(temp))
                    {
                        DEFINE.LoadImage(url, null, temp);
                    }
                }

                // Control passes to the big check right after the loop. No result of LoadImage is
                // checked before moving on.
                CheckFolderAvailableBannerBig(PATH_BANNER_BIG, PATH_DELETE_FOLDER_BIG).Forget();
            }
        }
        private async UniTaskVoid DownloadBannerBig()
        {
            // This uses the same 100 ms delay and null check as the small download.
            await UniTask.Delay(100);

            if (APIRequest.instance.bannerIxtaNix == null)
            {
                return;
            }
            else if (APIRequest.instance.bannerIxtaNix.dataBanner.bannerBig.Count == 0)
            {
                // An empty big list ends the chain here, because nothing is called after the big
                // download.
                return;
            }
            else
            {
                // The naming matches the small loop but saves into PATH_BANNER_BIG, so small and
                // big files with the same index live in different folders.
                for (int i = 0; i < APIRequest.instance.bannerIxtaNix.dataBanner.bannerBig.Count; i++)
                {
                    string url = APIRequest.instance.bannerIxtaNix.dataBanner.bannerBig[i].url;

                    var temp = string.Empty;


                    if (url.EndsWith(".png"))
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "png");
                    }
                    else
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG, i + 1, "jpg");
                    }

                    if (!File.Exists(temp))
                    {
                        DEFINE.LoadImage(url, null, temp);
                    }
                }


            }
        }

        #region FLASH SALE
        /// <summary>
        /// Mirrors InitData with the flash-sale API call and data. It writes only the _FLASH_SALE
        /// fields and the BannerSmallFlashSale and BannerBigFlashSale folders, so the two chains
        /// never share files.
        /// </summary>
        public void InitDataFlashSale()
        {
            APIRequest.instance.GetBannerIxtaNixFlashSale(isDone =>
            {
                if (isDone)
                {
                    DateTime dayEditSmall = Convert.ToDateTime(APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.dayEditBannerSmall);
                    string nameSmall = string.Format("{0}-{1}-{2}", dayEditSmall.Year, dayEditSmall.Month, dayEditSmall.Day);


                    DateTime dayEditBig = Convert.ToDateTime(APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.dayEditBannerBig);
                    string nameBig = string.Format("{0}-{1}-{2}", dayEditBig.Year, dayEditBig.Month, dayEditBig.Day);


                    PATH_BANNER_SMALL_FLASH_SALE = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerSmallFlashSale", nameSmall);
                    PATH_BANNER_BIG_FLASH_SALE = string.Format("{0}/{1}/{2}", Application.persistentDataPath, "BannerBigFlashSale", nameBig);

                    PATH_DELETE_FOLDER_SMALL_FLASH_SALE = string.Format("{0}/{1}", Application.persistentDataPath, "BannerSmallFlashSale");
                    PATH_DELETE_FOLDER_BIG_FLASH_SALE = string.Format("{0}/{1}", Application.persistentDataPath, "BannerBigFlashSale");

                    CheckFolderAvailableBannerSmallFlashSale(PATH_BANNER_SMALL_FLASH_SALE, PATH_DELETE_FOLDER_SMALL_FLASH_SALE);
                }
            }).Forget();
        }
        /// <summary>
        /// Makes the same decision as CheckFolderAvailableBannerSmall for the flash-sale folders. A
        /// present dated folder skips the small download and goes to the flash-sale big check.
        /// </summary>
        private void CheckFolderAvailableBannerSmallFlashSale(string _path, string _pathDeleteFolder)
        {
            if (Directory.Exists(_pathDeleteFolder))
            {
                var available = Directory.Exists(_path);
                if (!available)
                {
                    DirectoryInfo di_2 = new DirectoryInfo(_pathDeleteFolder);

                    foreach (DirectoryInfo dir in di_2.GetDirectories())
                    {
                        dir.Delete(true);
                    }

                    DownloadBannerSmallFlashSale().Forget();
                }
                else
                {
                    CheckFolderAvailableBannerBigFlashSale(PATH_BANNER_BIG_FLASH_SALE, PATH_DELETE_FOLDER_BIG_FLASH_SALE).Forget();
                }
            }
            else
            {
                Debug.LogError("not exit path delete folder");

                DownloadBannerSmallFlashSale().Forget();

            }
        }

        /// <summary>
        /// After waiting 2000 ms, every branch downloads the flash-sale big banners. Older dated
        /// subfolders are deleted first only when the parent exists and the dated folder does not.
        /// </summary>
        private async UniTaskVoid CheckFolderAvailableBannerBigFlashSale(string _path, string _pathDeleteFolder)
        {

            await UniTask.Delay(2000);

            if (Directory.Exists(_pathDeleteFolder))
            {
                var available = Directory.Exists(_path);
                if (!available)
                {
                    DirectoryInfo di_2 = new DirectoryInfo(_pathDeleteFolder);

                    foreach (DirectoryInfo dir in di_2.GetDirectories())
                    {
                        dir.Delete(true);
                    }

                    DownloadBannerBigFlashSale().Forget();
                }
                else
                {
                    DownloadBannerBigFlashSale().Forget();
                }
            }
            else
            {
                DownloadBannerBigFlashSale().Forget();
            }
        }
        /// <summary>
        /// Returns on null data, which also skips the flash-sale big banners; an empty list moves
        /// straight on to the flash-sale big banners.
        /// </summary>
        private async UniTaskVoid DownloadBannerSmallFlashSale()
        {
            // After the 100 ms delay this reads bannerIxtaNixFlashSale, not bannerIxtaNix.
            await UniTask.Delay(100);

            if (APIRequest.instance.bannerIxtaNixFlashSale == null)
            {
                return;
            }
            else if (APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerSmall.Count == 0)
            {
                CheckFolderAvailableBannerBigFlashSale(PATH_BANNER_BIG_FLASH_SALE, PATH_DELETE_FOLDER_BIG_FLASH_SALE).Forget();
                return;
            }
            else
            {
                // Uses the same index-based naming as the regular loop. A third banner whose URL
                // does not end in .png becomes <PATH_BANNER_SMALL_FLASH_SALE>/3.jpg.
                for (int i = 0; i < APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerSmall.Count; i++)
                {
                    string url = APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerSmall[i].url;

                    var temp = string.Empty;


                    if (url.EndsWith(".png"))
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL_FLASH_SALE, i + 1, "png");
                    }
                    else
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_SMALL_FLASH_SALE, i + 1, "jpg");
                    }

                    if (!File.Exists(temp))
                    {
                        DEFINE.LoadImage(url, null, temp);
                    }
                }

                // Hands over to the flash-sale big check once each small file has been passed to
                // LoadImage or skipped as already present.
                CheckFolderAvailableBannerBigFlashSale(PATH_BANNER_BIG_FLASH_SALE, PATH_DELETE_FOLDER_BIG_FLASH_SALE).Forget();
            }
        }
        /// <summary>
        /// This is the last step of the flash-sale chain. After 100 ms it passes each big banner
        /// not already on disk to LoadImage with a path in PATH_BANNER_BIG_FLASH_SALE, and calls
        /// nothing afterwards.
        /// </summary>
        private async UniTaskVoid DownloadBannerBigFlashSale()
        {
            await UniTask.Delay(100);

            if (APIRequest.instance.bannerIxtaNixFlashSale == null)
            {
                return;
            }
            else if (APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerBig.Count == 0)
            {
                return;
            }
            else
            {
                for (int i = 0; i < APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerBig.Count; i++)
                {
                    string url = APIRequest.instance.bannerIxtaNixFlashSale.dataBanner.bannerBig[i].url;

                    var temp = string.Empty;


                    if (url.EndsWith(".png"))
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG_FLASH_SALE, i + 1, "png");
                    }
                    else
                    {
                        temp = string.Format("{0}/{1}.{2}", PATH_BANNER_BIG_FLASH_SALE, i + 1, "jpg");
                    }

                    if (!File.Exists(temp))
                    {
                        DEFINE.LoadImage(url, null, temp);
                    }
                }


            }
        }
        #endregion

    }
}
