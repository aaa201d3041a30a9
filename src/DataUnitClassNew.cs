using System.Collections.Generic;
using UnityEngine;

/// <summary>Units of the bilingual class read by TaskGetListUnitClass; each has a background image from a bundle.</summary>
public class DataUnitClassNew
{
    public List<UnitClassNew> data { get; set; } = new List<UnitClassNew>();
}

public class UnitClassNew
{
    public BundleImage BG { get; set; }
}

/// <summary>An image named by its bundle and path; sprite is filled once it is loaded.</summary>
public class BundleImage
{
    public string ABName { get; set; }
    public string path { get; set; }
    public Sprite sprite { get; set; }
}

public class ComponentGenerate
{
    public static ComponentGenerate Instance = new ComponentGenerate();

    /// <summary>The image with its sprite read from the extracted bundle ABName at path.</summary>
    public BundleImage LoadImageFromBundleAssetsThemeManager(string abName, string path)
    {
        return new BundleImage { ABName = abName, path = path, sprite = ResourceUtility.GetImageAssetsFromBundleAssets($"{abName}/{path}") };
    }
}

public class SongNguUnitManager
{
    public static SongNguUnitManager Instance = new SongNguUnitManager();

    public DataUnitClassNew DataUnit;
}
