/*
 * Package catalog and purchase responses. DataPackage lists packages alongside campaigns, and each
 * campaign carries its policy entries as id and value pairs. BuyPackage reports a purchase outcome
 * with a message, result code and days_vip count.
 */
using System.Collections.Generic;

public class DataPackage
{
    public List<DulieuPackage> data { get; set; }
    public List<DulieuCampain> campain { get; set; }
}

public class DulieuPackage
{
    public int id { get; set; }
    public string name { get; set; }
    public string price { get; set; }
    public string imagePath { get; set; }
}

public class DulieuCampain
{
    public string name { get; set; }
    public string description { get; set; }
    public string image_path { get; set; }
    public List<DataPolicy> policy { get; set; }

}

public class DataPolicy
{
    public int id { get; set; }
    public string value { get; set; }
}

public class BuyPackage
{
    public string message { get; set; }
    public int resultCode { get; set; }
    public int days_vip { get; set; }
}
