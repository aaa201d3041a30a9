/*
 * Popup for a level that has a lesson under three stars. On Learn More, it hides itself, shows the
 * waiting cycle, and after 0.5 seconds either loads the math scene for MathManager's reported
 * level or closes. OnClose clears the popup flag and destroys the object.
 */
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;

public class MathRequire3StarLevel : MonoBehaviour
{
    public void OnLearnMore()
    {
        transform.localScale = Vector3.zero;
        WaitingCycle.WaitingForResponse(null);
        TaskUtil.Delay(this, () =>
        {
            // -1 means there is no such level, and then the popup just closes. For example, with
            // level 3 the config stores levelMath 3 and its id from Define, and then the scene
            // "Math_3" is loaded.
            if (MathManager.instance._levelHasLessonUnder3Star != -1)
            {
                DataManager.Instance.jalnenixMathConfig.isFindLessonUnder3Star = true;
                DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
                DataManager.Instance.jalnenixMathConfig.levelMath = MathManager.instance._levelHasLessonUnder3Star;
                DataManager.Instance.jalnenixMathConfig.idLevelMath = Define.getLevelIdByLevelMath(MathManager.instance._levelHasLessonUnder3Star);
                
                Define.loadScene("Math_" + MathManager.instance._levelHasLessonUnder3Star);
                return;
            }

            OnClose();
        }, 0.5f);
    }

    public void OnClose()
    {
        DataManager.Instance.jalnenixMathConfig.isShowPopupMath = false;
        GameObject.Destroy(this.gameObject);
    }
}
