/*
 * Shapes for reading part images. ThumbsByFlow nests dictionaries by an int key and two string
 * keys down to a part's image, as in data[1]["a"]["b"].info.imgPart. PartImagesL1New holds a list
 * of string-keyed image-path lists.
 */
using System.Collections.Generic;

public class ThumbsByFlow
{
    public Dictionary<int, Dictionary<string, Dictionary<string, PartDetailByFlow>>>  data { get; set; }
}

public class PartDetailByFlow
{
    public InfoOfPartByFlow info { get; set; }
}

public class InfoOfPartByFlow
{
    public string imgPart { get; set; }
}

public class PartImagesL1New
{
    public List<Dictionary<string, List<string>>> data { get; set; }
}
