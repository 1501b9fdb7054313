// Stand-in for UnityEngine.Tilemaps: a Tilemap of cells one unit wide from its object's position, and
// plain tiles. The collider over its cells is in Physics2D.cs.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Tilemaps
{
    public class TileBase : ScriptableObject
    {
    }

    public class Tile : TileBase
    {
    }

    public class Tilemap : Behaviour
    {
        public Dictionary<Vector3Int, TileBase> tiles = new Dictionary<Vector3Int, TileBase>();

        public TileBase GetTile(Vector3Int position) => tiles.TryGetValue(position, out TileBase tile) ? tile : null;

        public void SetTile(Vector3Int position, TileBase tile)
        {
            if (tile == null) tiles.Remove(position);
            else tiles[position] = tile;
        }

        public Vector3Int WorldToCell(Vector3 position)
        {
            Vector3 local = position - transform.position;
            return new Vector3Int(Mathf.FloorToInt(local.x), Mathf.FloorToInt(local.y), 0);
        }

        // From the lowest filled cell to one past the highest
        public BoundsInt cellBounds => tiles.Count == 0 ? new BoundsInt() : new BoundsInt(
            new Vector3Int(tiles.Keys.Min(c => c.x), tiles.Keys.Min(c => c.y), 0),
            new Vector3Int(tiles.Keys.Max(c => c.x) + 1, tiles.Keys.Max(c => c.y) + 1, 1));

        public void RefreshAllTiles() { }
    }
}
