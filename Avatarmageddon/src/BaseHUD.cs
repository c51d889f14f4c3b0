/*
 * Keeps a z-sorted list of HUD objects and drives their update and draw each frame. Additions and
 * removals are queued and only applied inside UpdateHUDObjects, so a subclass can add or remove
 * objects at any time, even from inside an object's Update, without changing the list while it is
 * being walked. New objects load their content when they join the list, and the list is re-sorted
 * only on frames that add something. Drawing repeats every object once per camera in the view
 * manager.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using ObdaRix;
using ObdaRix.Render;
using ObdaRix.View;

namespace Avatarmageddon
{
    public class BaseHUD
    {
        /// <summary>
        /// Live objects in the order given by HUDObject.CompareByZ; only UpdateHUDObjects and Reset
        /// change this list.
        /// </summary>
        List<HUDObject> objects = new List<HUDObject>();
        List<HUDObject> objectsToAdd = new List<HUDObject>();
        List<HUDObject> objectsToRemove = new List<HUDObject>();

        public BaseHUD()
        {
        }

        public virtual void Reset()
        {
            objects.Clear();
            objectsToAdd.Clear();
            objectsToRemove.Clear();
        }

        protected void AddHUDObject(HUDObject newObject)
        {
            objectsToAdd.Add(newObject);
        }

        protected void RemoveHUDObject(HUDObject removeObject)
        {
            objectsToRemove.Add(removeObject);
        }

        protected void UpdateHUDObjects()
        {
            if (objectsToAdd.Count > 0)
            {
                foreach (HUDObject newObject in objectsToAdd)
                {
                    objects.Add(newObject);
                    newObject.LoadContent(GameCore.Game.Content);
                }
                objectsToAdd.Clear();
                // List.Sort is not stable, so objects that compare equal may swap draw order after
                // any addition.
                objects.Sort(HUDObject.CompareByZ);
            }

            foreach (HUDObject obj in objects)
            {
                obj.Update();
                if (obj.ReadyToDestroy)
                {
                    // Removing from objects here would throw, because the list is being
                    // enumerated, so the object is queued and removed below, before the next Draw.
                    // If it was already queued, the second Remove finds nothing and does nothing.
                    RemoveHUDObject(obj);
                }
            }

            if (objectsToRemove.Count > 0)
            {
                foreach (HUDObject obj in objectsToRemove)
                {
                    objects.Remove(obj);
                }

                objectsToRemove.Clear();
            }
        }

        protected void DrawHUDObjects()
        {
            foreach (HUDObject obj in objects)
            {
                foreach (Camera camera in GameCore.ViewManager.Cameras)
                {
                    obj.Draw(camera);
                }
            }
        }

        /// <summary>
        /// Returns the first live object with the given name, or null; objects still waiting in the
        /// add queue are not found.
        /// </summary>
        protected HUDObject GetHUDObject(string name)
        {
            foreach (HUDObject hudObject in objects)
            {
                if (hudObject.Name == name)
                {
                    return hudObject;
                }
            }
            return null;
        }

        protected List<HUDObject> GetHUDObjects(string name)
        {
            List<HUDObject> result = new List<HUDObject>();
            foreach (HUDObject hudObject in objects)
            {
                if (hudObject.Name == name)
                {
                    result.Add(hudObject);
                }
            }

            return result;
        }

        public void Update()
        {
            UpdateHUDObjects();
        }

        public void Draw()
        {
            DrawHUDObjects();
        }
    }
}
