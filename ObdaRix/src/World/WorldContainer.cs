/*
 * Keeps the set of live world objects and defers both adding and destroying them to set points
 * inside Update, so objects is never changed while it is being enumerated. When active, Update
 * first merges pending additions, then updates active objects, queues any flagged ReadyToDestroy,
 * applies the queued destructions, and finally rebuilds the collidable list and dispatches
 * pairwise collisions. When inactive, it only queues and applies destructions. The root render
 * node is registered with the render manager at construction and parents each added object's
 * render node. Local players are kept in a separate ordered list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using ObdaRix.Render;
using ObdaRix.Helper;

namespace ObdaRix.World
{
    public class WorldContainer
    {
        /// <summary>
        /// Each dictionary maps an object to itself and serves as a set with fast ContainsKey
        /// checks. The two pending dictionaries let callers request adds or destroys while objects
        /// is being iterated.
        /// </summary>
        private Dictionary<WorldObject, WorldObject> objects = new Dictionary<WorldObject, WorldObject>();
        private Dictionary<WorldObject, WorldObject> objectsToAdd = new Dictionary<WorldObject, WorldObject>();
        private Dictionary<WorldObject, WorldObject> objectsToDestroy = new Dictionary<WorldObject, WorldObject>();

        private List<WorldObject> localPlayers = new List<WorldObject>();
        private List<WorldObject> collidableObjects = new List<WorldObject>();

        private RenderNode rootNode;
        /// <summary>
        /// True only while the destroy queue is being enumerated, so DestroyWorldObject calls that
        /// arrive during that loop are ignored rather than modifying the dictionary
        /// mid-enumeration.
        /// </summary>
        private bool currentlyDestroying = false;

        public Dictionary<WorldObject, WorldObject> Objects { get { return objects; } }
        /// <summary>
        /// Throws if no local player has been added; GetLocalPlayer returns null in that case
        /// instead.
        /// </summary>
        public WorldObject LocalPlayer { get { return localPlayers[0]; } }
        public int LocalPlayerCount { get { return localPlayers.Count; } }
        public RenderNode RootNode { get { return rootNode; } }
        public List<WorldObject> CollidableObjects { get { return collidableObjects; } }

        public WorldContainer()
        {
            rootNode = new RenderNode();
            // The node starts inactive and is only switched on through Activate.
            rootNode.IsActive = false;
            GameCore.RenderManager.AddRenderNode(rootNode);
        }

        public void Update(bool isActive)
        {
            if (isActive)
            {
                // Pending adds are merged first, so an object added since the last frame is
                // updated in this frame.
                UpdateObjectsToAdd();

                GameTime gameTime = GameCore.GameTime;
                foreach (WorldObject obj in objects.Keys)
                {
                    if (obj.IsActive)
                    {
                        obj.Update(gameTime);
                    }
                    if (obj.ReadyToDestroy)
                    {
                        // This only queues the object into objectsToDestroy, so the enumeration of
                        // objects stays valid. The check also applies to inactive objects.
                        DestroyWorldObject(obj);
                    }
                }
            }
            else
            {
                foreach (WorldObject obj in objects.Keys)
                {
                    if (obj.ReadyToDestroy)
                    {
                        DestroyWorldObject(obj);
                    }
                }
            }

            // This runs in both branches, so queued destructions still leave the world while it is
            // inactive.
            UpdateObjectsToDestroy();

            if (isActive)
            {
                // The list is rebuilt after removals, so a destroyed object never takes part in
                // this frame's collisions.
                UpdateCollidableList();
                UpdateCollisions();
            }
        }

        private void UpdateCollidableList()
        {
            collidableObjects.Clear();

            foreach (WorldObject obj in objects.Keys)
            {
                // only add objects who've been updated AND are collidable
                if (obj.IsCollidable && !obj.ReadyToDestroy)
                {
                    collidableObjects.Add(obj);
                    obj.UpdateBounds();
                }
            }
        }

        private void UpdateCollisions()
        {
            CollisionInfo collisionInfo = new CollisionInfo();
            // Each unordered pair is tested once. With 4 objects, i runs 0 to 2 and j stays above
            // i, giving 6 tests. One CollisionInfo is reused across all tests; Intersects fills it
            // by ref, and each side is told the other object before its OnCollision call.
            for (int i = 0; i < collidableObjects.Count - 1; i++)
            {
                WorldObject obj1 = collidableObjects[i];
                for (int j = i + 1; j < collidableObjects.Count; j++)
                {
                    WorldObject obj2 = collidableObjects[j];
                    if (obj1.Collider.Intersects(obj2.Collider, ref collisionInfo))
                    {
                        collisionInfo.collidingObject = obj2;
                        obj1.OnCollision(collisionInfo);
                        collisionInfo.collidingObject = obj1;
                        obj2.OnCollision(collisionInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Scans the collidable list from the last active Update and keeps the nearest hit. If hits
        /// come at distances 5 and 3, the object at 3 is returned. With no hit, collision stays
        /// null and distance stays positive infinity.
        /// </summary>
        public void RayWorldIntersection(ref Ray ray, out WorldObject collision, out float distance)
        {
            collision = null;
            distance = float.PositiveInfinity;
            foreach (WorldObject obj in collidableObjects)
            {
                float? objDistance;
                obj.Collider.Intersects(ref ray, out objDistance);
                if (objDistance.HasValue && objDistance.Value < distance)
                {
                    collision = obj;
                    distance = objDistance.Value;
                }
            }
        }

        private void UpdateObjectsToAdd()
        {
            if (objectsToAdd.Count > 0)
            {
                foreach (WorldObject obj in objectsToAdd.Keys)
                {
                    DoAddWorldObject(obj);
                }
                // The queue is cleared only after the loop, because clearing it during enumeration
                // would invalidate the iterator.
                objectsToAdd.Clear();
            }
        }

        private void UpdateObjectsToDestroy()
        {
            if (objectsToDestroy.Count > 0)
            {
                currentlyDestroying = true;
                foreach (WorldObject obj in objectsToDestroy.Keys)
                {
                    DoDestroyWorldObject(obj);
                }
                objectsToDestroy.Clear();
                currentlyDestroying = false;
            }
        }

        /// <summary>
        /// A duplicate among the pending adds is ignored here; an object already in objects is
        /// filtered later, in DoAddWorldObject.
        /// </summary>
        public void AddWorldObject(WorldObject obj)
        {
            if (obj != null && !objectsToAdd.ContainsKey(obj))
            {
                if (obj.IsCollidable) { obj.UpdateBounds(); }
                objectsToAdd.Add(obj, obj);
            }
        }

        public void AddLocalPlayer(WorldObject obj)
        {
            // The order of insertion sets each player's index, so LocalPlayer is the first one
            // added.
            if (obj != null && !localPlayers.Contains(obj))
            {
                AddWorldObject(obj);
                localPlayers.Add(obj);
            }
        }

        public void DestroyWorldObject(WorldObject obj)
        {
            // don't allow for the double-adding of objects to the deletion list
            if (obj != null && !currentlyDestroying && !objectsToDestroy.ContainsKey(obj))
            {
                // The flag is set at queue time, so the Update loops and UpdateCollidableList
                // treat the object as gone before it is actually removed.
                obj.ReadyToDestroy = true;
                objectsToDestroy.Add(obj, obj);
            }
        }

        private void DoAddWorldObject(WorldObject obj)
        {
            // don't allow for the double-adding of objects (yuck)
            if (!objects.ContainsKey(obj))
            {
                obj.SetWorldContainer(this);
                objects.Add(obj, obj);
                if (obj.RenderNode != null)
                {
                    rootNode.AddChild(obj.RenderNode);
                }
            }
        }

        private void DoDestroyWorldObject(WorldObject obj)
        {
            objects.Remove(obj);
            // Removing it here too keeps RayWorldIntersection from returning the object before the
            // collidable list is next rebuilt.
            collidableObjects.Remove(obj);
            obj.Destroy();
        }

        public void DestroyLocalPlayer(WorldObject obj)
        {
            if (obj != null)
            {
                localPlayers.Remove(obj);
                DestroyWorldObject(obj);
            }
        }

        public void DestroyWorld()
        {
            // Destroys are only queued in these loops and applied together at the end. Pending
            // objects were never in objects, so their Remove has no effect, but Destroy is still
            // called on them.
            foreach (WorldObject obj in objects.Keys)
            {
                DestroyWorldObject(obj);
            }
            // Objects still waiting to be added go with the rest.
            foreach (WorldObject obj in objectsToAdd.Keys)
            {
                DestroyWorldObject(obj);
            }
            objectsToAdd.Clear();
            localPlayers.Clear();

            UpdateObjectsToDestroy();
        }

        public void Activate(bool activate)
        {
            rootNode.IsActive = activate;
        }

        public WorldObject GetLocalPlayer(int index)
        {
            if (localPlayers.Count <= index)
                return null;

            return localPlayers[index];
        }

        public void ChangeRenderNodeReference(RenderNode oldNode, RenderNode newNode)
        {
            if (oldNode != null)
            {
                // Swaps one child render node of the root for another; a null on either side skips
                // that half of the swap.
                rootNode.RemoveChild(oldNode);
            }
            if (newNode != null)
            {
                rootNode.AddChild(newNode);
            }
        }
    }
}
