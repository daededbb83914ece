/*
 * Clipper boolean operations, plus internal enums for edge direction and edge side.
 */
namespace SVGImporter.ClipperLib
{
    public enum ClipType { ctIntersection, ctUnion, ctDifference, ctXor };

    internal enum Direction { dRightToLeft, dLeftToRight };

    internal enum EdgeSide { esLeft, esRight };
}
