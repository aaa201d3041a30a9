/*
 * Moves a mesh material's texture sideways as a horizontal scroll view scrolls, and swaps in a
 * theme background when one is ready. Start hooks up the scroll listener and fires the theme event
 * once.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class BackGroundRepeat : MonoBehaviour
{
    public MyScrollRect scrollHorizontal;
    public float SlowBG = 5f;

    private UnityEvent changeTheme = new UnityEvent();
    private Material mat;

    private void Awake()
    {
        // Reading .material gives this renderer its own material instance, so offset changes stay
        // on this mesh.
        mat = GetComponent<MeshRenderer>().material;
    }

    private void Start()
    {
        scrollHorizontal.onValueChanged.AddListener(RepeatBG);
        changeTheme.AddListener(OnUpdateTheme);
        changeTheme?.Invoke();
    }

    private void RepeatBG(Vector2 value)
    {
        Vector2 offset = mat.mainTextureOffset;
        // Division binds first: with SlowBG 5, position 0.5 gives 0.5 - 0.082 = 0.418.
        offset.x = scrollHorizontal.horizontalNormalizedPosition - 0.41f / SlowBG;
        mat.mainTextureOffset = offset;
    }

    private void OnUpdateTheme()
    {
        if(ThemeController.Instance.IsThemePrepare())
        {
            Texture themeBackground = ThemeController.Instance.LoadTexture(ThemeController.Instance.MConfigObject.bgFolder.bg_Home_long);
            if (themeBackground)
            {
                mat.mainTexture = themeBackground;
            }
        }
    }

    private void OnDestroy()
    {
        changeTheme?.RemoveAllListeners();
    }
}
