/*
 * Requests the user profile on Start and posts HOME_LOADING_PROFILE_SUCCESS with the outcome. On
 * success it also fetches the remote config, guarded by the shared isCheckNewDayOnly flag.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace IxtaNix
{
    public class ProfileRequestController : MonoBehaviour
    {
        #region unity event
        private void Start()
        {
            InitData();
        }

        #endregion unity event

        private void InitData()
        {
            StartCoroutine(APIRequest.instance.ApiProfileUser((_isDone) =>
            {
                if (_isDone == true)
                {
                    this.PostEvent(EventID.HOME_LOADING_PROFILE_SUCCESS, true);

                    // The flag is set before the fetch, so later successful loads skip the fetch
                    // while the flag stays true in DataManager's config.
                    if (!DataManager.Instance.ixtaNixConfig.isCheckNewDayOnly)
                    {
                        DataManager.Instance.ixtaNixConfig.isCheckNewDayOnly = true;

                        DataManager.Instance.GetRemoteConfigJalnenix();
                    }
                }
                else
                {
                    this.PostEvent(EventID.HOME_LOADING_PROFILE_SUCCESS, false);
                }
            }));
        }
    }
}
