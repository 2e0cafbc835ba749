/*
 * Accessors for a TaskClaim event that names a task by stage id and task id. Unlike the gameplay
 * accessors, its index comes from DataComponentIds, so these calls belong on entities of the pool
 * built from that table.
 */
using Entitas;
using Dralerio.Event.Task;

namespace Entitas {
    public partial class Entity {
        public TaskClaim taskClaim { get { return (TaskClaim)GetComponent(DataComponentIds.TaskClaim); } }
        public bool hasTaskClaim { get { return HasComponent(DataComponentIds.TaskClaim); } }

        public Entity AddTaskClaim(string newStageId, string newId) {
            var Comp = this.CreateComponent<TaskClaim>(DataComponentIds.TaskClaim);
            // Both ids are stored as given; nothing here checks them for null.
            Comp.StageId = newStageId;
            Comp.Id = newId;
            return AddComponent(DataComponentIds.TaskClaim, Comp);
        }

        public Entity ReplaceTaskClaim(string newStageId, string newId) {
            var Comp = this.CreateComponent<TaskClaim>(DataComponentIds.TaskClaim);
            Comp.StageId = newStageId;
            Comp.Id = newId;
            ReplaceComponent(DataComponentIds.TaskClaim, Comp);
            return this;
        }

        public Entity RemoveTaskClaim() {
            return RemoveComponent(DataComponentIds.TaskClaim);
        }
    }
}
