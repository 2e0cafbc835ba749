/*
 * Single gameplay-pool component of switches for gameplay behaviours, all true by default, plus a
 * first customer spot index that defaults to -1.
 */
using Entitas;
using Entitas.CodeGenerator;
using Dralerio.Component.GameData;

namespace Dralerio.Component.Wave
{
    
    
    [Pool("Gameplay"), SingleEntity]
    public class LevelSystemConfigComponent : IComponent
    {

        public int StaticFirstCustomerSpot = -1;

        public bool EnableBurnFood = true;
        public bool EnableRegenerators = true;
        public bool EnableOrderTimeElapse = true;
        public bool EnableCustomerAdvance = true;
        public bool EnableLevelTimeAdvance = true;
        public bool EnableInputProcessing = true;

    }

}
