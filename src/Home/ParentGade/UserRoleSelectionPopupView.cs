/*
 * Popup where the user picks a role. A button passes an index, indexes above 2 are ignored, and
 * otherwise the matching UserRoleSelectionMode is stored, the parent or children callback is
 * invoked, and the popup hides itself.
 */
using System;
using UnityEngine;

namespace Home.ParentGade
{
    public class UserRoleSelectionPopupView : MonoBehaviour
    {
        private UserRoleSelectionMode userRoleSelection;
        private Action callbackChooseParentRole;
        private Action callbackChooseChildrenRole;

        /// <summary>
        /// Set value user role selection
        /// </summary>
        public UserRoleSelectionMode UserRoleSelection
        {
            get => userRoleSelection;
            set => userRoleSelection = value;
        }

        /// <summary>
        /// Set callback choose parent role
        /// </summary>
        public Action CallbackChooseParentRole
        {
            get => callbackChooseParentRole;
            set => callbackChooseParentRole = value;
        }

        /// <summary>
        /// Set callback choose children role
        /// </summary>
        public Action CallbackChooseChildrenRole
        {
            get => callbackChooseChildrenRole;
            set => callbackChooseChildrenRole = value;
        }

        /// <summary>
        /// Callback role selection onclick
        /// </summary>
        /// <param name="index"></param>
        public void OnBtnRoleSelectionClicked(int index)
        {
            // Values above 2 are rejected before the cast; a cast value matching no case reaches
            // default, and the popup only hides.
            if(index > 2)
            {
                return;
            }

            UserRoleSelection = (UserRoleSelectionMode)index;
            
            switch (UserRoleSelection)
            {
                // NONE is treated like CHILDREN, so the children callback runs for it too.
                case UserRoleSelectionMode.NONE:
                case UserRoleSelectionMode.CHILDREN:
                    CallbackChooseChildrenRole?.Invoke();
                    break;
                case UserRoleSelectionMode.PARENT:
                    CallbackChooseParentRole?.Invoke();
                    break;
                default:
                    break;
            }

            // Hides after every accepted index, once any callback has run.
            gameObject.SetActive(false);
        }
    }
}
