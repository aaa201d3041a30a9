/*
 * Every frame, reports this element's inherited tab id to the parent register manager whenever its
 * RectTransform is fully visible from the camera. The camera falls back to Camera.main when none
 * is assigned.
 */
using MHBLNormalNew;
using UnityEngine;

public class MathMHBLVisibleCamera : MHBLVisibleCamera
{
    [SerializeField] private Camera mainCamera;
    [SerializeField] private RectTransform currentRectTransform;
    RegisterFreeUserMathNewManager registerManager;

    private void Start()
    {
        if (!mainCamera)
        {
            mainCamera = Camera.main;
        }

        registerManager = GetComponentInParent<RegisterFreeUserMathNewManager>();
    }

    void Update()
    {
        CheckVisible();
    }

    void CheckVisible()
    {
        bool isVisible = currentRectTransform.IsFullyVisibleFrom(mainCamera);

        if (isVisible)
        {
            registerManager?.SetIdTabSelectedValue(_idTab);
        }
    }
}
