/*
 * Tallies integer counts per sprite in a dictionary. AddResource sums into an entry, and the
 * indexer, TryGetValue and enumeration read the entries back; a sprite that is not there counts as
 * zero. The int-array constructor maps array positions onto the BaseResources sprites.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace game
{
    /// <summary>
    /// Count of each resource, keyed by its sprite.
    /// </summary>
    [System.Serializable]
    public class ResourceList : IEnumerable<KeyValuePair<Sprite, int>>
    {
        /// <summary>
        /// The five base resources; index 1 is the drink that skills cost.
        /// </summary>
        public static Sprite[] BaseResources
        {
            get
            {
                // Builds a fresh array and calls Resources.Load five times on every read, so each
                // use in the constructor loop repeats the loads.
                return new Sprite[] {
                    Resources.Load<Sprite>("food"),
                    Resources.Load<Sprite>("cola"),
                    Resources.Load<Sprite>("materials"),
                    Resources.Load<Sprite>("gold"),
                    Resources.Load<Sprite>("water") };
            }
        }

        private Dictionary<Sprite, int> resources = new Dictionary<Sprite, int>();

        public ResourceList() { }

        /// <summary>
        /// Counts by BaseResources index; zero counts are left out.
        /// </summary>
        public ResourceList(int[] counts)
        {
            for (int i = 0; i < counts.Length; i++)
            {
                // For example, counts {5, 0, 2} gives entries for food 5 and materials 2 only;
                // counts may hold at most five entries, one per BaseResources index.
                if (counts[i] != 0)
                    AddResource(BaseResources[i], counts[i]);
            }
        }

        public void AddResource(Sprite resource, int count)
        {
            int current;
            // A missing key leaves current at 0, so the first add stores count itself. A negative
            // count subtracts, and an entry that reaches zero stays in the dictionary.
            resources.TryGetValue(resource, out current);
            resources[resource] = current + count;
        }

        public bool isEmpy()
        {
            // Counts entries rather than their sum, so a list still holding a zero entry from
            // AddResource is not empty.
            return resources.Count == 0;
        }

        public bool ContainsKey(Sprite resource)
        {
            return resources.ContainsKey(resource);
        }

        public bool TryGetValue(Sprite resource, out int count)
        {
            return resources.TryGetValue(resource, out count);
        }

        public int this[Sprite resource]
        {
            get
            {
                int count;
                // A missing sprite reads as 0 here, while TryGetValue reports it as absent.
                resources.TryGetValue(resource, out count);
                return count;
            }
        }

        public IEnumerator<KeyValuePair<Sprite, int>> GetEnumerator()
        {
            // Entries come in the dictionary's order, which Dictionary does not guarantee.
            return resources.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
