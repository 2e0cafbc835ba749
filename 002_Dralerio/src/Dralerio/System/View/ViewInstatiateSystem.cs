using System.Collections.Generic;
using Entitas;
using Dralerio.Views;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Dralerio.System.View {
	/// <summary>
	/// Responsible to instantiate or maintain the reference of entity BluePrint (prefab) to an entity game object
	/// </summary>
	public class ViewInstatiateSystem : ISetPool, IMultiReactiveSystem, ICleanupSystem, ITearDownSystem,
		IReactiveExecuteSystem {
		/// <summary>
		/// Kept to link instances to this pool so the game object can find its entity.
		/// </summary>
		Pool _pool;
		IMatcher _viewMatcher;
		IMatcher _instantiableViewMatcher;
		/// <summary>
		/// Tracks every entity with a view this system has seen; Prefab is set only for objects
		/// this system instantiated, which decides whether Cleanup may recycle them.
		/// </summary>
		Dictionary<Entity, ViewPrefabAndInstance> _viewMap;
		// This is needed to prevent modifying the dictionary while iterating it with foreach
		readonly List<Entity> _tmpToBeDeleted = new List<Entity>(20);

		public TriggerOnEvent[] triggers { get; private set; }

		public void SetPool(Pool pool) {
			// This system basically just instantiate game object in a controlled manner
			_pool = pool;
			_viewMatcher = GameplayMatcher.View;
			_instantiableViewMatcher = Matcher.AllOf(GameplayMatcher.View, GameplayMatcher.Instantiable);

			triggers = new[] {
				_viewMatcher.OnEntityAdded(),
				_instantiableViewMatcher.OnEntityAdded()
			};
			_viewMap = new Dictionary<Entity, ViewPrefabAndInstance>(50);
		}

		public void Execute(List<Entity> entities) {
			// Below for is to handle all entities that must have its respected game object instantiated
			foreach (Entity entity in entities) {
				// Instantiable is tested first so a freshly instantiated entity is linked here and
				// skips the plain view branch below.
				if (_instantiableViewMatcher.Matches(entity)) {
					// a cross check whether the entity has already been instantiated
					if (_viewMap.ContainsKey(entity)) continue;
					// Get the instantiable entity game object
					GameObject prefab = entity.instantiable.Prefab;
					// Instantiate the game object through the pool
					GameObject instance = prefab.FastInstantiate();
					// ReplaceView must come before the link and the map entry, since the plain
					// view path compares against entity.view.GameObject.
					entity.ReplaceView(instance);
					// Basically create a link between the game object and entity, e.g. you can retrieve entity from scene if
					// you know the game object, or vice versa
					instance.Link(entity, _pool);
					// Cache the prefab and the instance
					_viewMap.Add(entity, new ViewPrefabAndInstance {Entity = entity, Prefab = prefab, Instance = instance});
					// Skips the view branch; the ReplaceView above may retrigger this system, and
					// the stored instance then matches, so nothing is relinked.
					continue;
				}

				if (_viewMatcher.Matches(entity)) {
					// Non instantiable entity case, here we retrieve the entity record from the cache
					_viewMap.TryGetValue(entity, out ViewPrefabAndInstance viewPrefabAndInstance);
					// if viewPrefabAndInstance not assigned
					if (viewPrefabAndInstance == null) {
						// No Prefab is stored, so Cleanup and TearDown only unlink this game
						// object and never recycle it.
						viewPrefabAndInstance = new ViewPrefabAndInstance {Entity = entity};
						_viewMap.Add(entity, viewPrefabAndInstance);
					}

					// If they have the same game object, there is no need to proceed
					if (viewPrefabAndInstance.Instance == entity.view.GameObject) continue;
					// If not then the previous link must be cleared
					if (viewPrefabAndInstance.Instance != null) {
						viewPrefabAndInstance.Instance.Unlink();
						viewPrefabAndInstance.Instance = null;
					}

					// Bind the entity with its game object
					viewPrefabAndInstance.Instance = entity.view.GameObject;
					// A view holding no game object is still kept in the map so a later view
					// change is compared against null.
					if (viewPrefabAndInstance.Instance == null) continue;
					viewPrefabAndInstance.Instance.Link(entity, _pool);
				}
			}
		}

		/// <summary>
		/// Runs each frame; an entry is dropped when its entity is disabled or no longer has a
		/// view.
		/// </summary>
		public void Cleanup() {
			// when an entity is destroyed or has lost its view ...
			foreach (ViewPrefabAndInstance viewPrefabAndInstance in _viewMap.Values) {
				if (viewPrefabAndInstance.Entity.isEnabled && _viewMatcher.Matches(viewPrefabAndInstance.Entity))
					// if the entity is enabled and its components are still what the system intended to maintain
					continue;
				// Keys are collected first because removing from _viewMap inside the foreach over
				// its values would throw.
				_tmpToBeDeleted.Add(viewPrefabAndInstance.Entity);
				// Break the link between the game object and its entity, then destroyed (collected)
				if (viewPrefabAndInstance.Instance != null) {
					viewPrefabAndInstance.Instance.Unlink();
					// Only instances created from a prefab here go back through FastDestroy; scene
					// objects handed in via view are left alive.
					if (viewPrefabAndInstance.Prefab != null)
						viewPrefabAndInstance.Instance.FastDestroy(viewPrefabAndInstance.Prefab);
				}
			}

			foreach (Entity entity in _tmpToBeDeleted) {
				_viewMap.Remove(entity);
			}

			_tmpToBeDeleted.Clear();
		}

		public void TearDown() {
			// Unlink and destroy all instances
			foreach (ViewPrefabAndInstance viewPrefabAndInstance in _viewMap.Values) {
				if (viewPrefabAndInstance.Instance != null) {
					viewPrefabAndInstance.Instance.Unlink();
					if (viewPrefabAndInstance.Prefab != null)
						viewPrefabAndInstance.Instance.FastDestroy(viewPrefabAndInstance.Prefab);
				}
			}

			// Entries are not removed one by one during the loop, so the map is cleared after all
			// instances are released.
			_viewMap.Clear();
		}

		/// All instantiated entity (game object representation) are encapsulated in this class
		class ViewPrefabAndInstance {
			public Entity Entity;
			public GameObject Prefab;
			public GameObject Instance;
		}
	}
}
