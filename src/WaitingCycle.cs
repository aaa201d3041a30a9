/*
 * Shows a shared loading spinner through a singleton that is found or created on first use, from
 * the "CircleLoading" prefab under the PopupRoot tag; WaitingForResponse shows it and HideCycle
 * removes it.
 */
using UnityEngine;

public class WaitingCycle : MonoBehaviour 
{

    public GameObject load;
    private static WaitingCycle _instance;
    public static bool isShuttingDown = false;

    public static WaitingCycle Instance
    {
        get
        {
            if (_instance == null && !isShuttingDown)
            {
                _instance = FindObjectOfType<WaitingCycle>();
                if (!_instance)
                {
                    var go = (GameObject)Instantiate(Resources.Load("CircleLoading"), GameObject.FindGameObjectWithTag("PopupRoot").transform);
                    go.name = "CircleLoading";
                    _instance = go.GetComponent<WaitingCycle>();
                }
            }
            return _instance;
        }
    }

    private void OnApplicationQuit()
    {
        isShuttingDown = true;
    }

    void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (this != _instance)
        {
            Destroy(gameObject);
        }
    }

    public static void WaitingForResponse(Transform transform = null) {
        if (transform)
        {
            Instance.load.transform.SetParent(transform);
        }
        else if (Define.getNameScene().Equals(DataManager.Instance.getMathLevelCurrent()))
        {
            Instance.load.transform.SetParent(MathManager.instance.canvasPopup.transform);
        }
        Instance.load.transform.SetAsLastSibling();
        Instance.load.SetActive(true);
    }

    public static void HideCycle() {
        // Clearing the cache first makes Instance search the scene again, or load a new prefab,
        // before its load object is destroyed.
        _instance = null;
        Destroy(Instance.load.gameObject);
    }

    public static void ScaleOutCycle() {
        // A zero scale hides the spinner while leaving it active.
        if (Instance != null)
            Instance.load.transform.localScale = Vector3.zero;
    }
}
