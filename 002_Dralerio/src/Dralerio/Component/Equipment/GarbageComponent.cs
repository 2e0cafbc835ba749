/*
 * Data-free gameplay marker; only its presence on an entity carries meaning.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Equipment
{
    [Pool("Gameplay")]
    public class GarbageComponent : IComponent
    {
    }
}
