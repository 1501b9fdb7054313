/*
 * Swaps placeholder tiles for final tiles across a tilemap, using a list of pairs, and runs in
 * edit mode as well as play mode. ReplaceTiles rebuilds the lookup from the pairs, visits every
 * cell inside the tilemap's cell bounds, replaces each matching tile and then refreshes the whole
 * map.
 */
using UnityEngine;
using UnityEngine.Tilemaps;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TileReplacer : MonoBehaviour
{
    public Tilemap tilemap;
    public TilePair[] tilePairs;

    Dictionary<TileBase, TileBase> tileDictionary;

    void BuildDictionary()
    {
        tileDictionary = new Dictionary<TileBase, TileBase>();

        foreach (var pair in tilePairs)
        {
            // When two pairs share a placeholder, the first one wins.
            if (!tileDictionary.ContainsKey(pair.placeholderTile))
            {
                tileDictionary.Add(pair.placeholderTile, pair.finalTile);
            }
        }
    }

    public void ReplaceTiles()
    {
        if (tilemap == null)
        {
            return;
        }

        // Rebuilt on each call, so edits to the pairs take effect on the next replace.
        BuildDictionary();

        BoundsInt bounds = tilemap.cellBounds;

        foreach (var position in bounds.allPositionsWithin)
        {
            TileBase tile = tilemap.GetTile(position);

            // Each cell is looked up once against its original tile, so with pairs A to B and B to
            // C, an A cell becomes B, not C, in one call.
            if (tile != null && tileDictionary.ContainsKey(tile))
            {
                tilemap.SetTile(position, tileDictionary[tile]);
            }
        }

        // Refreshes every tile so the swaps are redrawn.
        tilemap.RefreshAllTiles();
    }

    [System.Serializable]
    public class TilePair
    {
        public TileBase placeholderTile;
        public TileBase finalTile;
    }
}
