using System.Collections.Generic;

/// <summary>
/// Reply of the MHBL bundle routes read by TaskGetBundleMHBL(Class): the bundle version, the
/// folder to extract into and the zip files to download.
/// </summary>
public class DataBundleMHBL
{
    public int resultCode { get; set; }
    public string message { get; set; }
    public DataBundleMHBLInfo data { get; set; }
    public List<DataBundleMHBLFile> url_bundles { get; set; } = new List<DataBundleMHBLFile>();
}

public class DataBundleMHBLInfo
{
    public DataBundleMHBLVersion bundle { get; set; }
    public string folder_child { get; set; }
}

public class DataBundleMHBLVersion
{
    public string version { get; set; }
}

public class DataBundleMHBLFile
{
    public string file { get; set; }
}
