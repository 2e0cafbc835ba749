using Entitas;
using Dralerio.Event.Task;

namespace Entitas {
    public partial class Entity {
        /// <summary>
        /// Slot 5 overlaps completeCholoEvent; the cast fails if that type is stored there.
        /// </summary>
        public TaskClaim taskClaim { get { return (TaskClaim)GetComponent(5); } }
        public bool hasTaskClaim { get { return HasComponent(5); } }

        /// <summary>
        /// Both ids are stored as given, with no check that they exist.
        /// </summary>
        public Entity AddTaskClaim(string newStageId, string newId) {
            var Comp = this.CreateComponent<TaskClaim>(5);
            Comp.StageId = newStageId;
            Comp.Id = newId;
            return AddComponent(5, Comp);
        }

        /// <summary>
        /// The old claim is pooled after the replace event.
        /// </summary>
        public Entity ReplaceTaskClaim(string newStageId, string newId) {
            var Comp = this.CreateComponent<TaskClaim>(5);
            Comp.StageId = newStageId;
            Comp.Id = newId;
            ReplaceComponent(5, Comp);
            return this;
        }

        public Entity RemoveTaskClaim() {
            return RemoveComponent(5);
        }
    }
}
