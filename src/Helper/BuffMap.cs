/*
 * Keeps a unit's buff states by ID and stages every change. Adds and removes go into pending maps
 * and reach the committed map only when Refresh runs, so Values and Count change at that point.
 * Lookups see both committed and pending-add entries, so a buff added earlier in the same step can
 * be found. An ID is kept out of both pending maps at once, because adding cancels a pending
 * removal and removing cancels a pending add.
 */
using System.Collections;
using System.Collections.Generic;
using CommonAI.Zone.Instance;
using CommonLang;

namespace CommonAI.Zone.Helper
{
    public class BuffMap
    {
        readonly HashMap<int, InstanceUnit.BuffState> mObjects = new HashMap<int, InstanceUnit.BuffState>();
        readonly HashMap<int, InstanceUnit.BuffState> mObjectsAdding = new HashMap<int, InstanceUnit.BuffState>();
        readonly HashMap<int, InstanceUnit.BuffState> mObjectsRemoving = new HashMap<int, InstanceUnit.BuffState>();

        /// <summary>
        /// An ID already pending is overwritten in place. Otherwise this takes the AddObject path,
        /// which also drops any pending removal of that ID.
        /// </summary>
        public void ReplaceObject(InstanceUnit.BuffState obj)
        {
            if (mObjectsAdding.ContainsKey(obj.ID))
            {
                mObjectsAdding.Put(obj.ID, obj);
            }
            else
            {
                AddObject(obj);
            }
        }

        /// <summary>
        /// A removed ID stays in the committed map until Refresh, so it is still returned here
        /// until then.
        /// </summary>
        public InstanceUnit.BuffState GetObject(int id)
        {
            InstanceUnit.BuffState obj;
            if (mObjects.TryGetValue(id, out obj))
            {
                return obj;
            }
            if (mObjectsAdding.TryGetValue(id, out obj))
            {
                return obj;
            }
            return null;
        }

        public void AddObject(InstanceUnit.BuffState obj)
        {
            mObjectsRemoving.RemoveByKey(obj.ID);
            mObjectsAdding.Put(obj.ID, obj);
        }

        public bool ContainsObject(InstanceUnit.BuffState obj)
        {
            return GetObject(obj.ID) != null;
        }

        public bool ContainsObjectByKey(int id)
        {
            return GetObject(id) != null;
        }

        public bool RemoveObject(InstanceUnit.BuffState obj)
        {
            if (ContainsObject(obj))
            {
                mObjectsRemoving.Put(obj.ID, obj);
                mObjectsAdding.RemoveByKey(obj.ID);
                return true;
            }
            return false;
        }

        public InstanceUnit.BuffState RemoveObjectByKey(int id)
        {
            InstanceUnit.BuffState obj = GetObject(id);
            if (obj != null)
            {
                mObjectsRemoving.Put(id, obj);
                mObjectsAdding.RemoveByKey(id);
            }
            return obj;
        }

        /// <summary>
        /// Marks every committed entry for removal instead of emptying the committed map, so Values
        /// and Count keep the old buffs until the next Refresh.
        /// </summary>
        public void Clear()
        {
            mObjectsAdding.Clear();
            mObjectsRemoving.Clear();
            foreach (InstanceUnit.BuffState obj in mObjects.Values)
            {
                mObjectsRemoving.Put(obj.ID, obj);
            }
        }

        /// <summary>
        /// Adds are applied before removals. For example, after Clear and then AddObject of ID 5,
        /// ID 5 is no longer pending removal, so it survives this call while the other IDs are
        /// dropped.
        /// </summary>
        public void Refresh()
        {
            foreach (InstanceUnit.BuffState obj in mObjectsAdding.Values)
            {
                mObjects.Put(obj.ID, obj);
            }
            mObjectsAdding.Clear();

            foreach (InstanceUnit.BuffState obj in mObjectsRemoving.Values)
            {
                mObjects.RemoveByKey(obj.ID);
            }
            mObjectsRemoving.Clear();
        }

        public ICollection<InstanceUnit.BuffState> Values
        {
            get { return mObjects.Values; }
        }

        public int Count
        {
            get { return mObjects.Count; }
        }
    }
}
