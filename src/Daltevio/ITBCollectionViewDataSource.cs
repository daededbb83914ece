// The game's own interface (missing from the first commit): what a TBCollectionView asks of its data source.
namespace Daltevio
{
    public interface ITBCollectionViewDataSource
    {
        int numberOfRowsForCollectionView(TBCollectionView view);
        int numberOfColumnsForCollectionView(TBCollectionView view);
        float heightOfRowAtPositionForCollectionView(TBCollectionView view, int row);
        float widthOfColumnAtPositionForCollectionView(TBCollectionView view, int col);
        TBCollectionViewCell cellAtPositionForCollectionView(TBCollectionView view, int row, int col);
    }
}
