using System.Collections.Generic;
using UnityEngine;

namespace TracingGame
{
    /// <summary>
    /// Root of the tracing game loaded from its bundle by the lesson player: the racing game's root
    /// (bundle, game id, the lesson player's callbacks), plus the shape the child traces. Once the
    /// shape is built it is handed to the helping hand; its nodes take the child's touch in order,
    /// and the last one delivers the turn's and the final point and ends the game.
    /// </summary>
    public class GameManager : RacingGame.GameManager
    {
        /// <summary>Raised with the traced shape once it is built, so the helping hand can walk its nodes.</summary>
        public event System.Action<GameObject> OnFinishInitializing;

        /// <summary>The shape to trace: its NodeBehaviour children, in the order they are traced.</summary>
        public GameObject ShapePrefab;

        private GameStatus _status = GameStatus.INTRO;
        private GameObject _shape;
        private bool _isShapeHandedOn;
        private List<NodeBehaviour> _nodeList;
        private int _nextNode;
        private float _startTime;

        void Start()
        {
            _shape = Instantiate(ShapePrefab, transform);
            _nodeList = new List<NodeBehaviour>(_shape.GetComponentsInChildren<NodeBehaviour>());
        }

        void OnEnable()
        {
            _isShapeHandedOn = false;
        }

        /// <summary>
        /// The built shape is handed on at the first frame the game shows (again each time it is
        /// shown, as hiding it stops the hand), once every Start of it (the helping hand's) has run.
        /// </summary>
        void Update()
        {
            if (!_isShapeHandedOn)
            {
                _isShapeHandedOn = true;
                if (_status == GameStatus.INTRO)
                {
                    _startTime = Time.time;
                    _status = GameStatus.PLAYING;
                }
                FinishInitializing(_shape);
            }
        }

        public void FinishInitializing(GameObject shape)
        {
            OnFinishInitializing?.Invoke(shape);
        }

        /// <summary>A node the child touches: only the next one in order counts; the last ends the game with full points.</summary>
        public void TouchNode(NodeBehaviour node)
        {
            if (_status != GameStatus.PLAYING || node != _nodeList[_nextNode])
            {
                return;
            }
            _nextNode++;
            if (_nextNode == _nodeList.Count)
            {
                _status = GameStatus.ENDING;
                int time = (int)(Time.time - _startTime);
                DeliverPoint(0, ShapePrefab.name, 100, time, "Tracing", "0");
                DeliverFinalPoint(100, time, "Tracing", "0");
                EndGame();
            }
        }
    }
}
