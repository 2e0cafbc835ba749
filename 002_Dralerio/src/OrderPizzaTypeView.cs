/*
 * Holds the images for one pizza type. OrderPizzaView selects it by Type.
 */
using System;
using Dralerio.Component.Material;
using UnityEngine;
using UnityEngine.UI;

public class OrderPizzaTypeView : MonoBehaviour
{
    public PizzaType Type;

    public Image BreadImage;
    /// <summary>
    /// Indexed by bread food level minus one. Each extra's LevelSprites are indexed by that extra's
    /// own level.
    /// </summary>
    public Sprite[] BreadLevelSprites;

    public PizzaExtrasViewElement[] ExtrasElements;

    [Serializable]
    public class PizzaExtrasViewElement
    {
        public Dralerio.Component.Material.ExtrasType Type;
        public Image Image;
        public Sprite[] LevelSprites;
    }
}
