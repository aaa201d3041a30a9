/*
 * Starts the profile request coroutine on Start and forwards its result as
 * HOME_LOADING_PROFILE_SUCCESS with true or false, which HomeUIManager uses to reveal the home
 * panel or show the network error.
 */
using UnityEngine;
using UnityEngine.Networking;

namespace IxtaNix
{
    public class LoadingController : MonoBehaviour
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
                }
                else
                {
                    this.PostEvent(EventID.HOME_LOADING_PROFILE_SUCCESS, false);
                }
            }));
        }
    }
}
