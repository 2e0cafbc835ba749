/*
 * Serializable pairing of an interior id with its per-level icon sprites.
 */
using System;
using UnityEngine;

namespace Dralerio.Ui.Views {
	[Serializable]
	public class InteriorIcon{
		public string Id;
		public Sprite[] LevelIcons;
	}
}
