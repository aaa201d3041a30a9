/*
 * Holds one public method, OpenSettingApp, whose body runs no statements.
 */
using UnityEngine;

public class OpenAppSettingController : MonoBehaviour
{
    public void OpenSettingApp()
    {
    }
}
