/*
 * Shapes for reading category responses. DataCategories holds CategoryBase entries grouped by
 * categoryType. Each entry holds named CategoryTypeGroup groups, and each group holds
 * CategoryChildItem leaves. CategoryListByType carries the same leaf type as a flat list.
 */
using System.Collections.Generic;

public class DataCategories
{
    public List<CategoryBase> data    { get; set; }
    public string                   message { get; set; }
    public int                      resultCode  { get; set; }
    /// <summary>
    /// Required.Default lets the JSON omit levelId; the property then keeps its default of 0.
    /// </summary>
    [Newtonsoft.Json.JsonProperty(Required = Newtonsoft.Json.Required.Default)]
    public int                      levelId  { get; set; }
}

public class CategoryBase
{
    public int    categoryType { get; set; }

    /// <summary>
    /// The items list sits one level above CategoryTypeGroup.items, which holds the actual child
    /// items.
    /// </summary>
    public List<CategoryTypeGroup> items       { get; set; }
}

public class CategoryTypeGroup
{
    public int  categoryId   { get; set; }
    public string categoryName { get; set; }

    public List<CategoryChildItem> items      { get; set; }
}

public class CategoryListByType
{
    public List<CategoryChildItem> data { get; set; }
}

public class CategoryChildItem
{
    public int    id             { get; set; }
    public string thumbnailPath  { get; set; }
    public string name           { get; set; }
    public int    duration       { get; set; }
    public int    cateUnitId     { get; set; }
    public int    categoryType   { get; set; }
    public int    status         { get; set; }
    public string   storySubject { get; set; }
    public string   storyVocabulary { get; set; }
    public string   storyVocabularyVi { get; set; }

    public string   storyVip    { get; set; }

    /// <summary>
    /// This is an int, unlike the string story fields above, so a JSON null here fails to
    /// deserialize.
    /// </summary>
    public int      storyIdIspeak { get; set; }
    
    /// <summary>
    /// 0 la chua, 1: la xong
    /// </summary>
    public int      isFinish    { get; set; }
    
    /// <summary>
    /// 0: la pc, 1: tablet
    /// </summary>
    public int      platformId    { get; set; }
}
