using EnhancedUI;
using EnhancedUI.EnhancedScroller;
using System;
using UnityEngine;
using UnityEngine.Events;

namespace GameLiveClass
{
    /// <summary>
    /// The delegate for the live class list. The data array mixes topic items with marker entries
    /// for the next-page and previous-page buttons, and each entry gets its own cell prefab and
    /// size.
    /// </summary>
    public class EnhancedScrollerLiveClassController : MonoBehaviour, IEnhancedScrollerDelegate
    {
        private InfolLiveClass[] _data;
        public EnhancedScroller scroller;                   // This is our scroller that we will be a delegate for
        public EnhancedScrollerCellView cellViewPrefab;    // This is our cell view that we will be displaying
        public EnhancedScrollerCellView cellViewPrevious;
        public EnhancedScrollerCellView cellViewNext;
        private UnityAction<int, Sprite> actionCallback;
        private UnityAction<int> actionNextAndPreviousCallback;

        void Start()
        {
            // tell the scroller that this script (me) is its delegate
            scroller.Delegate = this;
        }

        /// <summary>
        /// Init Data for EnhancedScroller
        /// </summary>
        /// <param name="_data"></param>
        public void InitDatas(InfolLiveClass[] _data, UnityAction<int, Sprite> callbackClickItem, UnityAction<int> callbackClickNextOrPrevious)
        {
            // Callbacks are stored before ReloadData, because the reload calls GetCellView right
            // away and passes them to the cells.
            this.actionCallback = callbackClickItem;
            this.actionNextAndPreviousCallback = callbackClickNextOrPrevious;
            this._data = _data;
            scroller.ReloadData();
        }

        /// <summary>
        /// This tells the scroller the number of cells that should have, When the scroller is reloaded or jumps to that index, it will call this function one time for every cell in order
        /// 
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the cell</param>
        /// <param name="dataIndex">The data index that should be displayed</param>
        /// <param name="cellIndex">The cell index representing the order in which the cells are being requested. This will always range from [0..(n-1)] where n is the number of cells returned in GetNumberOfCells(EnhancedScroller)" + ". </param>
        public EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex)
        {
            CellLiveClassView cellView;
            // get a reference to the data for the requested index

            if (_data[dataIndex] is NextLiveClassInfo)
            {
                NextAndPreviousLiveClassItem nextCell = scroller.GetCellView(cellViewNext) as NextAndPreviousLiveClassItem;
                if (nextCell)
                {
                    nextCell.gameObject.name = "btnNextPage";
                    // 0 identifies "next" and 1 identifies "previous" to the shared page callback.
                    nextCell.SetData(0, actionNextAndPreviousCallback);
                }
                cellView = nextCell;
            }
            else if (_data[dataIndex] is PreviousLiveClassInfo)
            {
                NextAndPreviousLiveClassItem cell = scroller.GetCellView(cellViewPrevious) as NextAndPreviousLiveClassItem;
                if (cell)
                {
                    cell.gameObject.name = "btnPrevious";
                    cell.SetData(1, actionNextAndPreviousCallback);
                }
                cellView = cell;
            }
            else
            {
                // get a cell to display
                ItemTopicLiveClassUser cell = scroller.GetCellView(cellViewPrefab) as ItemTopicLiveClassUser;
                // set the name of the game object to make it easier for debugging
                cell.gameObject.name = "Cell " + dataIndex.ToString();

                // tell the cell to fill itself with the data for this index
                cell.SetData(_data[dataIndex], actionCallback);
                cellView = cell;
            }

            // return the cell to the scroller
            return cellView;
        }


        /// <summary>
        /// This tells the scroller what size the cell is at a given index. This size is the width or height (depending on the scroller's scroll direction)
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the cell</param>
        /// <param name="dataIndex">The data index that should be displayed</param>
        public float GetCellViewSize(EnhancedScroller scroller, int dataIndex)
        {
            // The sizes must match the prefabs along the scroll axis: 279 for the page buttons and
            // 800 for topics.
            if (_data[dataIndex] is PreviousLiveClassInfo)
            {
                // tell the scroller what size the cell is and return it
                return 279;
            }
            else if (_data[dataIndex] is NextLiveClassInfo)
            {
                // tell the scroller what size the cell is and return it
                return 279;
            }
            else
            {
                // tell the scroller what size the cell is and return it
                return 800;
            }
        }

        /// <summary>
        /// // get number of cells of the scroller return the length of the data array
        /// </summary>
        /// <param name="scroller">The scroller that is requesting the cell</param>
        /// <returns></returns>
        public int GetNumberOfCells(EnhancedScroller scroller)
        {

            // pass the number of our data elements
            return _data != null ? _data.Length : 0;
        }
    }
}
