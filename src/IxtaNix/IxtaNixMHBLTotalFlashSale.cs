/*
 * Shows the sales content in a portrait window. On start it instantiates the built-in _mhblBackup
 * prefab under _transParent. LoadBundleMHBL can instead load a prefab from a downloaded asset
 * bundle file; when the bundle or its prefab can't be loaded, it deletes the file and falls back
 * to the backup. _loading is shown while content loads and hidden once it is placed.
 */
using System.Collections;
using System.IO;
using Cysharp.Threading.Tasks;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

namespace IxtaNix
{
    public class IxtaNixMHBLTotalFlashSale : MonoBehaviour
    {
        [SerializeField] private GameObject _loading;
        [SerializeField] private Transform _transParent;
        [SerializeField] private GameObject _mhblBackup;
        [SerializeField] private TMP_FontAsset _font;

        private System.Threading.CancellationTokenSource _cancellationTokenSource;

        private void Awake()
        {
            // The width is the screen height times 9/16 in integer math, so a 1080-pixel height
            // gives 607 pixels; false keeps the window mode.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        }

        // Start is called before the first frame update
        void Start()
        {
            InitData();
        }

        private void InitData()
        {
            ShowLoading(true);
            LoadBackUpFromLocal();
        }

        public IEnumerator LoadBundleMHBL(string bundleDatapath)
        {
            AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
            yield return assetBundleRequest;
            AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
            if (myLoadedAssetBundle == null)
            {
                // A file that doesn't load as a bundle is deleted, so a later load doesn't hit it
                // again, and the backup is shown instead.
                if (File.Exists(bundleDatapath))
                {
                    File.Delete(bundleDatapath);
                }
                LoadBackUpFromLocal();
                ShowLoading(false);
            }
            if (myLoadedAssetBundle != null)
            {
                string assetName = JalnenixMHBLClass.CYROTO_MHBL_NORMAL_NAME;
                // The prefab is looked up by the name held in CYROTO_MHBL_NORMAL_NAME.
                AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(assetName);
                yield return gameLoadingRequest;
                GameObject prefab = gameLoadingRequest.asset as GameObject;
                if (prefab != null)
                {
                    GameObject eventPrefab = Instantiate(prefab, _transParent);
                    eventPrefab.transform.localScale = Vector3.one;
                    eventPrefab.transform.localRotation = Quaternion.identity;
                    // Every TextMeshPro text in the instance, inactive ones included, is switched
                    // to _font.
                    TextMeshProUGUI[] tmps = eventPrefab.GetComponentsInChildren<TextMeshProUGUI>(true);
                    foreach (TextMeshProUGUI text in tmps)
                    {
                        text.font = _font;
                    }
                    // Once the bundle prefab is shown, the backup reference is dropped and unused
                    // assets are freed.
                    _mhblBackup = null;
                    Resources.UnloadUnusedAssets();
                    Caching.ClearCache();
                }
                else
                {
                    if (File.Exists(bundleDatapath))
                    {
                        File.Delete(bundleDatapath);
                    }
                    LoadBackUpFromLocal();
                }
                // Unload(false) releases the bundle but keeps the assets already loaded from it,
                // so the instance keeps working.
                myLoadedAssetBundle.Unload(false);
            }
            ShowLoading(false);
        }

        private void LoadBackUpFromLocal()
        {
            GameObject eventPrefab = Instantiate(_mhblBackup, _transParent);
            eventPrefab.transform.localScale = Vector3.one;
            eventPrefab.transform.localRotation = Quaternion.identity;
            ShowLoading(false);
        }

        private void ShowLoading(bool _isActive)
        {
            _loading?.SetActive(_isActive);
        }
    }
}
