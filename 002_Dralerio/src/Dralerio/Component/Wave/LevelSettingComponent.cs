/*
 * Single data-pool component holding a stage id and a level id as strings.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Wave
{

    [Pool("Data"), SingleEntity]
    public class LevelSettingComponent : IComponent
    {

        public string StageId;
        public string LevelId;

    }

}
