/*
 * Gives each sprite a color drawn from a pool that is shared by every instance showing the same
 * sprite, so objects enabled one after another get different colors until the pool runs out. Awake
 * registers the sprite as a key with an empty pool. Each OnEnable pops one color, and it refills
 * an empty pool from this instance's shuffled Colors.
 */
using Dralerio.Utilities;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class ColorRandomizer : MonoBehaviour
{
    /// <summary>
    /// Must hold at least one color: a refill from an empty array gives an empty stack, and Pop
    /// then throws.
    /// </summary>
    public Color[] Colors;

    SpriteRenderer _renderer;

    /// <summary>
    /// Static, so pools outlive single instances; keyed by sprite and created lazily by ColorPools.
    /// </summary>
    static System.Collections.Generic.Dictionary<UnityEngine.Sprite,System.Collections.Generic.Stack<UnityEngine.Color> > _colorPools;
    static System.Collections.Generic.Dictionary<UnityEngine.Sprite,System.Collections.Generic.Stack<UnityEngine.Color> > ColorPools{
        get{
            return _colorPools ?? (_colorPools = new System.Collections.Generic.Dictionary<UnityEngine.Sprite,System.Collections.Generic.Stack<UnityEngine.Color> >());
        }
    }


    void Awake()
    {
        _renderer = GetComponent<SpriteRenderer>();

        // A null placeholder makes sure the key exists, so the indexer in OnEnable does not throw
        // KeyNotFoundException; a null sprite would make Add throw.
        if (!ColorPools.ContainsKey(_renderer.sprite))
        {
            ColorPools.Add(_renderer.sprite, null);
        }
    }

    void OnEnable()
    {
        var colorPool = ColorPools[_renderer.sprite];

        // Example: with three Colors, the first three enabled objects for a sprite pop three
        // different entries, and the fourth finds Count 0 and triggers a fresh shuffled refill.
        if (colorPool == null || colorPool.Count == 0)
        {
            var colors = Colors;
            colors.Shuffle();

            // The Stack constructor pushes the array in order, so Pop returns the shuffled array's
            // last element first.
            var colorStack = new System.Collections.Generic.Stack<UnityEngine.Color>(colors);
            ColorPools[_renderer.sprite] = colorStack;
            colorPool = colorStack;
        }

        _renderer.color = colorPool.Pop();
    }
}
