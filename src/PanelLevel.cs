/*
 * Builds the level-selection screen from data already held by APIRequest. Start creates one
 * ItemLevel per unit entry, fills the pooled level buttons from the home data, and activates the
 * detail entry that matches the stored level id. It then copies button texts into the summary
 * labels. The panel switches between a detail view and a list view, and each enable resets it to
 * the detail view. A loading overlay is shown at start and hidden half a second after the unit
 * items are built.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PanelLevel : MonoBehaviour
{
    public GameObject PanelLevelDetail;
    public GameObject PanelListLevel;
    public GameObject[] listbuttonLevel;
    public List<GameObject> listLevel = new List<GameObject>();
    public List<GameObject> listLevelDetail = new List<GameObject>();

    public TMP_Text[] lvBaihat, lvTuvung, lvPercent;

    [SerializeField]
    private GameObject ItemListLevelPrefab;
    [SerializeField]
    private Transform ItemListLevelTransform;
    [SerializeField]
    private GameObject Loading;
    [SerializeField]
    private GameObject Canvas2;

    private void Start()
    {
        WaitingCycle.HideCycle();
        Loading.SetActive(true);
        InitLevelDetail();
        InitLevel();
    }

    public Transform getCanvas()
    {
        return Canvas2.transform;
    }

    void InitLevel()
    {
        // Every pooled button is hidden first, so only entries that receive data below are shown.
        for (int index = 0; index < listLevel.Count; index++)
        {
            listLevel[index].SetActive(false);
        }
        // The null-conditional chain skips filling when the API data or its list is missing or
        // empty. listLevel must hold at least as many buttons as there are data entries, or the
        // indexer throws.
        if(APIRequest.instance?.dataHome?.data?.Count>0)
        {
            for (int i = 0; i < APIRequest.instance.dataHome.data.Count; i++)
            {
                Home_Level item = listLevel[i].GetComponent<Home_Level>();
                item.id = APIRequest.instance.dataHome.data[i].id;
                item.levelId = APIRequest.instance.dataHome.data[i].levelId;
                item.numberVoca.text = APIRequest.instance.dataHome.data[i].vocabulary;
                item.numberVocaInDetail.text = item.numberVoca.text;
                item.numberSten.text = APIRequest.instance.dataHome.data[i].spSentences;
                item.numberStenInDetail.text = item.numberSten.text;
                listLevel[i].SetActive(true);
            }
        }
        // Maps the stored level id to a detail slot and a level number. For example, id 30
        // activates listLevelDetail[2] and sets level 3. Any other id activates no detail slot and
        // leaves the level unchanged.
        if (DataManager.Instance.getIdLevel() == 24)
        {
            listLevelDetail[0].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 1;
        }
        else if (DataManager.Instance.getIdLevel() == 25)
        {
            listLevelDetail[1].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 2;
        }
        else if (DataManager.Instance.getIdLevel() == 30)
        {
            listLevelDetail[2].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 3;
        }
        else if (DataManager.Instance.getIdLevel() == 53)
        {
            listLevelDetail[3].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 4;
        }
        else if (DataManager.Instance.getIdLevel() == 57)
        {
            listLevelDetail[4].SetActive(true);
            DataManager.Instance.jalnenixKeyInt.level = 5;
        }
        SetValue();
    }

    void InitLevelDetail()
    {
        // Each call instantiates one new item per unit entry under ItemListLevelTransform.
        for (int i = 0; i < APIRequest.instance.dataUnit.data.Count; i++)
        {
            ItemLevel item = Instantiate(ItemListLevelPrefab, ItemListLevelTransform).GetComponent<ItemLevel>();
            item.id = APIRequest.instance.dataUnit.data[i].info.id;
            item.textTitle.text = APIRequest.instance.dataUnit.data[i].info.name;
            // The description language follows the app version: Vietnamese, then Indonesian,
            // otherwise English.
            if (Define.isVietNamVersion())
            {
                item.textContent.text = APIRequest.instance.dataUnit.data[i].info.description;
            }
            else if (Define.isIndoVersion())
            {
                item.textContent.text = APIRequest.instance.dataUnit.data[i].info.descIndo;
            }
            else
            {
                item.textContent.text = APIRequest.instance.dataUnit.data[i].info.descEn;
            }
        }
        TaskUtil.Delay(this, () =>
        {
            Loading.SetActive(false);
        }, 0.5f);
    }

    void SetValue()
    {
        // Copies texts from the first five buttons. The first child of child 3 goes to lvBaihat
        // and the first child of child 2 goes to lvTuvung. Both label arrays and listbuttonLevel
        // need at least five entries.
        for (int i = 0, n = 5; i < n; i++)
        {
            lvBaihat[i].text = listbuttonLevel[i].transform.GetChild(3).GetChild(0).GetComponent<TMP_Text>().text;
            lvTuvung[i].text = listbuttonLevel[i].transform.GetChild(2).GetChild(0).GetComponent<TMP_Text>().text;
        }
    }

    /// <summary>
    /// Each enable resets the panel to the detail view and refreshes the labels.
    /// </summary>
    private void OnEnable()
    {
        PanelLevelDetail.SetActive(true);
        SetValue();
        PanelListLevel.SetActive(false);
    }

    public void OnclickDoiTuongHoc()
    {
        SetValue();
        PanelLevelDetail.SetActive(false);
        PanelListLevel.SetActive(true);
    }

    public void OnBackToLevelDetails()
    {
        PanelListLevel.SetActive(false);
        PanelLevelDetail.SetActive(true);
    }

    public Transform getCanvasPopup()
    {
        return Canvas2.transform;
    }

    public void OnBackToHome()
    {
        // Shows the waiting indicator on Canvas2, then refreshes the labels and loads home after
        // 0.5 seconds.
        WaitingCycle.WaitingForResponse(Canvas2.transform);
        TaskUtil.Delay(this, () =>
        {
            SetValue();
            Define.loadScene(Define.SCENE_HOME);
        }, 0.5f);
    }
}
