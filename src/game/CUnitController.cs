using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace game
{
    /// <summary>
    /// Keeps the level's workers and sends them to the objects; an order waits until a worker of
    /// its type is free. Workers that start inactive are the extra (magick) workers.
    /// </summary>
    public class CUnitController : MonoBehaviour
    {
        public static CUnitController Instance { get; private set; }

        private class Order
        {
            public CUniversalObject target;
            public E_PEOPLE_TYPE type;
            public Vector3 offset;
        }

        private List<CWorker> workers = new List<CWorker>();
        private List<CWorker> magick_workers = new List<CWorker>();
        private Dictionary<CWorker, float> base_speed = new Dictionary<CWorker, float>();
        private List<Order> orders = new List<Order>();
        // Workers sent to an object, in the order they were sent.
        private List<CWorker> busy_workers = new List<CWorker>();
        private float speed_bonus;
        private int speed_percent;

        void Awake()
        {
            Instance = this;
            foreach (CWorker worker in FindObjectsOfType<CWorker>())
            {
                // Heroes join by AddHero.
                if (worker is CHero)
                {
                    continue;
                }
                addWorker(worker);
                if (worker.isInactiv)
                {
                    magick_workers.Add(worker);
                }
            }
        }

        private void addWorker(CWorker worker)
        {
            workers.Add(worker);
            base_speed[worker] = worker.speed;
        }

        public void AddHero(CHero hero)
        {
            addWorker(hero);
            applySpeed(hero);
        }

        void Update()
        {
            // A worker whose work is done stands at the object for idle_after_work_time, then
            // goes home with the bag unless it got a new order meanwhile.
            for (int i = busy_workers.Count - 1; i >= 0; i--)
            {
                CWorker worker = busy_workers[i];
                if (worker.getTarget() != null)
                {
                    continue;
                }
                busy_workers.RemoveAt(i);
                if (!worker.isMoving)
                {
                    StartCoroutine(goHomeAfterWork(worker));
                }
            }

            for (int i = 0; i < orders.Count; i++)
            {
                if (sendWorker(orders[i]))
                {
                    orders.RemoveAt(i--);
                }
            }
        }

        IEnumerator goHomeAfterWork(CWorker worker)
        {
            yield return new WaitForSeconds(worker.idle_after_work_time);
            if (worker.getTarget() == null)
            {
                worker.FreeMe();
            }
        }

        private bool sendWorker(Order order)
        {
            foreach (CWorker worker in workers)
            {
                if (worker.hero_type == order.type && worker.isFreeState())
                {
                    worker.addTarget(order.target, order.offset);
                    busy_workers.Remove(worker);
                    busy_workers.Add(worker);
                    return true;
                }
            }
            return false;
        }

        public void addWorkerTarget(CUniversalObject obj, E_PEOPLE_TYPE type, Vector3 offset)
        {
            Order order = new Order();
            order.target = obj;
            order.type = type;
            order.offset = offset;
            if (!sendWorker(order))
            {
                orders.Add(order);
            }
        }

        public void addWorkerTarget(CUniversalObject obj, E_PEOPLE_TYPE type, Vector3 offset, E_PEOPLE_TYPE secondType)
        {
            addWorkerTarget(obj, type, offset);
            addWorkerTarget(obj, secondType, offset);
        }

        /// <summary>
        /// Cancels all orders for obj, or the asking one: a panicking worker on obj, else one still
        /// walking to it, else the last queued order, else the worker sent last. Resets obj, which
        /// refunds its price.
        /// </summary>
        public void removeWorkerTarget(CUniversalObject obj, bool all)
        {
            if (obj == null)
            {
                return;
            }

            bool removed = false;
            if (!all)
            {
                CWorker asking = busy_workers.FindLast(w => w.getTarget() == obj && w.isWorkerInPanic());
                if (asking == null) asking = busy_workers.FindLast(w => w.getTarget() == obj && w.isMoving);
                if (asking != null)
                {
                    busy_workers.Remove(asking);
                    asking.removeTarget(obj);
                    removed = true;
                }
            }
            for (int i = orders.Count - 1; i >= 0 && (all || !removed); i--)
            {
                if (orders[i].target == obj)
                {
                    orders.RemoveAt(i);
                    removed = true;
                }
            }
            for (int i = busy_workers.Count - 1; i >= 0 && (all || !removed); i--)
            {
                CWorker worker = busy_workers[i];
                if (worker.getTarget() == obj)
                {
                    busy_workers.RemoveAt(i);
                    worker.removeTarget(obj);
                    removed = true;
                }
            }

            obj.resetObject(all);
        }

        /// <summary>
        /// Time and click work is done at the object itself; other work needs a worker of that
        /// type that can walk from its home to the point.
        /// </summary>
        public bool HeroCanCame(E_PEOPLE_TYPE type, int place_pos)
        {
            if (type == E_PEOPLE_TYPE.E_TIME || type == E_PEOPLE_TYPE.E_CLICK)
            {
                return true;
            }
            CWorker worker = getWorkerByType(type);
            if (worker == null)
            {
                return false;
            }
            CWaypoins.Instance.MarkAllReachablePointFrom(worker.home_point);
            return CWaypoins.Instance.getPoint(place_pos).search_type >= 0;
        }

        public List<CWorker> getWorkersInZone(Bounds zone, bool with_invisible)
        {
            List<CWorker> result = new List<CWorker>();
            foreach (CWorker worker in workers)
            {
                Vector3 pos = worker.transform.position;
                // Only x and y decide, as for the enemies.
                pos.z = zone.center.z;
                if (zone.Contains(pos) && (with_invisible || worker.isVisible()))
                {
                    result.Add(worker);
                }
            }
            return result;
        }

        public CWorker getWorkerByType(E_PEOPLE_TYPE type)
        {
            foreach (CWorker worker in workers)
            {
                if (worker.hero_type == type)
                {
                    return worker;
                }
            }
            return null;
        }

        /// <summary>
        /// Additive; the skill undoes it with the negative amount.
        /// </summary>
        public void speedUp(float delta)
        {
            speed_bonus += delta;
            foreach (CWorker worker in workers)
            {
                applySpeed(worker);
            }
        }

        public void speedUpByPercent(int percent)
        {
            speed_percent += percent;
            foreach (CWorker worker in workers)
            {
                applySpeed(worker);
            }
        }

        private void applySpeed(CWorker worker)
        {
            worker.setSpeed((base_speed[worker] + speed_bonus) * (100 + speed_percent) / 100f);
        }

        /// <summary>
        /// The extra workers come in (free for orders and seen at home) or leave; one at work
        /// finishes it and stays home.
        /// </summary>
        public void MagickWorkerSetActiv(bool activ)
        {
            foreach (CWorker worker in magick_workers)
            {
                worker.isInactiv = !activ;
                if (worker.isInHome())
                {
                    worker.setVisible(activ);
                }
            }
        }
    }
}
