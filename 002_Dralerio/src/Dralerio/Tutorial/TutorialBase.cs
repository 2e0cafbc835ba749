/*
 * Base for in-level tutorial behaviours. In Awake it takes the gameplay pool and calls Init, where
 * subclasses register their Entitas groups. Because Awake comes before OnEnable, each enable hooks
 * the entity-added handler to every group registered so far, and each disable unhooks it. The
 * tutorial event listener is attached and removed on the same schedule.
 */
using System.Collections.Generic;
using DoozyUI;
using Entitas;
using UnityEngine;

namespace Dralerio.Tutorial{
    public abstract class TutorialBase : MonoBehaviour {
        protected Pool GamePool { get; private set; }
    
        private List<Group> _groups;

        private void Awake() {
            _groups = new List<Group>();
            GamePool = Pools.sharedInstance.gameplay;
            Init();
        }


        protected abstract void Init();
        protected abstract void OnTutorialEvent(TutorialEventData tutorialEventData);
        protected abstract void OnOnEntityAdded(Group @group, Entity entity, int index, IComponent component);

        private void OnEnable() {
            for (int i = 0; i < _groups.Count; i++) {
                _groups[i].OnEntityAdded += OnOnEntityAdded;
            }
            TutorialManager.Instance.Event.AddListener(OnTutorialEvent);
        }

        private void OnDisable() {
            for (int i = 0; i < _groups.Count; i++) {
                _groups[i].OnEntityAdded -= OnOnEntityAdded;
            }
            TutorialManager.Instance.Event.RemoveListener(OnTutorialEvent);
        }

        /// <summary>
        /// Call this from Init: a group registered after OnEnable is not hooked until the next
        /// enable.
        /// </summary>
        protected void RegisterGroup(Group group) {
            _groups.Add(group);
        }

        protected void SendGameEvent(string tutorialEvent) {
            UIManager.SendGameEvent(tutorialEvent);
        }
    }
}
