using System;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// A named waypoint graph: point positions, a road property per point ("" for none, or an
    /// animator bool such as "isLadderUp") and undirected edges between point indices.
    /// </summary>
    public class Graf : MonoBehaviour
    {
        public string graph_name;
        public List<Vector3> points = new List<Vector3>();
        public List<string> pointProperties = new List<string>();
        public List<Edge> edges = new List<Edge>();

        [Serializable]
        public class Edge
        {
            public int start;
            public int end;

            public Edge() { }
            public Edge(int _start, int _end)
            {
                start = _start;
                end = _end;
            }
        }
    }
}
