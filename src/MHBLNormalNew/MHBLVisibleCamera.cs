/*
 * Each frame, unless the controller's _isIgnoreVisible is set, checks whether this RectTransform
 * is fully visible from the camera. If it is, writes _idTab into the controller's _idTabSelected
 * and typeSession into MHBLClass. It does not redraw the tabs; highlighting changes only when
 * UpdateTabSelected is called.
 */
using UnityEngine;

namespace MHBLNormalNew
{
    public class MHBLVisibleCamera : MonoBehaviour
    {
        public int _idTab;
        [SerializeField] private Camera mainCam;
        [SerializeField] private RectTransform myRectTransform;
        public MHBLClass.MHBL2_CTA_FOOTER_SESSION typeSession = MHBLClass.MHBL2_CTA_FOOTER_SESSION.None;

        void Start()
        {
            if (!mainCam)
            {
                // Falls back to Camera.main when no camera was assigned in the inspector.
                mainCam = Camera.main;
            }
        }

        void Update()
        {
            CheckVisible();
        }

        private void CheckVisible()
        {
            if(MHBLNormalVerion2Controller.instance._isIgnoreVisible) return;
            
            // If several sections are fully visible in the same frame, whichever Update runs last
            // sets the values.
            if (myRectTransform.IsFullyVisibleFrom(mainCam))
            {
                MHBLNormalVerion2Controller.instance._idTabSelected = _idTab;
                MHBLClass.mhbl2CTAFooterSession = typeSession;
            }
        }
    }
}
