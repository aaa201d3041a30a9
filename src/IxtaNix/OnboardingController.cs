/*
 * Root of the onboarding screens. Child panels find it with GetComponentInParent. ShowRegister
 * checks the connection and, if it is up, asks the API to create a new user; without a connection
 * it posts ONBOARDING_NETWORK_ERROR. Panels are switched by dispatcher events, not by direct
 * references.
 */
using UnityEngine;

namespace IxtaNix
{
    public class OnboardingController : MonoBehaviour
    {
        public void ShowRegister()
        {
            if (CheckInternetConnection.CheckConnectionNow())
            {
                CreateNewUser();
                return;
            }
            this.PostEvent(EventID.ONBOARDING_NETWORK_ERROR);
        }
        private void CreateNewUser()
        {
            WaitingCycle.WaitingForResponse(null);
            StartCoroutine(APIRequest.instance.ApiCreateNewUser(CallbackCreateNewUser));
            WaitingCycle.HideCycle();

        }
        private void CallbackCreateNewUser(bool result)
        {
            // A false result does nothing, so the current panel stays on screen.
            if (result)
            {
                // Shows the register panel, hides the login panel, then records the free-trial
                // analytics event.
                this.PostEvent(EventID.ONBOARDING_SHOW_REGISTER, true);
                //close panel login
                this.PostEvent(EventID.ONBOARDING_SHOW_LOGIN, false);
                UsingFirebaseAnalytic.instance.TrackingIxtaNix_Freetrial_click();
            }
        }
        public void ShowLogin()
        {
            this.PostEvent(EventID.ONBOARDING_SHOW_LOGIN, true);
        }
    }
}
