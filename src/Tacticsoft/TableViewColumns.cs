/*
 * Shows rows of cells from an ITableViewColumnsDataSource inside a ScrollRect, creating only the
 * rows that overlap the viewport. Row heights, with the grid's vertical spacing added to every row
 * after the first, are summed lazily into cumulative heights. A binary search over those sums
 * turns the scroll offset into a visible row range. Visible cells sit in the content between a top
 * and a bottom padding element sized for the rows outside that range, and hidden cells go into
 * per-identifier pools for GetReusableCell. Assigning dataSource schedules ReloadData for the next
 * Update, while scrolling and height changes schedule a refresh in LateUpdate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Tacticsoft
{
	[RequireComponent (typeof (ScrollRect))]
	public class TableViewColumns : MonoBehaviour
	{
		[Serializable]
		public class CellVisibilityChangeEvent : UnityEvent<int, bool> {}

		/// <summary>
		/// Fires (row, true) once for each non-null cell a row places, but (row, false) only once
		/// when the whole row is hidden.
		/// </summary>
		public CellVisibilityChangeEvent onCellVisibilityChanged;

		#region Public API

		public ITableViewColumnsDataSource dataSource
		{
			get { return m_dataSource; }
			set
			{
				m_dataSource = value;
				m_requiresReload = true;
			}
		}

		public int columns;
		public float columnWidth;

		/// <summary>
		/// Takes the oldest pooled cell for the identifier, or null; the cell stays under the
		/// inactive container until AddRow moves it into the content.
		/// </summary>
		public TableViewCell GetReusableCell(string reuseIdentifier)
		{
			LinkedList<TableViewCell> reusableCells;
			if (!m_reusableCells.TryGetValue(reuseIdentifier, out reusableCells))
				return null;

			if (reusableCells.Count == 0)
				return null;

			TableViewCell result = reusableCells.First.Value;
			reusableCells.RemoveFirst();
			return result;
		}

		public bool isEmpty
		{
			get; private set;
		}

		public void ReloadData()
		{
			m_rowHeights = new float[m_dataSource.GetNumberOfRowsForTableView (this)];
			isEmpty = m_rowHeights.Length == 0;
			if (isEmpty) {
				ClearAllRows ();
				return;
			}

			m_cumulativeRowHeights = new float[m_rowHeights.Length];
			// -1 marks every cumulative sum stale, so the first GetCumulativeRowHeight call sums
			// from row 0.
			m_cleanCumulativeIndex = -1;

			// With data source heights 40, 40, 40 and spacing 10, the stored heights become 40,
			// 50, 50 and their cumulative sums 40, 90, 140.
			for (int r = 0; r < m_rowHeights.Length; r++) {
				m_rowHeights [r] = m_dataSource.GetHeightForRowInTableView (this, r);
				if (r > 0)
					m_rowHeights [r] += m_gridLayoutGroup.spacing.y;
			}

			Vector2 contentSize = m_scrollRect.content.sizeDelta;
			contentSize.y = GetCumulativeRowHeight (m_rowHeights.Length - 1);
			// The content's size delta y becomes the total row height less the table's own height,
			// so 140 minus the viewport height for the rows above.
			contentSize.y -= (transform as RectTransform).rect.height;
			m_scrollRect.content.sizeDelta = contentSize;

			RecalculateVisibleRowsFromScratch ();

			m_requiresReload = false;
		}

		public TableViewCell[] GetCellsAtRow(int row)
		{
			TableViewCell[] row_cells = null;
			// Null for a row that is not visible; otherwise an array of length columns whose slots
			// can be null.
			m_visibleCells.TryGetValue (row, out row_cells);
			return row_cells;
		}

		public Range visibleRowRange
		{
			get { return m_visibleRowRange; }
		}

		public void NotifyCellDimensionsChanged(int row)
		{
			float old_height = m_rowHeights [row];
			m_rowHeights [row] = m_dataSource.GetHeightForRowInTableView (this, row);
			if (row > 0)
				m_rowHeights [row] += m_gridLayoutGroup.spacing.y;
			// Cumulative sums before this row stay valid and later ones are recomputed on demand;
			// the content height then changes by the same delta as the row.
			m_cleanCumulativeIndex = Mathf.Min (m_cleanCumulativeIndex, row - 1);

			if (m_visibleRowRange.Contains (row)) {
				TableViewCell[] cell = GetCellsAtRow (row);
				foreach(TableViewCell c in cell){
					if (c == null)
						continue;
					LayoutElement e = c.GetComponent<LayoutElement> ();
					e.preferredHeight = m_rowHeights [row];
					if (row > 0)
						e.preferredHeight -= m_gridLayoutGroup.spacing.y;
				}					
			}

			float deltaHeight = m_rowHeights [row] - old_height;
			m_scrollRect.content.sizeDelta = new Vector2 (m_scrollRect.content.sizeDelta.x, m_scrollRect.content.sizeDelta.y + deltaHeight);

			m_requiresRefresh = true;
		}

		public float scrollableHeight
		{
			get { return m_scrollRect.content.rect.height - (transform as RectTransform).rect.height; }
		}
		#endregion

		#region Delegate/datasource properties
		public float scrollY
		{
			get { return m_scrollY; }
			set
			{
				if (isEmpty)
					return;
				
				// Clamped between 0 and the top edge of the last row, then mirrored to the
				// ScrollRect, whose normalized position is 1 at the top: scrollY 100 of 500
				// scrollable gives 0.8.
				value = Mathf.Clamp (value, 0f, GetScrollYForRow (m_rowHeights.Length - 1, true));
				if (m_scrollY != value) {
					m_scrollY = value;
					m_requiresRefresh = true;

					float normalized_scroll = m_scrollY / scrollableHeight;
					m_scrollRect.verticalNormalizedPosition = 1f - normalized_scroll;
				}
			}
		}
		#endregion

		public float GetScrollYForRow(int row, bool above)
		{
			float result = GetCumulativeRowHeight (row);
			if (above)
				result -= m_rowHeights [row];
			return result;
		}

		#region Event Handlers
		void ScrollViewValueChanged(Vector2 newScrollValue){
			Debug.Log ("Value changed!");
			float normalized_scroll = 1f - newScrollValue.y;
			m_scrollY = normalized_scroll * scrollableHeight;
			Debug.Log ("New scroll y: " + m_scrollY);
			m_requiresRefresh = true;
		}
		#endregion

		#region Visible row handling
		private void RecalculateVisibleRowsFromScratch(){
			ClearAllRows ();
			SetInitialVisibleRows ();
		}

		private void ClearAllRows(){
			// HideRow always removes the first row of m_visibleRowRange, so that range must name
			// exactly the rows held in m_visibleCells.
			while (m_visibleCells.Count > 0)
				HideRow (false);

			m_visibleRowRange = new Range (0, 0);
		}

		private void Awake(){
			isEmpty = true;

			m_scrollRect = GetComponent<ScrollRect> ();
			m_gridLayoutGroup = GetComponentInChildren<GridLayoutGroup> ();

			m_topPadding = CreateEmptyPaddingElement ("TopPadding");
			// Top padding is added first and bottom padding second, so AddRow can insert cells
			// between them by sibling index.
			m_topPadding.transform.SetParent (m_scrollRect.content, false);

			m_bottomPadding = CreateEmptyPaddingElement ("Bottom");
			m_bottomPadding.transform.SetParent (m_scrollRect.content, false);

			m_visibleCells = new Dictionary<int, TableViewCell[]> ();

			// Pooled cells live under this inactive child of the table, outside the content, so
			// they are not shown.
			m_reusableCellContainer = new GameObject ("ReusableCells", typeof (RectTransform)).GetComponent<RectTransform>();
			m_reusableCellContainer.SetParent (transform, false);
			m_reusableCellContainer.gameObject.SetActive (false);
			m_reusableCells = new Dictionary<string, LinkedList<TableViewCell>> ();
		}

		private void Update(){
			if (m_requiresReload) {
				ReloadData ();
			}
		}

		private void LateUpdate(){
			if (m_requiresRefresh)
				RefreshVisibleRows ();
		}

		private void OnEnable(){
			m_scrollRect.onValueChanged.AddListener(ScrollViewValueChanged);
		}
			
		private void OnDisable(){
			m_scrollRect.onValueChanged.RemoveListener (ScrollViewValueChanged);
		}

		private Range CalculateCurrentVisibleRowRange(){
			float startY = m_scrollY;
			// With cumulative heights 40, 90, 140, 190, scrollY 50 and height 100, the rows
			// reaching 50 and 150 are 1 and 3, giving a range from 1 with count 3.
			float endY = m_scrollY + (transform as RectTransform).rect.height;
			Debug.Log ("startY is: " + startY + " endY is: " + endY);
			int startIndex = FindIndexOfRowAtY (startY);
			int endIndex = FindIndexOfRowAtY (endY);

			return new Range (startIndex, endIndex - startIndex + 1);

		}

		private void SetInitialVisibleRows(){
			Range visibleRows = CalculateCurrentVisibleRowRange ();
			for (int i = 0; i < visibleRows.count; i++) {
				AddRow (visibleRows.from + i, true);
			}
			m_visibleRowRange = visibleRows;
			UpdatePaddingElements ();
		}

		private void AddRow(int row, bool atEnd){
			Debug.Log ("Adding row: " + row);
			TableViewCell[] cells = m_dataSource.GetCellsForRowInTableView (this, row);
			if (!m_visibleCells.ContainsKey (row))
				m_visibleCells.Add (row, new TableViewCell[columns]);
			int placed = 0;
			for (int i = 0; i < cells.Length; i++) {
				TableViewCell cell = cells [i];
				if (cell == null) {
					Debug.Log ("Encountered null cell!");
					continue;
				}
				Debug.Log ("Going through coloumn: " + i);
				cell.transform.SetParent (m_scrollRect.content, false);

				LayoutElement layoutElement = cell.GetComponent<LayoutElement> ();
				if (layoutElement == null) {
					layoutElement = cell.gameObject.AddComponent<LayoutElement> ();
				}
				// The spacing folded into the stored height is subtracted again, so the preferred
				// height equals the data source height.
				layoutElement.preferredHeight = m_rowHeights [row];
				if (row > 0)
					layoutElement.preferredHeight -= m_gridLayoutGroup.spacing.y;
				layoutElement.preferredWidth = columnWidth;

				if (!m_visibleCells.ContainsKey (row))
					m_visibleCells.Add (row, new TableViewCell[columns]);
				m_visibleCells [row][i] = cell;

				// SetParent has just made the cell the last child, after the bottom padding.
				// childCount - 2 moves it just before that padding, and index 1 puts it just after
				// the top padding.
				if (atEnd)
					cell.transform.SetSiblingIndex (m_scrollRect.content.childCount - 2);
				else
					cell.transform.SetSiblingIndex (1 + placed);
				placed++;
				
				onCellVisibilityChanged.Invoke (row, true);
			}
		}
		private void RefreshVisibleRows(){
			m_requiresRefresh = false;
			if (isEmpty)
				return;

			Range newRows = CalculateCurrentVisibleRowRange ();
			// Read before any HideRow call, because HideRow shrinks m_visibleRowRange.
			int oldLast = m_visibleRowRange.Last ();
			int newLast = newRows.Last ();

			// If there is no overlap with the old rows throw away the old rows and set up again
			if (newRows.from > oldLast || newLast < m_visibleRowRange.from) {
				RecalculateVisibleRowsFromScratch ();
				return;
			}

			// There was, at least, some overlap.
			for (int i = m_visibleRowRange.from; i < newRows.from; i++) {
				HideRow (false);
			}
			for (int i = newLast; i < oldLast; i++) {
				HideRow (true);
			}
			for (int i = m_visibleRowRange.from - 1; i >= newRows.from; i--) {
				AddRow (i, false);
			}
			for (int i = oldLast + 1; i <= newLast; i++) {
				AddRow (i, true);
			}

			m_visibleRowRange = newRows;
			UpdatePaddingElements ();
		}

		private void UpdatePaddingElements(){
			float paddingHeight = 0f;
			// With heights 40, 50, 50, 50, rows 1 to 2 visible and content 190 tall, top padding
			// is 40 and bottom padding is 190 - 140 - 10 = 40.
			for (int r = 0; r < m_visibleRowRange.from; r++) {
				paddingHeight += m_rowHeights [r];
			}

			m_topPadding.preferredHeight = paddingHeight;
			m_topPadding.gameObject.SetActive (m_topPadding.preferredHeight > 0f);

			for (int r = m_visibleRowRange.from; r <= m_visibleRowRange.Last (); r++) {
				paddingHeight += m_rowHeights [r];
			}
			float spaceBelow = m_scrollRect.content.rect.height - paddingHeight;
			m_bottomPadding.preferredHeight = spaceBelow - m_gridLayoutGroup.spacing.y;
			m_bottomPadding.gameObject.SetActive (m_bottomPadding.preferredHeight > 0f);
		}

		private void HideRow(bool last){
			int rowToRemove = last ? m_visibleRowRange.Last () : m_visibleRowRange.from;
			foreach (TableViewCell cell in m_visibleCells[rowToRemove]) {
				if (cell != null)
					StoreCellForReuse (cell);
			}
			m_visibleCells.Remove (rowToRemove);
			m_visibleRowRange.count -= 1;
			if (!last)
				m_visibleRowRange.from += 1;
			onCellVisibilityChanged.Invoke (rowToRemove, false);
		}
		#endregion

		#region Helper methods
		private LayoutElement CreateEmptyPaddingElement(string name){
			var g = new GameObject (name, typeof(RectTransform), typeof(LayoutElement));
			var o = g.GetComponent<LayoutElement> ();
			return o;
		}

		private int FindIndexOfRowAtY (float y){
			// Binary search for the first row whose cumulative height is at least y; a y past the
			// total yields the last row.
			return FindIndexOfRowAtY (y, 0, m_cumulativeRowHeights.Length - 1);
		}

		private int FindIndexOfRowAtY(float y, int startIndex, int endIndex){
			if (startIndex >= endIndex)
				return startIndex;

			int pivotIndex = (startIndex + endIndex) / 2;
			if (GetCumulativeRowHeight (pivotIndex) >= y)
				return FindIndexOfRowAtY (y, startIndex, pivotIndex);
			else
				return FindIndexOfRowAtY (y, pivotIndex + 1, endIndex);
		}

		private float GetCumulativeRowHeight(int row){
			// Extends the sums from the last clean index up to row, so each entry is computed once
			// until NotifyCellDimensionsChanged lowers that index.
			while (m_cleanCumulativeIndex < row) {
				m_cleanCumulativeIndex++;
				m_cumulativeRowHeights [m_cleanCumulativeIndex] = m_rowHeights [m_cleanCumulativeIndex];
				if (m_cleanCumulativeIndex > 0)
					m_cumulativeRowHeights [m_cleanCumulativeIndex] += m_cumulativeRowHeights [m_cleanCumulativeIndex - 1];
			}
			return m_cumulativeRowHeights [row];
		}

		private void StoreCellForReuse(TableViewCell cell)
		{
			string identifier = cell.reuseIdentifier;
			// A cell without a reuse identifier could never be handed out again, so it is
			// destroyed. Other cells join the back of the pool, which GetReusableCell empties from
			// the front.
			if (string.IsNullOrEmpty (identifier)) {
				Destroy (cell.gameObject);
				return;
			}

			if (!m_reusableCells.ContainsKey (identifier))
				m_reusableCells.Add (identifier, new LinkedList<TableViewCell>());

			m_reusableCells [identifier].AddLast (cell);
			cell.transform.SetParent (m_reusableCellContainer, false);
		}
		#endregion

		#region Implementation fields

		ITableViewColumnsDataSource m_dataSource;
		bool m_requiresReload = false;

		GridLayoutGroup m_gridLayoutGroup;
		ScrollRect m_scrollRect;
		LayoutElement m_topPadding;
		LayoutElement m_bottomPadding;

		// One float for each row. Each row has a uniform height within itself, but may differ from other rows.
		float[] m_rowHeights;
		// One float for each row. Each entry i represents the sum of the heights of the rows [0, i]. This array can have
		// entries that are "dirty", i.e. the corresponding rows have changed height and not yet been updated here.
		float[] m_cumulativeRowHeights;
		// The last index of m_cumulativeRowHeights that contains a correct cumulative row height.
		int m_cleanCumulativeIndex;

		Dictionary<int, TableViewCell[]> m_visibleCells;
		Range m_visibleRowRange;
		RectTransform m_reusableCellContainer;
		Dictionary<string, LinkedList<TableViewCell>> m_reusableCells;

		float m_scrollY; // We keep this as our own variable so we don't have to subtract half the screen height
						// each time we want to check it.
		bool m_requiresRefresh = false;

		#endregion
	}
}
