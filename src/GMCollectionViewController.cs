/*
 * An abstract TBCollectionView that acts as its own data source. Awake registers it after base
 * setup, the column count comes from numColumns, and subclasses supply the rows, item count, sizes
 * and cells.
 */
using UnityEngine;
using Daltevio;

public abstract class GMCollectionViewController : TBCollectionView, ITBCollectionViewDataSource
{
	public int numColumns = 3;
	
	protected override void Awake ()
	{
		base.Awake();
		
		// The data source is assigned only after base.Awake has run.
		dataSource = this;
	}

	public virtual int numberOfColumnsForCollectionView(TBCollectionView view)
	{
		return numColumns;
	}

	public abstract int numberOfRowsForCollectionView(TBCollectionView view);
	public abstract int numberOfItemsForThisCollectionView(TBCollectionView view);
	public abstract float heightOfRowAtPositionForCollectionView(TBCollectionView view, int row);
	public abstract float widthOfColumnAtPositionForCollectionView(TBCollectionView view, int col);
	public abstract TBCollectionViewCell cellAtPositionForCollectionView(TBCollectionView view, int row, int col);
}
