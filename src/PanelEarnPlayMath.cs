/*
 * Shows a sprite picked by the math content limit. OnLearn unloads the supermarket bundle, hides
 * the panel, tells the game loader to quit, then after 0.5 s switches to math mode and loads the
 * current math level scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
public class PanelEarnPlayMath : MonoBehaviour
{
    [SerializeField] private Image iconNum;
    [SerializeField] private List<Sprite> iconNumSprite;

    private void Start()
    {
        InitData();
    }

    private void InitData()
    {
        // The index is the limit minus one, so the limit must lie between 1 and the number of
        // sprites.
        iconNum.sprite = iconNumSprite[DataManager.Instance.jalnenixMathConfig.mathGameLimitContent - 1];
        iconNum.SetNativeSize();
    }
    public void OnLearn()
    {
        var supermarketLobyGame = FindObjectOfType<SupermarketLobyGame>();
        supermarketLobyGame?.UnLoadBundle();
        // The panel is hidden rather than destroyed, because TaskUtil.Delay is given this
        // component to run the delayed load.
        gameObject.transform.localScale = Vector3.zero;
        var marketGamesLoader = FindObjectOfType<MarketGamesLoader>();
        marketGamesLoader?.ActiveLoadingQuit();
        TaskUtil.Delay(this, () =>
        {
            DataManager.Instance.jalnenixState.JalnenixEdu = JALNENIX_EDU_FOR.MATH;
            Define.loadScene(DataManager.Instance.getMathLevelCurrent());
        }, 0.5f);       
    }
    public void OnClose()
    {
        Destroy(gameObject);

    }

}
