/*
 * Gameplay-pool component carrying a gold amount, a fractional tip and an xp amount.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Wave
{

    [Pool("Gameplay")]
    public class PickableGoldComponent : IComponent
    {

        public int Gold;
        public float Tip;
        public int Xp;

    }

}
