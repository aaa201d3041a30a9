/*
 * Shapes for reading a category list: a wrapper around a list of items, each with an id, thumbnail
 * path, name, unit id and integer type and status codes.
 */
using System.Collections.Generic;

public class CategoryListGame
{
    public List<CategoryGameItem> data { get; set; }
}

public class CategoryGameItem
{
    public int    id             { get; set; }
    public string thumbnailPath  { get; set; }
    public string name           { get; set; }
    public int    cateUnitId     { get; set; }
    public int    categoryType   { get; set; }
    public int    status         { get; set; }
}
