using UnityEngine;

public class MHBLFlashSaleVisibleCamera : MonoBehaviour
{
    [SerializeField] Camera mainCam;
    [SerializeField] RectTransform myRectTransform;

    /// <summary>
    /// Id tự set trên editor từng tab, tab nào index_0 => tichlv, index_1 => agent
    /// </summary>
    public int _idTab;

    //giup chong spam view
    public FlashSale.MHBLFlashSale_CTA_FOOTER typeSession = FlashSale.MHBLFlashSale_CTA_FOOTER.None;

    // Start is called before the first frame update
    void Start()
    {
        if (!mainCam)
        {
            mainCam = Camera.main;
        }
    }

    // Update is called once per frame
    void Update()
    {
        CheckVisible();
    }

    private void CheckVisible()
    {
        // While the controller sets this flag, visible sections do not overwrite the selected tab,
        // so a scroll started by a tab click is not overridden mid-way.
        if (MHBLFlashSaleController.instance._isIgnoreVisible) return;
        // Runs every frame; any section fully in view takes over the selected tab id, and the last
        // one checked wins.
        if (RenderExtension.IsFullyVisibleFrom(myRectTransform, mainCam))
        {
            MHBLFlashSaleController.instance._idTabSelected = _idTab;
            //chong view spam
            FlashSale.mhblFlashSaleFooterSession = typeSession;
        }
    }
}
