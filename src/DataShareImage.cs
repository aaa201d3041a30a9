/// <summary>
/// Response holding an image path string and an integer result code.
/// </summary>
public class DataShareImage
{
    public string image_path { get; set; }
    public int resultCode { get; set; }
}
