/*
 * Holds the level's waypoint graph as a list of Points whose list index equals point_number, and
 * exposes a single scene instance. Awake builds undirected adjacency from the Graf component. The
 * public path and reachability queries store their results in each Point's search_type and
 * search_parent. Because those fields are shared, every search overwrites the previous one, and
 * getPath reads them right after its own search. Danger points make a route cost more or stop the
 * search from expanding through them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    public class CWaypoins : MonoBehaviour
    {
        /// <summary>
        /// Index i holds the Point whose point_number is i; AddLeaf keeps this by numbering a new
        /// point with points.Count.
        /// </summary>
        public List<Point> points = new List<Point>();

        public static CWaypoins Instance
        {
            get;
            private set;
        }

        /// <summary>
        /// Instance is set before the Graf check, so it exists even when there is no graph. Each
        /// Graf edge is added in both directions.
        /// </summary>
        private void Awake()
        {
            points.Clear();
            Instance = this;
            Graf graf = gameObject.GetComponent<Graf>();

            if (!graf)
            {
                return;
            }

            for (int i = 0; i < graf.points.Count; i++)
            {
                Point p = new Point(graf.points[i], i, graf.pointProperties[i]);
                points.Add(p);
            }


            for (int i = 0; i < graf.edges.Count; i++)
            {
                int start = graf.edges[i].start;
                int end = graf.edges[i].end;
                points[start].childs.Add(points[end]);
                points[end].childs.Add(points[start]);
            }
        }

        private List<List<int>> readAllWays(int from, int to)
        {
            List<List<int>> all_ways = new List<List<int>>();

            return all_ways;
        }

        /// <summary>
        /// Replaces the edge a–b with a–new–b and returns the new point; if a and b are not
        /// adjacent, it returns a and changes nothing.
        /// </summary>
        public Point SpleetEdges(Point a, Point b, Vector3 newPointPlace)
        {
            int edge_id = a.childs.FindIndex(delegate (Point obj) { return obj == b; });
            if (edge_id < 0) return a;
            a.childs.RemoveAt(edge_id);
            b.childs.Remove(a);

            Point add = AddLeaf(a, newPointPlace);
            add.childs.Add(b);
            b.childs.Add(add);

            return add;
        }

        public Point AddLeaf(Point a, Vector3 newPointPlace)
        {
            Point p = new Point(newPointPlace, points.Count, string.Empty);
            points.Add(p);
            p.childs.Add(a);
            a.childs.Add(p);

            return p;
        }

        /// <summary>
        /// Orders points by search_type ascending.
        /// </summary>
        class PointComparer : IComparer<Point>
        {
            public int Compare(Point x, Point y)
            {
                return (x.search_type - y.search_type);
            }
        }

        /// <summary>
        /// Breadth-first layer search from `from`. Each newly reached point gets its layer number
        /// in search_type (1 for direct neighbours) and its parent in search_parent. It returns
        /// true once `to` is a neighbour in the current layer, and false when a layer adds no
        /// points. Danger points other than `to` are skipped unless first is true.
        /// </summary>
        private bool readWay(int from, int to, bool first)
        {
            if (from >= points.Count || to >= points.Count)
            {
                return false;
            }

            int iter = 0;
            int node_type;
            bool find = false;

            List<Point> curr_list = new List<Point>();
            List<Point> next_list = new List<Point>();

            foreach (Point p in points)
            {
                p.search_type = -1;
            }
            curr_list.Add(points[from]);
            next_list.Clear();


            while (!find)
            {
                for (int i = 0; i < curr_list.Count && !find; i++)
                {
                    for (int j = 0; j < curr_list[i].childs.Count && !find; j++)
                    {
                        if (curr_list[i].childs[j] == points[to])
                        {
                            find = true;
                        }
                        else if (curr_list[i].childs[j].isDanger() && !first)
                        {
                            continue;
                        }
                        node_type = curr_list[i].childs[j].search_type;
                        if (node_type == -1 || find)
                        {
                            curr_list[i].childs[j].search_parent = curr_list[i];
                            curr_list[i].childs[j].search_type = (iter + 1);
                            next_list.Add(curr_list[i].childs[j]);
                        }
                    }
                }
                if (next_list.Count == 0)
                {
                    return false;
                }
                List<Point> t = curr_list;
                curr_list = next_list;
                next_list = t;
                next_list.Clear();
                iter++;
            }

            return true;
        }

        /// <summary>
        /// Cheapest-route search from `from` with edge cost 1, or 1000 when entering a danger
        /// point. search_type holds the best cost found so far, and curr_list is kept sorted so the
        /// cheapest point is taken first. The search stops the first time `to` shows up as a
        /// neighbour.
        /// </summary>
        private bool readWay(int from, int to)
        {
            if (from >= points.Count || to >= points.Count)
            {
                return false;
            }

            int edge_weigtht;
            List<Point> curr_list = new List<Point>(10);

            // заполняем search_type максимальным
            foreach (Point p in points)
            {
                p.search_type = int.MaxValue;
            }

            // помещаем точку откуда на просмотр
            points[from].search_type = 0;
            curr_list.Add(points[from]);

            while (curr_list.Count > 0)
            {
                Point n = curr_list[0];
                curr_list.RemoveAt(0);

                foreach (Point p in n.childs)
                {
                    // A 1000 cost lets a route cross a danger point only when no safe route
                    // exists, instead of ruling it out.
                    edge_weigtht = p.isDanger() ? 1000 : 1;
                    if (p.search_type > n.search_type + edge_weigtht)
                    {
                        p.search_type = n.search_type + edge_weigtht;
                        p.search_parent = n;
                        addToList(curr_list, p);
                    }

                    // если мы нашли конечную точку, мы её добавили в список и считаем только её , то можно заканчивать поиск
                    if (p == points[to])
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Drops any earlier copy of the point and inserts it where search_type keeps the list
        /// ascending; ~index is where BinarySearch says a missing item belongs.
        /// </summary>
        private void addToList(List<Point> l, Point item)
        {
            int index = l.BinarySearch(item, new PointComparer());
            l.Remove(item);
            if (index < 0)
            {
                l.Insert(~index, item);
            }
            else
            {
                l.Insert(index, item);
            }
        }

        /// <summary>
        /// Starts from the point nearest StartOffset. If StartOffset already lies on the segment
        /// from road[1] to road[0], road[0] is dropped so the walker does not step back to it.
        /// </summary>
        public List<int> getPath(Vector3 StartOffset, int to)
        {
            int from = getNearPoint(StartOffset);
            List<int> road = getPath(from, to);
            if (road.Count < 2)
            {
                return road;
            }

            Vector2 BackVector = getPoint(road[0]).position -getPoint(road[1]).position;
            float BackVectorDirection = Mathf.Sign(BackVector.x);

            Vector2 StartPointVictor = StartOffset - getPoint(road[1]).position;

            // A zero 2D cross product means StartOffset lies on the line through the first two
            // points. Example: road[0] at x 5, road[1] at x 2, same y, StartOffset at x 4. The
            // vectors are (3,0) and (2,0), and 2 lies within 0 to 3, so road[0] is removed.
            if(Mathf.Abs(StartPointVictor.x * BackVector.y - StartPointVictor.y * BackVector.x) < 0.00001)
            {
                if (StartPointVictor.x * BackVectorDirection >= 0 && StartPointVictor.x * BackVectorDirection <= Mathf.Abs(BackVector.x))
                {
                    road.RemoveAt(0);
                }
            }

            return road;
        }

        public List<int> getPath(int from, int to)
        {
            List<int> road = new List<int>();      // добавляем путь в обратном порядке
            // The search runs from to to from, so following search_parent from `from` gives the
            // path in forward order.
            // Parents are left over from earlier searches, so they are only followed when this
            // search reached `from`.
            if (!readWay(to, from))
            {
                return road;
            }
            Point start = points[from];

            for (Point t = start; t == null || t.point_number != to; t = t.search_parent)
            {
                // readWay reached `from` above, so the parents lead to `to`; a null parent would
                // still give an empty list.
                if (t == null)
                {
                    return new List<int>();
                }                                        // путь не найден

                road.Add(t.point_number);
            }
            road.Add(to);
            return road;
        }

        /// <summary>
        /// Returns the position within road of the first danger point, not counting the two ends,
        /// or -1.
        /// </summary>
        public int isRoadDangerIndex(List<int> road)
        {
            for (int i = 1; i < (road.Count - 1); i++)
            {
                if (points[road[i]].isDanger())
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Like isRoadDangerIndex, but returns the point number of the first danger point on the
        /// route instead of its position.
        /// </summary>
        public int isRoadDanger(int from, int to)
        {
            List<int> road = getPath(from, to);
            int r = isRoadDangerIndex(road);

            if (r < 0)
            {
                return r;
            }
            else
            {
                return road[r];
            }
        }

        /// <summary>
        /// Compares only x and y; on a tie the lower index wins, and an empty graph gives -1.
        /// </summary>
        public int getNearPoint(Vector3 vec)          // найти ближашую точку 
        {
            if (points.Count == 0)
            {
                return -1;
            }

            int pos = -1;
            float len = float.MaxValue;

            for (int i = 0; i < points.Count; i++)
            {
                float miniLen = ((Vector2)(points[i].position - vec)).SqrMagnitude();
                if (len > miniLen)
                {
                    pos = i;
                    len = miniLen;
                }
            }
            return pos;
        }

        public Point getPoint(int ind)      // получить вершину по индексу
        {
            if (ind < 0 || ind >= points.Count)
            {
                return null;
            }

            return points[ind];
        }

        /// <summary>
        /// True for a point with at most one neighbour; an out-of-range index gives false.
        /// </summary>
        internal bool IsLeaf(int place_pos)
        {
            if (place_pos < 0 || place_pos >= points.Count)
            {
                return false;
            }

            return points[place_pos].childs.Count <= 1;
        }

        /// <summary>
        /// Stores in search_type the hop count of each point reachable from startPoint. Neighbours
        /// of the start are always marked 1. A danger point is marked but not expanded, so points
        /// behind it stay unreached, and unreached points end with -1.
        /// </summary>
        public void MarkAllReachablePointFrom(int startPoint)
        {
            List<Point> curr_list = new List<Point>(points.Count);

            foreach (Point p in points)
            {
                p.search_type = int.MaxValue;
            }

            points[startPoint].search_type = 0;

            foreach (Point p in points[startPoint].childs)
            {
                p.search_type = 1;
                curr_list.Add(p);
            }

            while (curr_list.Count > 0)
            {
                Point n = curr_list[0];
                curr_list.RemoveAt(0);

                if (n.isDanger())
                {
                    continue;
                }

                foreach (Point p in n.childs)
                {
                    if (p.search_type > n.search_type + 1)
                    {
                        p.search_type = n.search_type + 1;
                        curr_list.Add(p);
                    }
                }
            }

            foreach (Point p in points)
            {
                if (p.search_type == int.MaxValue)
                {
                    p.search_type = -1;
                }
            }
        }

        /// <summary>
        /// Draws points at random without replacement until it finds one that is not a danger
        /// point; if all are danger points, it returns 0.
        /// </summary>
        public int getRandomFreePoint()
        {
            List<Point> l = new List<Point>(points);
            while (l.Count > 0)
            {
                Point p = l[UnityEngine.Random.Range(0, l.Count)];
                if (!p.isDanger())
                {
                    return p.point_number;
                }
                else
                {
                    l.Remove(p);
                }
            }
            return 0;
        }
    }
}
