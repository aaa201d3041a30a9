/*
 * Reads the image file at path into a new texture and sprite on demand and shows it on this
 * object's Image, or else on its ProceduralImage. The texture and sprite it made are destroyed
 * before each reload and on destroy, while disabling only clears the displayed sprite.
 */
using UnityEngine;

public class LoadImageOnDemand : MonoBehaviour
{

    public string path;


    UnityEngine.UI.ProceduralImage.ProceduralImage proceduralImage;
    UnityEngine.UI.Image image;
    Texture2D loadedTexture;
    Sprite loadedSprite;

    private void OnDestroy()
    {
        ReleaseLoaded();
    }

    private void ReleaseLoaded()
    {
        if (loadedSprite) Destroy(loadedSprite);
        if (loadedTexture) Destroy(loadedTexture);
        loadedSprite = null;
        loadedTexture = null;
    }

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
            ReleaseLoaded();
            // LoadImage resizes the 1×1 texture to the file's own size; true makes it non-readable
            // on the CPU after upload.
            Texture2D tex = new Texture2D(1, 1);
            loadedTexture = tex;
            tex.LoadImage(System.IO.File.ReadAllBytes(path), true);

            if(TryGetComponent(out image))
            {
                loadedSprite = tex.ToSprite();
                image.sprite = loadedSprite;
            }
            else if(TryGetComponent(out proceduralImage))
            {
                loadedSprite = tex.ToSprite();
                proceduralImage.sprite = loadedSprite;
            }

            Debug.Log("Load done");
        }
    }
}
