// Stand-in for EnhancedScroller (EnhancedUI.EnhancedScroller): asks its delegate for the rows and
// keeps the cells in view (about 8) as children named "Row <data index>". Not its maker's code.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
    public interface IEnhancedScrollerDelegate
    {
        int GetNumberOfCells(EnhancedScroller scroller);
        float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
        EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
    }

    public class EnhancedScrollerCellView : MonoBehaviour
    {
        public int dataIndex, cellIndex;
    }

    public class EnhancedScroller : MonoBehaviour
    {
        public enum TweenType { immediate, linear, easeInOutQuad }
        public const int CellsInView = 8;
        public IEnhancedScrollerDelegate Delegate;
        readonly List<EnhancedScrollerCellView> cells = new List<EnhancedScrollerCellView>();
        int start;
        ScrollRect scrollRect;

        public int StartDataIndex { get { return start; } }
        public int EndDataIndex { get { return start + cells.Count - 1; } }
        int Count { get { return Delegate == null ? 0 : Delegate.GetNumberOfCells(this); } }

        public ScrollRect GetScrollRect()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>() ?? gameObject.AddComponent<ScrollRect>();
                // Scrolling moves the window of cells: 1 is the top of the list, 0 its end.
                scrollRect.onValueChanged.AddListener(v => Show(Mathf.RoundToInt((1 - v.y) * Mathf.Max(0, Count - CellsInView))));
            }
            return scrollRect;
        }

        public void ReloadData() { Show(start); }

        public void JumpToDataIndex(int dataIndex, float scrollerOffset = 0, float cellOffset = 0, bool useSpacing = true, TweenType tweenType = TweenType.immediate, float tweenTime = 0)
        {
            Show(dataIndex);
        }

        public void SetPositionZ(float z) { }

        /// <summary>The delegate asks for a cell of a prefab; a fresh copy is made under the scroller.</summary>
        public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab)
        {
            return Instantiate(cellPrefab.gameObject, transform).GetComponent<EnhancedScrollerCellView>();
        }

        void Show(int first)
        {
            foreach (var c in cells) Destroy(c.gameObject);
            cells.Clear();
            int count = Count;
            start = Mathf.Max(0, Mathf.Min(first, count - CellsInView));
            for (int i = start; i < count && i < start + CellsInView; i++)
            {
                var cell = Delegate.GetCellView(this, i, i - start);
                cell.dataIndex = i;
                cell.cellIndex = i - start;
                cell.name = "Row " + i;
                cell.gameObject.SetActive(true);
                cells.Add(cell);
            }
            if (count > CellsInView) GetScrollRect().SetPosition(1 - (float)start / (count - CellsInView));
        }
    }
}
