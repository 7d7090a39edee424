/*
 * A node of the waypoint graph: its position, number, neighbours in both directions, danger flags,
 * and scratch fields that each CWaypoins search overwrites.
 */
using UnityEngine;
using System.Collections.Generic;

namespace game
{
    public class Point
    {
        public List<Point> childs;
        public Vector3 position;
        public int point_number;
        private bool danger;
        /// <summary>
        /// While super_danger is set, setDanger cannot clear danger.
        /// </summary>
        private bool super_danger;
        /// <summary>
        /// Search result: the layer number or route cost from the last search; -1 or int.MaxValue
        /// means the point was not reached.
        /// </summary>
        public int search_type;
        public Point search_parent;
        public string property;

        public Point()
        {
            position = new Vector3(0, 0, 0);
            point_number = 0;
            danger = false;
            super_danger = false;
            search_type = 0;
            search_parent = null;
            childs = new List<Point>();
            property = string.Empty;
        }

        public Point(Vector3 pos, int number, string prop)
        {
            position = pos;
            point_number = number;
            danger = false;
            super_danger = false;
            search_type = 0;
            search_parent = null;
            childs = new List<Point>();
            property = prop;
        }

        /// <summary>
        /// True for a leaf or a point with no neighbours.
        /// </summary>
        public bool isListNode()
        {
            return childs.Count <= 1;
        }

        public bool isDanger()
        {
            return (danger || super_danger);
        }

        public void setDanger(bool b)
        {
            // The OR keeps danger on while super_danger is set; for example, setDanger(false)
            // after setSuperDanger(true) leaves the point dangerous.
            danger = b || super_danger;
        }

        public void setSuperDanger(bool b)
        {
            // Sets both flags together, so setSuperDanger(false) also clears the plain danger
            // flag.
            super_danger = b;
            danger = b;
        }
    }
}
