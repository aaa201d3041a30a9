/*
 * Each frame, while this RectTransform is fully visible from the camera (Camera.main if none is
 * set) and visibility is not ignored, writes its tab id and CTA session as the current selection;
 * leaving the view resets nothing.
 */
using UnityEngine;

namespace ZalleBex
{
    public class MHBLJalnenixProVisibleCamera : MonoBehaviour
    {
        public MHBL_JALNENIX_PRO_CTA_SESSION typeSession = MHBL_JALNENIX_PRO_CTA_SESSION.None;
        public int _idTab;
        [SerializeField]
        private Camera mainCam;
        [SerializeField]
        private RectTransform myRectTransform;

        void Start()
        {
            if (!mainCam)
            {
                mainCam = Camera.main;
            }
        }

        void Update()
        {
            CheckVisible();
        }

        void CheckVisible()
        {
            if (MHBLBabilProController.instance._isIgnoreVisible) return;
            if (RenderExtension.IsFullyVisibleFrom(myRectTransform, mainCam))
            {
                MHBLBabilProController.instance._idTabSelected = _idTab;
                MHBLJalnenixPro.mhblCTASession = typeSession;
            }
        }
    }
}
