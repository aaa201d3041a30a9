using UnityEngine;

public class LoadImageOnDemand : MonoBehaviour
{

    public string path;


    UnityEngine.UI.ProceduralImage.ProceduralImage proceduralImage;
    UnityEngine.UI.Image image;

    void OnEnable()
    {

    }

    private void OnDisable()
    {
        if (image)
        {
            image.sprite = null;
        }
        else if (proceduralImage)
        {
            proceduralImage.sprite = null;
        }
    }

    public void LoadImage()
    {
        Debug.Log("path : " + path);
        if (!string.IsNullOrEmpty(path))
        {
            // LoadImage resizes the 1x1 texture, and passing true drops its CPU copy after upload.
            // ReadAllBytes throws if the file is missing.
            Texture2D tex = new Texture2D(1, 1);
            tex.LoadImage(System.IO.File.ReadAllBytes(path), true);

            if(TryGetComponent(out image))
            {
                image.sprite = tex.ToSprite();
            }
            else if(TryGetComponent(out proceduralImage))
            {
                proceduralImage.sprite = tex.ToSprite();
            }

            Debug.Log("Load done");
        }
    }
}
