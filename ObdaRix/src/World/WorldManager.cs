using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using ObdaRix.Screen;

namespace ObdaRix.World
{
    /// <summary>
    /// Holds named worlds, with at most one current. Every object and player call goes to the
    /// current world and silently does nothing, or returns null, when there is none.
    /// </summary>
    public class WorldManager : GameComponent
    {
        #region Delegates
        public delegate WorldObject delegateCreateLocalPlayer();
        #endregion
        #region ObjectID Generator
        /// <summary>
        /// Static, so IDs are shared by all managers and worlds. They start at 1 and are never
        /// reused; as an unchecked uint the counter wraps to 0 after 4294967295 assignments.
        /// </summary>
        private static uint nextObjectID = 1;
        #endregion
        #region Member Variables
        // Manager will hold/manage WorldContainers, using them exclusively to manage their WorldObject
        // IDictionary of all the worlds currently managed by WorldManager
        private Dictionary<String, WorldContainer> worlds = new Dictionary<String, WorldContainer>();
        // Creates a new local player for the current world
        private delegateCreateLocalPlayer DelegateCreateLocalPlayer = null;
        // name of the default world
        public const String DEFAULT_WORLD = "default";
        // name of the current world
        private String currentWorldName;
        // current world
        private WorldContainer currentWorld;
        // is the current world active
        private bool isCurrentWorldActive;
        #endregion

        #region Public Properties
        public WorldObject LocalPlayer
        {
            get { return currentWorld != null ? currentWorld.LocalPlayer : null; }
        }

        public int LocalPlayerCount
        {
            get { return currentWorld != null ? currentWorld.LocalPlayerCount : 0; }
        }

        public String CurrentWorldName
        {
            // Null whenever there is no current world.
            get { return currentWorld != null ? currentWorldName : null; }
        }

        public bool IsCurrentWorldActive
        {
            get { return isCurrentWorldActive; }
            set 
            { 
                // The flag is stored even with no current world. When one exists, it is activated
                // or deactivated right away.
                isCurrentWorldActive = value; 
                if(currentWorld != null)
                    currentWorld.Activate(value); 
            }
        }
        #endregion
        #region Constructor & Methods
        /// <summary>
	    /// Constructor for WorldManager.
	    /// </summary>
        public WorldManager()
            : base(GameCore.Game)
        {
        }
        /// <summary>
        /// Initializes anything for this component not related to graphics.
        /// Is utilized to set default states and not necessarily to set resources that have been loaded already save for non-draw related resources.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();

            // After initialization the default world exists and is current and active, so objects
            // can be added at once.
            CreateWorld(DEFAULT_WORLD);
            SetCurrentWorld(DEFAULT_WORLD);
        }
        /// <summary>
        /// Updates the current world that WorldManager is managing, indirectly through the WorldContainer
        /// Allows us to control the actual variables changing in the World, so we can maintain all World rules
        /// through the WorldContainer
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            base.Update(gameTime);

            // update current world
            if (currentWorld != null)
                currentWorld.Update(isCurrentWorldActive);
        }

        public bool CreateWorld(String id)
        {
            if (!worlds.ContainsKey(id))
            {
                // Duplicate IDs are rejected: the existing world is kept and false is returned.
                worlds[id] = new WorldContainer();
                return true;
            }

            return false;
        }

        public void DestroyWorld(String id)
        {
            if (!worlds.ContainsKey(id))
                return;

            // The world is detached first, so it is deactivated and no longer updated before it is
            // destroyed.
            if (CurrentWorldName == id)
                SetCurrentWorld(null);

            // Destroy the world and its local players
            worlds[id].DestroyWorld();
            
            worlds.Remove(id);
        }

        public void SetCurrentWorld(String worldName)
        {
            // Unknown names are ignored and leave the current world unchanged. Null clears the
            // current world.
            if (worldName != null && !worlds.ContainsKey(worldName)) 
                return;
                
            // The outgoing world is deactivated before the switch, so only the new world is ever
            // active.
            IsCurrentWorldActive = false;

            currentWorldName = worldName;

            if (worldName != null)
            {
                currentWorld = worlds[worldName];
                IsCurrentWorldActive = true;
            }
            else currentWorld = null;
        }

        public void AddWorldObject(WorldObject obj)
        {
            if (currentWorld != null && obj != null)
            {
                // add a new world object to the current world
                obj.WorldObjectID = nextObjectID++;
                // The ID is assigned before the object is added. Objects passed while there is no
                // current world get no ID and are not added.
                currentWorld.AddWorldObject(obj);
            }
        }

        public void DestroyWorldObject(WorldObject obj)
        {
            if (currentWorld != null && obj != null)
                currentWorld.DestroyWorldObject(obj);
        }

        public void ClearWorld()
        {
            if (currentWorld != null)
                currentWorld.DestroyWorld();
        }

        public void SetDelegateCreateLocalPlayer(delegateCreateLocalPlayer _delegate)
        {
            DelegateCreateLocalPlayer = _delegate;
        }

        public WorldObject CreateLocalPlayer()
        {
            if (DelegateCreateLocalPlayer != null && currentWorld != null)
            {
                // The delegate may return null; in that case nothing is added and null is
                // returned.
                WorldObject newLocalPlayer = DelegateCreateLocalPlayer();
                if(newLocalPlayer != null)
                {
                    currentWorld.AddLocalPlayer(newLocalPlayer);
                    return newLocalPlayer;
                }
            }

            return null;
        }

        public WorldObject GetLocalPlayer(int index)
        {
            return (currentWorld != null) ? currentWorld.GetLocalPlayer(index) : null;
        }
        
        public List<WorldObject> GetCollidableObjects()
        {
            // Null when there is no current world.
            return (currentWorld != null) ? currentWorld.CollidableObjects : null;
        }

        /// <summary>
        /// Tests whether a ray collides against objects that are considered collidable.
        /// </summary>
        /// <param name="collision">The world object, if colliding, null if the ray misses all meshes.</param>
        public void RayWorldIntersection(ref Ray ray, out WorldObject collision, out float distance)
        {
            if (currentWorld != null)
                currentWorld.RayWorldIntersection(ref ray, out collision, out distance);
            else
            {
                // With no world nothing is hit: no object and an infinite distance.
                collision = null;
                distance = float.PositiveInfinity;
            }
        }

        public List<WorldObject> GetActiveObjects()
        {
            List<WorldObject> activeObjectsList = new List<WorldObject>();
            // Returns a new list on every call. It is empty, not null, when there is no current
            // world or the world is inactive.
            if (currentWorld != null && isCurrentWorldActive)
                foreach (WorldObject obj in currentWorld.Objects.Keys)
                    if (obj.IsActive) activeObjectsList.Add(obj);

            return activeObjectsList;
        }

        #endregion
        #region World Save and Load
        #endregion
    }
}
