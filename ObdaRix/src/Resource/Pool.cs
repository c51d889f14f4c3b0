/*
 * Keeps a stack of idle objects of one type and a dictionary of handed-out ones keyed by a rising
 * ResourceID. Get pops an idle object, resets it, gives it the next ID and records it, and Return
 * removes it by ID, resets it and pushes it back. Every instance is made with
 * Activator.CreateInstance, so the type needs a parameterless constructor and must implement
 * IPoolable.
 */
using System.Collections.Generic;

namespace ObdaRix.Resource
{
	public class Pool {
		private		uint							nextResourceID	= 1;
		private Stack<	IPoolable>					availableObjects;
		private Dictionary<uint,IPoolable>			activeObjects;
		private System.Type							type;

		public int									Capacity { get { return capacity; } }
		public int									Active{ get { return activeObjects.Count; } }
		public int									Available{ get { return availableObjects.Count; } }
		public System.Type							Type { get { return type; } }
		private	int									capacity;

		public Pool(System.Type _type, int _initialCapacity) {
			// Clamping to at least 1 keeps the doubling in Get from ever adding zero objects.
			int initialCapacity = System.Math.Max(1, _initialCapacity);
			availableObjects = new Stack<IPoolable>(initialCapacity);
			activeObjects = new Dictionary<uint,IPoolable>();
			
			type = _type;
			IncreaseCapacity(initialCapacity);
		}

		public IPoolable Get() {
			// An empty stack doubles the pool by adding capacity more objects, so a capacity of 4
			// grows to 8.
			if(availableObjects.Count == 0) { IncreaseCapacity(capacity); }
			IPoolable retObj = availableObjects.Pop();
			retObj.Reset();
			retObj.ResourceID = nextResourceID++;
			activeObjects.Add(retObj.ResourceID, retObj);
			retObj.Reset();
			return retObj;
		}

		public void Return(IPoolable obj) {
			// Removing an ID that is not active leaves the dictionary unchanged, but the object is
			// still pushed onto the idle stack.
			activeObjects.Remove(obj.ResourceID);
			obj.Reset();
			availableObjects.Push(obj);
		}

		private void IncreaseCapacity(int amount) {
			for(int n = 0; n < amount; n++) {
				IPoolable newObj = (IPoolable) System.Activator.CreateInstance(type);
				newObj.Reset();
				availableObjects.Push(newObj);
			}
			capacity += amount;
		}
	}
}
