// "Example Framework": the framework parts no game scene uses, each with a caller that hands in its own data, and only
// what a caller must write. Left, a collection view (a GMCollectionViewController subclass sized by
// TBCollectionViewRelativeSize): 28 items in rows of 3 cells, dragged by a finger (screen x 100 to 440, y 80 to 690 at
// 1024x768). Right, on the overlay canvas, a table view (TableViewColumns in a ScrollRect): 20 rows of 2 cells,
// dragged by path ("drag Canvas/Table 850,700"). Middle, a stock-and-flow model: a flow pours 2 a second from the tank
// (10) into the bucket, each physics step; each stock's "Level" stands at its value above the gauge.
// Cells are named after what they show (the caller's label), so the dump tells which rows are laid out.
using System;
using Daltevio;
using Tacticsoft;
using TouchScript.Gestures;
using TouchScript.Gestures.Simple;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes
{
    public static class ExampleFrameworkScene
    {
        public static void Build()
        {
            var cam = Scenes.Build.Camera();
            cam.gameObject.AddComponent<TBCameraLayer2D>();

            var gridGo = Scenes.Build.Child("Collection View", null, -5.4f, -4);
            var content = Scenes.Build.Child("Content", gridGo.transform);
            Scenes.Build.Box(gridGo, 1, 1);
            Scenes.Build.Gesture<PressGesture>(gridGo);
            Scenes.Build.Gesture<ReleaseGesture>(gridGo);
            Scenes.Build.Gesture<SimplePanGesture>(gridGo);
            var grid = gridGo.AddComponent<ExampleGrid>();
            grid.content = content.transform;
            grid.horizontalScroll = false;
            grid.cellSpacing = new Vector2(0.2f, 0.2f);
            grid.cellPrefab = Engine.NewPrefab("Grid Cell").AddComponent<TBCollectionViewCell>();
            Scenes.Build.Quad(grid.cellPrefab.gameObject, 1.3f, 1.3f);
            gridGo.AddComponent<TBCollectionViewRelativeSize>().percent = new Vector2(0.34f, 0.8f);

            var model = Scenes.Build.Child("Stock And Flow", null, 0, -5);
            model.AddComponent<TBSDEngine>();
            var stocks = model.AddComponent<ExampleStocks>();
            stocks.tankLevel = Gauge("Tank", model.transform, -0.8f);
            stocks.bucketLevel = Gauge("Bucket", model.transform, 0.8f);

            var canvas = UI("Canvas", null);
            canvas.AddComponent<Canvas>();
            var tableGo = UI("Table", canvas.transform);
            var rect = (RectTransform)tableGo.transform;
            rect.anchoredPosition = new Vector2(850, 400);
            rect.sizeDelta = new Vector2(300, 480);
            var tableContent = (RectTransform)UI("Content", tableGo.transform).transform;
            tableContent.anchorMin = Vector2.zero;
            tableContent.anchorMax = Vector2.one;
            tableContent.sizeDelta = Vector2.zero;
            tableContent.gameObject.AddComponent<GridLayoutGroup>().spacing = new Vector2(4, 4);
            tableGo.AddComponent<ScrollRect>().content = tableContent;
            var table = tableGo.AddComponent<TableViewColumns>();
            table.columns = 2;
            table.columnWidth = 148;
            var cell = Engine.NewPrefab("Table Cell");
            cell.AddComponent<RectTransform>();
            tableGo.AddComponent<ExampleTable>().cellPrefab = cell.AddComponent<TableViewCell>();
        }

        static Transform Gauge(string name, Transform parent, float x)
        {
            var gauge = Scenes.Build.Child(name, parent, x);
            var level = Scenes.Build.Child("Level", gauge.transform);
            Scenes.Build.Quad(level, 1, 0.1f);
            return level.transform;
        }

        static GameObject UI(string name, Transform parent)
        {
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.SetParent(parent, false);
            return go;
        }
    }

    /// <summary>A collection view's caller: its own data source (28 items, 3 a row), handing out reused cells.</summary>
    public class ExampleGrid : GMCollectionViewController
    {
        public int items = 28;
        public float cellSize = 1.3f;
        public TBCollectionViewCell cellPrefab;

        // The view is sized (TBCollectionViewRelativeSize) after it took its data: the content as wide as the view, laid
        // out again, taking touches over the view.
        void Start()
        {
            bounds.width = viewBounds.width;
            reloadData();
            var box = GetComponent<BoxCollider2D>();
            box.size = viewBounds.size;
            box.offset = viewBounds.center;
        }

        public override int numberOfRowsForCollectionView(TBCollectionView view) => (items + numColumns - 1) / numColumns;
        public override int numberOfItemsForThisCollectionView(TBCollectionView view) => items;
        public override float heightOfRowAtPositionForCollectionView(TBCollectionView view, int row) => cellSize;
        public override float widthOfColumnAtPositionForCollectionView(TBCollectionView view, int col) => cellSize;

        public override TBCollectionViewCell cellAtPositionForCollectionView(TBCollectionView view, int row, int col)
        {
            var index = row * numColumns + col;
            if (index >= items) return null;
            var cell = nextReusableCell(cellPrefab.reuseIdentifier) ?? Instantiate(cellPrefab);
            cell.name = "Item " + index;
            return cell;
        }
    }

    /// <summary>A table view's caller: 20 rows of 40, two cells a row, reused from the table's pool.</summary>
    public class ExampleTable : MonoBehaviour, ITableViewColumnsDataSource
    {
        public int rows = 20;
        public TableViewCell cellPrefab;

        void Start() => GetComponent<TableViewColumns>().dataSource = this;

        public int GetNumberOfRowsForTableView(TableViewColumns tableView) => rows;
        public float GetHeightForRowInTableView(TableViewColumns tableView, int row) => 40;

        public TableViewCell[] GetCellsForRowInTableView(TableViewColumns tableView, int row)
        {
            var cells = new TableViewCell[tableView.columns];
            for (int c = 0; c < cells.Length; c++)
            {
                cells[c] = tableView.GetReusableCell(cellPrefab.reuseIdentifier) ?? Instantiate(cellPrefab);
                cells[c].name = "Row " + row + " Col " + c;
            }
            return cells;
        }
    }

    /// <summary>A stock-and-flow caller: the tank pours into the bucket; thresholds report half full and empty.</summary>
    public class ExampleStocks : MonoBehaviour
    {
        public Transform tankLevel, bucketLevel;
        TBSDStock tank, bucket;

        void Awake()
        {
            tank = new TBSDStock("Tank", 10);
            bucket = new TBSDStock("Bucket", 0);
            var pour = new TBSDFlow("Pour", 2, GetComponent<TBSDEngine>());
            pour.connectOutOfStock(tank);
            pour.connectIntoStock(bucket);
            Report(bucket, new TBSDThresholdCrossedAction(5, TBSDThresholdCrossedAction.ThresholdType.kGreaterThan), "Bucket half full");
            Report(tank, new TBSDThresholdCrossedAction(0.01f, TBSDThresholdCrossedAction.ThresholdType.kLessThan), "Tank empty");
        }

        void Report(TBSDStock stock, TBSDThreshold threshold, string what)
        {
            threshold.OnActivated += (t, value) => Debug.Log(FormattableString.Invariant($"{what}: {stock.name} at {value:0.##}"));
            stock.thresholds.Add(threshold);
        }

        void Update()
        {
            tankLevel.localPosition = new Vector3(0, tank.value);
            bucketLevel.localPosition = new Vector3(0, bucket.value);
        }
    }
}
