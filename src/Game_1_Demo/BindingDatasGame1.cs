using UnityEngine;

namespace Game_1_Demo
{
    /// <summary>
    /// The lesson's timed picture step (type 1). When its 10-second bar runs out the step is over:
    /// in a lesson it scores 0 and hands on to the next step, in a live class it leaves its id for
    /// the class's ranking.
    /// </summary>
    public class BindingDatasGame1 : MonoBehaviour
    {
        [HideInInspector] public int gameID;

        public void EndGameLiveClass()
        {
            DataManager.Instance.ixtaNixConfig.GameIdLiveClass = gameID;
        }

        public bool CheckHelperExist()
        {
            return GetComponentInChildren<Sign>(true) != null;
        }

        public void BindFromOtherScript()
        {
            StatusManagerWhilePlayingGame lessonPlayer = GetComponentInParent<StatusManagerWhilePlayingGame>();
            if (lessonPlayer == null) return;
            lessonPlayer.SetFinalGameScore(gameID, 0, 10, "Game1", "1/1");
            lessonPlayer.NextStep(gameID);
        }
    }

    /// <summary>The hand that shows the child where to tap.</summary>
    public class Sign : MonoBehaviour
    {
    }
}
