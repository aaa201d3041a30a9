/*
 * Spawns the assigned panel prefab as a child of this object and opens two fixed external pages
 * through Application.OpenURL.
 */
using UnityEngine;

public class SelectPackageForm : MonoBehaviour
{
    public GameObject PanelDangKyMuaPrefab;

    public void OnClickDangKyMua()
    {
        Object.Instantiate(PanelDangKyMuaPrefab, base.gameObject.transform);
    }

    public void OnClickZalo()
    {
        Application.OpenURL("https://zalo.me/1000000000000000000");
    }

    public void OnClickYoutube()
    {
        Application.OpenURL("https://www.youtube.com/watch?v=EXAMPLEVID0");
    }
}
