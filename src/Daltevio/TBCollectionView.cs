/*
 * Lays out a grid of cells supplied by a data source inside a scroll area, creating only the rows
 * that fall within the view plus padding. Setting the data source or calling reloadData fills
 * running totals of row heights and column widths. Those totals set the bounds size, drive the
 * visible-row search and place each cell. FixedUpdate repeats the layout every physics step, but
 * cells change only when the first or last visible row changes. Cells from rows that leave the
 * range go into per-identifier pools under a disabled child, and the data source can take them
 * back with nextReusableCell.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Daltevio {
	public class TBCollectionView : TBScrollArea {
		protected ITBCollectionViewDataSource _dataSource;
		/// <summary>
		/// Distance a row's bottom may pass above the top edge before its cells are recycled; the
		/// bottom padding extends the lower edge the same way.
		/// </summary>
		public float turnCellsOffTopPadding = 0;
		public float turnCellsOffBottomPadding = 0;
		
		/// <summary>
		/// Keyed by row index, each list holds that row's cells in column order, because
		/// storeVisibleCellAtRow appends them as j counts up.
		/// </summary>
		private Dictionary<int, LinkedList<TBCollectionViewCell>> _visibleCells;
		
		/// <summary>
		/// Pools keyed by reuse identifier; the pooled cells are parented under
		/// _reusableCellContainer.
		/// </summary>
		private Dictionary<string, LinkedList<TBCollectionViewCell>> _reusableCells;
		private Transform _reusableCellContainer;
		
		[Header("Collection View Options")]
		public Vector2 cellSpacing = Vector2.one;
		
		/// <summary>
		/// Entry i is the sum of the heights of rows 0..i plus one spacing per row, so heights 10
		/// and 20 with spacing 1 give [11, 32], the bottom edge of each row measured from the top.
		/// </summary>
		private float[] _cumulativeRowHeights;
		private float[] _cumulativeColumnWidths;
		
		/// <summary>
		/// -1 never equals a computed index, so the first layout pass always builds cells.
		/// </summary>
		private int _cachedStart = -1;
		private int _cachedEnd = -1;
		
		public ITBCollectionViewDataSource dataSource {
			get {
				return _dataSource;
			}
			// Recomputes the sizes and bounds, but cells already on screen stay until the visible
			// range changes; reloadData replaces them.
			set {
				_dataSource = value;
				recordCumulativeHeights();
				recordCumulativeWidths();
				adjustBoundsToFit();
			}
		}

		protected override void Awake () {
			base.Awake();
			_reusableCellContainer = new GameObject("ReusableCells").transform;
			_reusableCellContainer.SetParent(transform, false);
			// Pooled cells sit under this inactive object, which keeps them hidden while they wait
			// for reuse.
			_reusableCellContainer.gameObject.SetActive(false);
			_reusableCells = new Dictionary<string, LinkedList<TBCollectionViewCell>>();
			_visibleCells = new Dictionary<int, LinkedList<TBCollectionViewCell>>();
		}

		/// <summary>
		/// Expands the bounds (downward) so that all the data can be visible.
		/// Makes it easier.
		/// </summary>
		protected void adjustBoundsToFit () {
			if (_cumulativeRowHeights.Length == 0) {
				return;
			}
			
			// Total height plus one spacing. Setting min.y to viewBounds.height - adjustedH makes
			// the content hang down from viewBounds.height; for example, a total of 33 with a view
			// of 20 gives a min.y of -13.
			float adjustedH = _cumulativeRowHeights[_cumulativeRowHeights.Length-1] + cellSpacing.y;
			if (adjustedH < viewBounds.height) {
				adjustedH = viewBounds.height; // At minimum, don't let the bounds get smaller
			}
			Vector2 boundsMin = bounds.min;
			boundsMin.y = -adjustedH + viewBounds.height;
			bounds.min = boundsMin;
			bounds.height = adjustedH;
		}
		
		/// <summary>
		/// Record cumulative heights and return entire height
		/// </summary>
		/// <returns>The cumulative heights.</returns>
		protected float recordCumulativeHeights () {
			int n = _dataSource.numberOfRowsForCollectionView(this);
			float cumHeight = 0f;
			// The array is reused when the row count is unchanged, so every entry is overwritten.
			if (_cumulativeRowHeights == null || _cumulativeRowHeights.Length != n) {
				_cumulativeRowHeights = new float[n];
			}
			for (int i = 0; i < n; ++i) {
				float rowHeight = _dataSource.heightOfRowAtPositionForCollectionView(this, i);
				cumHeight += rowHeight + cellSpacing.y;
				_cumulativeRowHeights[i] = cumHeight;
			}
			return cumHeight;
		}
		
		/// <summary>
		/// Record cumulative widths and return entire width
		/// </summary>
		/// <returns>The cumulative widths.</returns>
		protected float recordCumulativeWidths () {
			int n = _dataSource.numberOfColumnsForCollectionView(this);
			float cumWidth = 0f;
			if (_cumulativeColumnWidths == null || _cumulativeColumnWidths.Length != n) {
				_cumulativeColumnWidths = new float[n];
			}
			for (int i = 0; i < n; ++i) {
				float columnWidth = _dataSource.widthOfColumnAtPositionForCollectionView(this, i);
				cumWidth += columnWidth + cellSpacing.x;
				_cumulativeColumnWidths[i] = cumWidth;
			}
			return cumWidth;
		}
		
		public void reloadData () {
			// Recycle rows
			List<int> li = new List<int>(_visibleCells.Keys);
			// Keys were copied first because recycleVisibleRow removes entries from _visibleCells.
			for (int i = 0; i < li.Count; ++i) {
				recycleVisibleRow(li[i]);
			}
			
			// Reset
			_cachedEnd = -1;
			// With the cache left in place, an unchanged range would make layoutVisibleRows skip
			// refilling the rows that were just emptied.
			_cachedStart = -1;
			
			// Re-record stuff
			recordCumulativeHeights();
			recordCumulativeWidths();
			adjustBoundsToFit();
			
			// Layout newly visible rows
			layoutVisibleRows();
		}

		void FixedUpdate () {
			// Layout rows only once a fixed update
			layoutVisibleRows();
		}

		/// <summary>
		/// start is the smallest row whose bottom, less the scroll offset, is at least -topPadding.
		/// end is the first row whose bottom passes viewHeight + bottomPadding, or the last row if
		/// none does. With sums [11,32,53,74], a content y of 20, a view of 30 and zero padding,
		/// this gives start 1 and end 2.
		/// </summary>
		protected void layoutVisibleRows () {
			if (_dataSource == null) {
				return;
			}

			var viewHeight = viewBounds.height;
			float currentContentY = (content.localPosition.y);
			// find start index
			int start = 0;
			for (int i = _cumulativeRowHeights.Length -1; i >= 0; --i) {
				var h = _cumulativeRowHeights[i];
				if (h - currentContentY < -turnCellsOffTopPadding) {
					break;
				}
				start = i;
			}
			
			int end = _cumulativeRowHeights.Length - 1;
			for (int i = 0; i < _cumulativeRowHeights.Length; ++i) {
				var h = _cumulativeRowHeights[i];
				if (h-currentContentY > viewHeight + turnCellsOffBottomPadding) {
					end = i;
					break;
				}
			}

			if (start == _cachedStart && end == _cachedEnd) {
				return; // Nothing to do
			} else {
				var numCols = _dataSource.numberOfColumnsForCollectionView(this);
				_cachedStart = start;
				_cachedEnd = end;

				// Recycle cells that are out of range
				List<int> li = new List<int>(_visibleCells.Keys);
				foreach (var indexNumber in li) {
					if (indexNumber < start || indexNumber > end) {
						recycleVisibleRow(indexNumber);
					}
				}

				for (int i = start; i <= end; ++i) {
					if (!_visibleCells.ContainsKey(i)) {
						// This row isn't already visible
						for (int j = 0; j < numCols; ++j) {
							TBCollectionViewCell v = _dataSource.cellAtPositionForCollectionView(this, i, j);
                            // A null cell ends the pass at once; the cache already holds the new
                            // range, so the remaining cells aren't requested until the range
                            // changes.
                            if (v == null)
                            {
                                return;
                            }

							// Add cell to content
							v.transform.parent = content;

							// store
							storeVisibleCellAtRow(i, v);

							// Layout
							Vector2 pos = positionForRowAndColumn(i, j);
							v.transform.localPosition = pos;
						}
					}
				}
			}
		}
		
		/// <summary>
		/// The row must be present in _visibleCells, or the indexer throws KeyNotFoundException.
		/// </summary>
		protected void recycleVisibleRow (int row) {
			LinkedList<TBCollectionViewCell> ll = new LinkedList<TBCollectionViewCell>(_visibleCells[row]);
			foreach (var item in ll) {
				storeCellForReuse(item);
			}
			_visibleCells.Remove(row);
		}
		
		/// <summary>
		/// Row-major: index 7 with 3 columns maps to row 2, column 1. Zero columns throws
		/// DivideByZeroException.
		/// </summary>
		protected Vector2 positionForIndex (int index) {
			var numCols = _dataSource.numberOfColumnsForCollectionView(this);
			var row = index / numCols;
			var col = index % numCols;
			return positionForRowAndColumn(row,col);
		}
		
		/// <summary>
		/// Returns the cell centre. Each cumulative total includes the spacing, so a first column
		/// of width 10 with spacing 1 gives a centre x of min.x + 11 - 5, which leaves the spacing
		/// before the cell.
		/// </summary>
		protected Vector2 positionForRowAndColumn (int row, int col) {
			float h = _dataSource.heightOfRowAtPositionForCollectionView(this, row);
			float w = _dataSource.widthOfColumnAtPositionForCollectionView(this, col);
			float cumColWidth = _cumulativeColumnWidths[col];
			float cumRowHeight = _cumulativeRowHeights[row];
			Vector2 boundsMin = bounds.min;
			Vector2 boundsMax = bounds.max;
			return new Vector2(boundsMin.x + cumColWidth - (w/2),boundsMax.y - cumRowHeight + (h/2));
		}
		
		private void storeVisibleCellAtRow (int row, TBCollectionViewCell cell) {
			LinkedList<TBCollectionViewCell> ll;
			if (!_visibleCells.TryGetValue(row, out ll)) {
				ll = new LinkedList<TBCollectionViewCell>();
				_visibleCells[row] = ll;
			}
			ll.AddLast(cell);
		}
		
		public void storeCellForReuse (TBCollectionViewCell cell) {
			string reuseIdentifier = cell.reuseIdentifier;
			if (reuseIdentifier.IsNullOrEmpty()) {
				GameObject.Destroy(cell.gameObject);
				return;
			}
			if (!_reusableCells.ContainsKey(reuseIdentifier)) {
				_reusableCells.Add(reuseIdentifier, new LinkedList<TBCollectionViewCell>());
			}
			_reusableCells[reuseIdentifier].AddLast(cell);
			cell.transform.SetParent(_reusableCellContainer, false);
		}
		
		/// <summary>
		/// Takes from the front of the pool. It returns null for an unknown identifier or an empty
		/// pool, and the caller must then create a cell.
		/// </summary>
		public TBCollectionViewCell nextReusableCell (string reuseIdentifier) {
			LinkedList<TBCollectionViewCell> ll;
			TBCollectionViewCell cell = null;
			if (_reusableCells.TryGetValue(reuseIdentifier, out ll) && ll.Count > 0) {
				// If there are any cells in the linked list, we can return the first one
				cell = ll.First.Value;
				ll.RemoveFirst();
			}
			return cell;
		}
	}
}
