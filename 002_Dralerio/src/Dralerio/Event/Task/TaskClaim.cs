/*
 * Data-pool component that names a task claim by its Id and StageId strings.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Event.Task {
    [Pool("Data")]
    public struct TaskClaim : IComponent {
        public string Id;
        public string StageId;
    }
}
