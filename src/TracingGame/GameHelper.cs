/*
 * Moves a helping-hand image to show the player how to trace. It has two workflows, chosen by
 * IsNewVersion. In the legacy one, Update shows the hand after StartingTime, and DoEffect repeats
 * either a straight tween or a walk along Bezier samples built by SetupPoints. In the new one, the
 * hand waits for the GameManager's OnFinishInitializing event, moves under the sender, gathers the
 * scene's NodeBehaviour objects, and steps through them from last to first in a repeating loop. In
 * either workflow, a mouse press deactivates the object and marks it unavailable.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace TracingGame
{
    public class GameHelper : MonoBehaviour
    {
        [Header("Version")]
        public TracingGame.GameManager GameManager;
        /// <summary>
        /// Picks the workflow: true subscribes to GameManager's initialization event, and false
        /// uses the StartingTime timer with DoEffect.
        /// </summary>
        public bool IsNewVersion = false;
        [HideInInspector]
        public ePathTypes PathType;
        public enum ePathTypes { LINE = 0, CURVE = 1}

        /// <summary>
        /// Start and end points, used only by the legacy LINE path.
        /// </summary>
        [HideInInspector]
        public Vector3 FromPosition, ToPosition;
        [HideInInspector]
        public List<GameObject> Points;
        [Header("Settings")]
        public float DisplayTime;
        /// <summary>
        /// Passed to DOTween as each tween's duration in seconds, so larger values mean slower
        /// movement.
        /// </summary>
        public float MovingSpeed;
        public Image HelpingHand;
        [HideInInspector]
        public float StartingTime;

        private bool isDisplaying;
        private float currentTime;
        /// <summary>
        /// Set false by Disable, so an initialization event that arrives after the player has
        /// clicked starts nothing.
        /// </summary>
        private bool _isAvailable = true;

        private Tween _mTweenObj;
        private List<Vector2> movingPoints;
        private List<NodeBehaviour> _nodeList;

        void Start()
        {
            if (HelpingHand == null) HelpingHand = GetComponent<Image>();
            if (this.PathType == ePathTypes.CURVE) this.SetupPoints();
            if (IsNewVersion && this.GameManager != null)
            {
                this.GameManager.OnFinishInitializing += OnFinishInitializing;
            }
        }

        void OnFinishInitializing(GameObject sender)
        {
            if (!_isAvailable) return;
            // The hand is moved under the initialized object, so its localPosition matches the
            // node positions it copies.
            ChangeRootTransform(sender.transform);
            GenerateNodeList();
            StartCoroutine(TranslateGuidingHand());
        }

        void ChangeRootTransform(Transform newRootTransform)
        {
            transform.parent = newRootTransform;
        }

        void GenerateNodeList()
        {
            // Collects every active NodeBehaviour in the scene, not only those under the new
            // parent.
            _nodeList = GameObject.FindObjectsOfType<NodeBehaviour>().ToList();
        }

        void DisplayGuidingHand()
        {
            HelpingHand.enabled = true;
        }

        IEnumerator TranslateGuidingHand()
        {
            yield return new WaitForSeconds(DisplayTime);
            DisplayGuidingHand();
            if (_nodeList.Count > 0)
            {
                float offsetDistance = 0.1f;
                // The hand jumps to the last node in the list and then tweens backward, one node
                // at a time, to index 0.
                HelpingHand.GetComponent<RectTransform>().localPosition = _nodeList.Last().GetComponent<RectTransform>().localPosition;
                for (int i = _nodeList.Count - 2; i >= 0; i--)
                {
                    Vector3 destination = _nodeList[i].GetComponent<RectTransform>().localPosition;
                    _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(destination, MovingSpeed).SetEase(Ease.Linear);
                    // Waits until the hand is within 0.1 units of the node before starting the
                    // next tween, instead of waiting a fixed time.
                    while (Vector2.Distance(HelpingHand.GetComponent<RectTransform>().localPosition, destination) > offsetDistance)
                    {
                        yield return new WaitForEndOfFrame();
                    }
                }
                //Stop and restart
                StopCoroutine(TranslateGuidingHand());
                // Runs the sequence again: the new run waits DisplayTime, then returns the hand to
                // the last node.
                StartCoroutine(TranslateGuidingHand());
            }
        }

        void Disable()
        {
            gameObject.SetActive(false);
            _isAvailable = false;
        }

        void Update()
        {
            if (!IsNewVersion)
            {
                currentTime += Time.deltaTime;
                // Legacy timer: the hand appears once StartingTime seconds have passed, and
                // isDisplaying stops this from starting twice.
                if (currentTime >= StartingTime && !isDisplaying)
                {
                    HelpingHand.enabled = true;
                    isDisplaying = true;
                    StartCoroutine(DoEffect());
                }

                if (Input.GetMouseButtonDown(0) && _isAvailable)
                {
                    Disable();
                }
            }
            else
            {
                // In the new workflow, every mouse press calls Disable.
                if (Input.GetMouseButtonDown(0))
                {
                    Disable();
                }
            }
        }

        [Obsolete("\"DoEffect\" and its workflow are obsoleted. Use \"OnFinishInitializing\" workflow instead.")]
        IEnumerator DoEffect()
        {
            while (isDisplaying)
            {
                // Each pass first resets this object to FromPosition and then tweens the hand
                // toward ToPosition or along the curve samples.
                this.GetComponent<RectTransform>().localPosition = this.FromPosition;
                if (this.PathType == ePathTypes.LINE)
                {
                    _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(this.ToPosition, MovingSpeed).SetEase(Ease.Linear);
                }
                else
                {
                    HelpingHand.GetComponent<RectTransform>().anchoredPosition = movingPoints[0];
                    for (int i = 0; i < movingPoints.Count; i++)
                    {
                        Vector3 vectorPoint = movingPoints[i];
                        _mTweenObj = HelpingHand.GetComponent<RectTransform>().DOLocalMove(vectorPoint, MovingSpeed).SetEase(Ease.Linear);
                        // A new tween starts every 0.1 s toward the next sample, while each tween
                        // lasts MovingSpeed seconds.
                        yield return new WaitForSeconds(0.1f);
                    }
                }
                yield return new WaitForSeconds(this.DisplayTime);
            }
        }

        [Obsolete("\"DoEffect\" and its workflow are obsoleted. Use \"OnFinishInitializing\" workflow instead.")]
        void SetupPoints()
        {
            movingPoints = new List<Vector2>();
            // Pads Points to a multiple of four with empty RectTransforms at local zero. For
            // example, 6 points get 2 added, giving 8 points, which make two curves.
            while (Points.Count % 4 != 0)
            {
                GameObject emptyObj = new GameObject();
                emptyObj.AddComponent<RectTransform>();
                emptyObj.transform.SetParent(this.transform.parent);
                emptyObj.transform.localPosition = Vector2.zero;
                Points.Add(emptyObj);
            }
            for (int i = 0; i < Points.Count; i++)
            {
                // Null entries are replaced the same way, so every point has a RectTransform to
                // read.
                if (Points[i] == null)
                {
                    GameObject emptyObj = new GameObject();
                    emptyObj.AddComponent<RectTransform>();
                    emptyObj.transform.SetParent(this.transform.parent);
                    emptyObj.transform.localPosition = Vector2.zero;
                    Points[i] = emptyObj;
                }
            }
            for (int i = 0; i < Points.Count; i += 4)
            {
                float time = 0;
                do
                {
                    // Each group of four points is a cubic Bezier curve, sampled at t from 0
                    // upward in steps of 0.1 until just past 1.
                    Vector3 vector = TracingGame.TraceCurve.MathHelper.CalculateCubicBezierPoint(time, Points[i].GetComponent<RectTransform>().anchoredPosition, Points[i + 1].GetComponent<RectTransform>().anchoredPosition, Points[i + 2].GetComponent<RectTransform>().anchoredPosition, Points[i + 3].GetComponent<RectTransform>().anchoredPosition);
                    movingPoints.Add(vector);
                    time += 0.1f;
                } while (time < 1.1f);
            }
        }
    }
}
