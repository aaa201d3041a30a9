/*
 * On Start, runs FetchDataPopup under the BannerFooter key with inherited fields, without awaiting
 * it.
 */
using AdjustMKTPopup;
using UnityEngine;

public class BannerFooter : MarketingPopup
{
    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        FetchDataPopup("BannerFooter", imgBackground, imgClose, audioSource, null).Forget();
    }
}
