/*
 * A caller makes a Query with AddQuery, runs it with RunAStar, which writes State and a Path from
 * Start to End inclusive, then removes it with FreeQuery. RunAStar keeps its tables local, so a
 * result depends only on that query's fields.
 */
using System.Collections.Generic;

/// <summary>
/// A* over map cells. The callers' check and cost decide which of the 8 neighbours can be entered.
/// </summary>
public class Pathfinder
{
	public class Query
	{
		public enum EState
		{
			Pending,
			Success,
			Failed
		};

		public EState State;
		public List<Point> Path;
		public Point Start;
		public Point End;
		public System.Object MovementDesc;
		public System.Func<Point, Point, System.Object, bool> Check;
		public System.Func<Point, Point, System.Object, float> Cost;
		public System.Func<Point, Point, float> Heuristic;
		/// <summary>
		/// Scales every estimate; a weight of 1 with the default Manhattan estimate and straight
		/// unit-cost steps gives shortest paths.
		/// </summary>
		public float HeuristicWeight;
	}

	private List<Query> Queries = new List<Query>();

	public Query AddQuery(Point start, Point end, System.Object movementDesc,
		System.Func<Point, Point, System.Object, bool> check,
		System.Func<Point, Point, System.Object, float> cost,
		System.Func<Point, Point, float> heuristic,
		float heuristicWeight)
	{
		Query q = new Query();
		q.Start = start;
		q.End = end;
		q.MovementDesc = movementDesc;
		q.Check = check;
		q.Cost = cost;
		q.Heuristic = heuristic;
		q.HeuristicWeight = heuristicWeight;
		Queries.Add(q);
		return q;
	}

	public void FreeQuery(Query q)
	{
		Queries.Remove(q);
	}

	public bool RunAStar(Query q)
	{
		Dictionary<Point, float> costs = new Dictionary<Point, float>();
		Dictionary<Point, Point> previous = new Dictionary<Point, Point>();
		HashSet<Point> closed = new HashSet<Point>();
		List<Point> open = new List<Point>();
		// costs holds the cheapest known cost from Start; previous holds the cell each cell was
		// best reached from.
		costs[q.Start] = 0.0f;
		open.Add(q.Start);

		while (open.Count > 0)
		{
			// Linear scan for the lowest cost plus estimate; ties keep the earlier cell in open.
			Point current = open[0];
			foreach (Point p in open)
			{
				if (costs[p] + Estimate(q, p) < costs[current] + Estimate(q, current))
				{
					current = p;
				}
			}

			if (current.Equals(q.End))
			{
				// Follows previous back from End, inserting at the front; a Start equal to End
				// yields a one-cell path.
				q.Path = new List<Point>();
				q.Path.Add(current);
				while (!current.Equals(q.Start))
				{
					current = previous[current];
					q.Path.Insert(0, current);
				}
				q.State = Query.EState.Success;
				return true;
			}

			open.Remove(current);
			closed.Add(current);
			for (int dy = -1; dy <= 1; dy++)
			for (int dx = -1; dx <= 1; dx++)
			{
				Point next = new Point(current.X + dx, current.Y + dy);
				// There is no bounds check here, so Check alone must refuse cells off the grid.
				if ((dx == 0 && dy == 0) || closed.Contains(next) || !q.Check(current, next, q.MovementDesc))
				{
					continue;
				}
				float cost = costs[current] + q.Cost(current, next, q.MovementDesc);
				// A new cell joins open; a known one is updated only when strictly cheaper, and
				// closed cells are never revisited.
				if (!costs.ContainsKey(next))
				{
					open.Add(next);
				}
				else if (cost >= costs[next])
				{
					continue;
				}
				costs[next] = cost;
				previous[next] = current;
			}
		}

		q.State = Query.EState.Failed;
		return false;
	}

	/// <summary>
	/// The query's heuristic, or the Manhattan distance when it has none, times its weight.
	/// </summary>
	float Estimate(Query q, Point p)
	{
		// Default example: p (2, 3) and End (5, 7) give 3 + 4 = 7 before the weight.
		float h = q.Heuristic != null ? q.Heuristic(p, q.End) : System.Math.Abs(p.X - q.End.X) + System.Math.Abs(p.Y - q.End.Y);
		return h * q.HeuristicWeight;
	}
}
