/*
 * Holds the images for one cake type at one ghaleb level. OrderCakeView activates the instance
 * whose Type and GhalebLevel match the order.
 */
using System;
using Dralerio.Component.Material;
using UnityEngine;
using UnityEngine.UI;

public class OrderCakeTypeView : MonoBehaviour
{
    [Header("Properties")]
    public CakeType Type;
    public int GhalebLevel;

    [Header("Cooked")]
    public Image BaseImage;
    /// <summary>
    /// Indexed by cake base food level minus one.
    /// </summary>
    public Sprite[] BaseLevelSprites;

    public DressingTypeImage[] DressingTypeImages;
    public FruitTypeImage[] FruitTypeImages;

    [Serializable]
    public class DressingTypeImage
    {
        public DressingType Type;
        /// <summary>
        /// Element n-1 is shown for dressing level n.
        /// </summary>
        public Image[] LevelImages;
    }

    [Serializable]
    public class FruitTypeImage
    {
        public FruitType Type;
        public Image Image;
    }
}
