/*
 * Sets the screen orientation and configures the listed CanvasScalers. It uses a portrait
 * reference of 750x1334 or a landscape-left reference of 1334x750, and picks the width-or-height
 * match by whether the display looks like a tablet. IsIpad counts any long-to-short side ratio up
 * to 1.6 as a tablet, and its result is OR-ed with Define.IsIpad. Start picks one of three paths
 * from inspector flags. A static instance keeps the first component that wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class FullScreen : MonoBehaviour
{
    public static FullScreen instance;

    public CanvasScaler[] scalers;

    [SerializeField]
    private bool isLandScapeLeft;

    [SerializeField]
    private bool isFirstScene;

    [SerializeField]
    private bool isPortraitScene;
    
    [SerializeField]
    private bool skipScalingOnStart;

    [SerializeField]
    private bool isIpadNotAllowMatchMode;

    [SerializeField]
    private Color backgroundColor = Color.black;

    public Vector2 referenceResolution;

    public bool IsIpad()
    {
        float ratio = 0;
        float width = Screen.width;
        float heigth = Screen.height;
        
        // Dividing the long side by the short side makes the test independent of orientation.
        if(width > heigth){
            ratio = width/heigth;
        }
        else{
            ratio = heigth/width;
        }

        // For example, 2048x1536 gives 1.33 (tablet), 1920x1080 gives 1.78 (not a tablet) and a
        // square screen gives 1.0 (tablet).
        if(ratio <= 1.6f){
            return true;
        }
        
        return false;
    }


    private void Awake()
    {
        // Later components leave the existing instance in place.
        if(instance == null)
        {
            instance = this;
        }
    }

    private void OnDestroy()
    {
        // When this is the registered instance, destroys the component held in the static field,
        // not the reference; the field still points to the destroyed object.
        if (instance == this)
        {
            Destroy(instance);
        }
    }

    // Use this for initialization
    void Start()
    {
        // When this is set, orientation, scalers and the camera color are all left unchanged.
        if (skipScalingOnStart) return;
        
        if (isFirstScene)
        {
            // The first-scene path sets this field but never copies it into any scaler.
            referenceResolution = new Vector2(750f, 1334f);
            Screen.orientation = ScreenOrientation.Portrait;
            // On a tablet, only scalers[0] changes, and the early return also skips the camera
            // background color below.
            if (IsIpad() || Define.IsIpad())
            {
                if (isIpadNotAllowMatchMode)
                {
                    scalers[0].matchWidthOrHeight = 0f;
                }
                else
                {
                    scalers[0].matchWidthOrHeight = 1f;
                }
                return;
            }
            else
            {
                // On phones every scaler matches width, then control falls through to set the
                // camera color.
                foreach (CanvasScaler item in scalers)
                {
                    item.matchWidthOrHeight = 0f;
                }
            }
        }
        else if (isPortraitScene)
        {
            ShowLandScapeLeft(false);
        }
        else
        {
            ShowLandScapeLeft(isLandScapeLeft);
        }
        // This needs a Camera on the same GameObject.
        GetComponent<Camera>().backgroundColor = this.backgroundColor;
    }

    public void ShowPortraid()
    {
        referenceResolution = new Vector2(750f, 1334f);
        Screen.orientation = ScreenOrientation.Portrait;
    }

    public void ShowLandScapeLeft(bool _isLandscapeLeft)
    {
        if (_isLandscapeLeft)
        {
            referenceResolution = new Vector2(1334f, 750f);
            Screen.orientation = ScreenOrientation.LandscapeLeft;
        }
        else
        {
            referenceResolution = new Vector2(750f, 1334f);
            Screen.orientation = ScreenOrientation.Portrait;
        }

        if (IsIpad() || Define.IsIpad())
        {
            foreach (CanvasScaler item in scalers)
            {
                item.referenceResolution = referenceResolution;
                // The values are reversed from the first-scene branch in Start: there the flag
                // gives 0 (width), here it gives 1 (height).
                if (isIpadNotAllowMatchMode)
                {
                    item.matchWidthOrHeight = 1f;
                }
                else
                {
                    item.matchWidthOrHeight = 0f;
                }

            }
        }
        else
        {
            // On phones every scaler fully matches height.
            foreach (CanvasScaler item in scalers)
            {
                item.referenceResolution = referenceResolution;
                item.matchWidthOrHeight = 1f;
            }
        }
    }

    public void SetCameraBackgroundColor(Color color){
        this.GetComponent<Camera>().backgroundColor = color;
    }
}
