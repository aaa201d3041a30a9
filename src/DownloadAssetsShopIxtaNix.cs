/*
 * Downloads each shop package's image one request after another into a folder under
 * persistentDataPath, naming each file after the last segment of its URL. The flash-sale entry
 * reuses the same loop with its own folder, and neither entry point awaits it.
 */
using System.Collections.Generic;
using System.IO;
using Cysharp.Threading.Tasks;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>Saves the shop packages' images under persistentDataPath/shop, skipping those on disk.</summary>
public static class DownloadAssetsShopIxtaNix
{
    public static void Download(ShopDataClass shop)
    {
        Save(shop?.data?.PackageData, "shop").Forget();
    }

    internal static async UniTaskVoid Save(List<ShopItemData> items, string folder)
    {
        if (items == null) return;
        var dir = $"{Application.persistentDataPath}/{folder}";
        Directory.CreateDirectory(dir);
        foreach (var item in items)
        {
            if (string.IsNullOrEmpty(item?.url)) continue;
            var file = $"{dir}/{Path.GetFileName(item.url)}";
            // A file already on disk under that name is never fetched again, even if the image at
            // the URL has changed.
            if (File.Exists(file)) continue;
            using (var www = UnityWebRequest.Get(item.url))
            {
                await www.SendWebRequest();
                if (!www.isNetworkError && !www.isHttpError) File.WriteAllBytes(file, www.downloadHandler.data);
            }
        }
    }
}

public static class DownloadAssetsShopFlashSaleIxtaNix
{
    public static void Download(ShopDataInfo data)
    {
        DownloadAssetsShopIxtaNix.Save(data?.PackageData, "shopFlashSale").Forget();
    }
}
