// The game's own interface (missing from the first commit): what a TableViewColumns asks of its data source.
namespace Tacticsoft
{
    public interface ITableViewColumnsDataSource
    {
        int GetNumberOfRowsForTableView(TableViewColumns tableView);
        float GetHeightForRowInTableView(TableViewColumns tableView, int row);
        TableViewCell[] GetCellsForRowInTableView(TableViewColumns tableView, int row);
    }
}
