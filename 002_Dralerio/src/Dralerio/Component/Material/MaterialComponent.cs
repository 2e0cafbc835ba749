/*
 * Gameplay-pool components for ingredient entities and the stations around them. They hold a
 * material type with an int subtype, a spawner's target spot type, a pot's capacity and remaining
 * count, and timers as elapsed-versus-duration pairs. CompleterComponent has no fields and works
 * only as a marker.
 */
using Entitas;
using Entitas.CodeGenerator;

namespace Dralerio.Component.Material {

	[Pool ("Gameplay")]
	public class MaterialComponent : IComponent {
		public MaterialType Type;
		public int ExactType;
	}

	[Pool ("Gameplay")]
	public class SpawnerComponent : IComponent {
		public Placement.SpotType TargetSpotType;
	}

	[Pool ("Gameplay")]
	public class PotComponent : IComponent {
		public int Capacity;
		public int Remaining;
	}

	[Pool ("Gameplay")]
	public class RegenatorComponent : IComponent {
		public float RegenDuration;
		public float RegenElapsed;
	}

	[Pool ("Gameplay")]
	public class FillerComponent : IComponent {
		public bool Enabled;
		public float RegenDuration;
		public float RegenElapsed;
	}

	[Pool ("Gameplay")]
	public class CompleterComponent : IComponent { }
}
