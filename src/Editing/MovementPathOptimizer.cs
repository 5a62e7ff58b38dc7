using System.Drawing;

namespace ReplayPath.Editing;

/// <summary>
/// Drops the points of a recorded path that the cursor passes anyway, in integer arithmetic, so
/// the optimized path covers exactly the same pixels.
/// </summary>
public static class MovementPathOptimizer
{
    /// <summary>
    /// Returns a new list that keeps the first and the last point and drops each point between
    /// them that lies on the straight segment from the last kept point to the next point (a
    /// repeat of the last kept point included). Fewer than 3 points come back whole.
    /// </summary>
    public static List<Point> RemoveRedundantPoints(List<Point> points)
    {
        if (points.Count < 3)
        {
            return points.ToList();
        }

        var kept = new List<Point> { points[0] };
        for (var i = 1; i < points.Count - 1; i++)
        {
            if (!LiesOnSegment(points[i], kept[^1], points[i + 1]))
            {
                kept.Add(points[i]);
            }
        }

        kept.Add(points[^1]);
        return kept;
    }

    private static bool LiesOnSegment(Point point, Point from, Point to)
    {
        var cross = (long)(point.X - from.X) * (to.Y - from.Y) - (long)(point.Y - from.Y) * (to.X - from.X);
        return cross == 0
            && Math.Min(from.X, to.X) <= point.X && point.X <= Math.Max(from.X, to.X)
            && Math.Min(from.Y, to.Y) <= point.Y && point.Y <= Math.Max(from.Y, to.Y);
    }
}
