/*
 * Serializable group of a root object and its empty, full and picked sprite renderers.
 */
using System;
using UnityEngine;

namespace Dralerio.Views
{
    [Serializable]
    public class AjilLevelRenderer
    {
        public GameObject Root;
        public SpriteRenderer EmptyRenderer;
        public SpriteRenderer FullRenderer;
        public SpriteRenderer PickedRenderer;
    }
}
