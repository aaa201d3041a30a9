/*
 * Holds the alert prefab, parent and list for an alert panel. Closing the panel sets a flag in the
 * shared math config so alerts are ignored, then deactivates the panel.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

public class MathAlertServerManager : MonoBehaviour
{
    [SerializeField] private GameObject mathAlertPrefab;
    [SerializeField] private Transform alertTransform;

    [SerializeField] private List<MathAlertServer> alerts;
    
    // Start is called before the first frame update
    void Start()
    {
        InitAlert();
    }

    private void InitAlert()
    {
    }

    public void OnClose()
    {
        // The flag lives on the shared DataManager instance, so it outlasts this panel.
        DataManager.Instance.jalnenixMathConfig.isIgnoreShowAlert = true;
        gameObject.SetActive(false);
    }
}
