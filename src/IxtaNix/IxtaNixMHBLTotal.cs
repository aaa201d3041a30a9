/*
 * Loads the page prefab under _transParent, either from a downloaded AssetBundle in persistent
 * storage or from the built-in _mhblBackup prefab. The bundle is tried only when bundle use is on
 * and the download state is ERR or DONE. A missing or unreadable bundle or asset falls back to the
 * backup and deletes the file. A successful bundle load swaps every TextMeshPro font for _font and
 * drops the backup reference.
 */
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;
using System.IO;
using System.Threading;

namespace IxtaNix {

    public class IxtaNixMHBLTotal : MonoBehaviour
    {
        [SerializeField] GameObject _loading;

        [SerializeField] Transform _transParent;

        [SerializeField] GameObject _mhblBackup;

        [SerializeField] TMP_FontAsset _font;

        private CancellationTokenSource _cancellationTokenSource;

        private void Awake()
        {
            // Sizes the window to a 9:16 portrait shape from the display height, windowed; a 1080
            // pixel display gives 1080 * 9 / 16 = 607 wide after integer division.
            Screen.SetResolution(Display.main.systemHeight * 9 / 16, Display.main.systemHeight, false);
        }

        private void Start()
        {
            InitData();
        }

        void InitData()
        {
            ShowLoading(true);
            if (DataManager.Instance.ixtaNixConfig.stateDownloadMHBL == STATE_DOWNLOAD_BUNDLE_MHBL.DOWNLOADING
                || JalnenixMHBLClass.CYROTO_USING_BUNDLE_MHBL_NORMAL == false)
            {
                LoadBackUpFromLocal();
                return;
            }

            // ERR also tries the file on disk. Any other state matches neither check, so nothing
            // is instantiated and the loading indicator stays on.
            if (DataManager.Instance.ixtaNixConfig.stateDownloadMHBL == STATE_DOWNLOAD_BUNDLE_MHBL.ERR ||
                DataManager.Instance.ixtaNixConfig.stateDownloadMHBL == STATE_DOWNLOAD_BUNDLE_MHBL.DONE)
            {
                string _datapath = Application.persistentDataPath +
                        "/" + JalnenixMHBLClass.CYROTO_MHBL_NORMAL_NAME_FOLDER +
                        "/version_" + JalnenixMHBLClass.CYROTO_MHBL_NORMAL_VERSION;

                StartCoroutine(LoadBundleMHBL(_datapath));
            }
        }


        public IEnumerator LoadBundleMHBL(string bundleDatapath)
        {
            AssetBundleCreateRequest assetBundleRequest = AssetBundle.LoadFromFileAsync(bundleDatapath);
            yield return assetBundleRequest;
            AssetBundle myLoadedAssetBundle = assetBundleRequest.assetBundle;
            // A null bundle deletes the file and shows the backup; the next null check then skips
            // the asset load.
            if (myLoadedAssetBundle == null)
            {
                if (File.Exists(bundleDatapath))
                {
                    File.Delete(bundleDatapath);
                }

                LoadBackUpFromLocal();
                ShowLoading(false);
            }

            if (myLoadedAssetBundle != null)
            {

                string _assetName = JalnenixMHBLClass.CYROTO_MHBL_NORMAL_NAME;

                AssetBundleRequest gameLoadingRequest = myLoadedAssetBundle.LoadAssetAsync<GameObject>(_assetName);
                yield return gameLoadingRequest;
                GameObject _gameLoading = gameLoadingRequest.asset as GameObject;
                if (_gameLoading != null)
                {
                    GameObject _loadingObj = Instantiate(_gameLoading, _transParent);

                    _loadingObj.transform.localScale = Vector3.one;
                    _loadingObj.transform.localRotation = Quaternion.identity;

                    // Includes inactive children, so hidden texts get _font as well.
                    TextMeshProUGUI[] _allTxts = _loadingObj.GetComponentsInChildren<TextMeshProUGUI>(true);

                    for (int i = 0; i < _allTxts.Length; i++)
                    {
                        _allTxts[i].font = _font;
                    }
                    // Clears the backup reference so it is no longer held from here before unused
                    // assets are unloaded; Caching.ClearCache empties Unity's bundle cache.
                    _mhblBackup = null;
                    Resources.UnloadUnusedAssets();
                    Caching.ClearCache();
                }
                else
                {
                    // Remove
                    if (File.Exists(bundleDatapath))
                    {
                        File.Delete(bundleDatapath);
                    }

                    LoadBackUpFromLocal();
                }
                // Unload(false) frees the bundle but keeps assets already loaded from it, so the
                // instantiated object stays intact.
                myLoadedAssetBundle.Unload(false);
            }

            ShowLoading(false);
        }

        void LoadBackUpFromLocal()
        {
            GameObject _loadingObj = Instantiate(_mhblBackup, _transParent);

            _loadingObj.transform.localScale = Vector3.one;
            _loadingObj.transform.localRotation = Quaternion.identity;

            ShowLoading(false);
        }

        void ShowLoading(bool _isActive)
        {

            if (_loading != null)
            {
                _loading.SetActive(_isActive);
            }
        }
    }
}
