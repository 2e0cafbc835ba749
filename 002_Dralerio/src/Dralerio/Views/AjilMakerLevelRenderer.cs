/*
 * Serializable pair of a root object and its filling effect sprite renderer.
 */
using System;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class AjilMakerLevelRenderer
    {
        public GameObject Root;
        public SpriteRenderer FillingVfxRenderer;
    }
}
