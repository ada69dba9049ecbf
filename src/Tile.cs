using System.Collections.Generic;
using FishNet.Object;
using UnityEngine;

public class Tile : NetworkBehaviour
{
    public enum TileType
    {
        PLAIN,
        ROCK
    }

    private static readonly Dictionary<string, string> Opposite = new Dictionary<string, string>
    {
        { "L", "R" }, { "R", "L" }, { "SL", "NR" }, { "NR", "SL" }, { "SR", "NL" }, { "NL", "SR" }
    };

    [SerializeField] private GameObject highlight;
    [SerializeField] private GameObject piecePrefab;
    public GameObject occupied;
    private TileType type = TileType.PLAIN;
    private Dictionary<string, Tile> adjacent = new Dictionary<string, Tile>();

    public void SetType(int newType)
    {
        type = (TileType)newType;
    }

    public new TileType GetType()
    {
        return type;
    }

    public void SetAdjacency(string direction, Tile tile, bool both)
    {
        adjacent[direction] = tile;
        if (both)
        {
            tile.SetAdjacency(Opposite[direction], this, false);
        }
    }

    public GameObject GetOccupied()
    {
        return occupied;
    }

    // Every tile within 1 to movement steps, rocks not entered, with the movement left on arriving there.
    public Dictionary<Tile, int> GetTileSpread(int movement)
    {
        Dictionary<Tile, int> spread = new Dictionary<Tile, int>();
        List<Tile> frontier = new List<Tile> { this };
        for (int left = movement - 1; left >= 0; left--)
        {
            List<Tile> next = new List<Tile>();
            foreach (Tile tile in frontier)
            {
                foreach (Tile neighbour in tile.adjacent.Values)
                {
                    if (neighbour != this && neighbour.type != TileType.ROCK && !spread.ContainsKey(neighbour))
                    {
                        spread[neighbour] = left;
                        next.Add(neighbour);
                    }
                }
            }
            frontier = next;
        }
        return spread;
    }

    public void EnableHighlight()
    {
        highlight.SetActive(true);
    }

    public void DisableHighlight()
    {
        highlight.SetActive(false);
    }

    public void SpawnAPiece()
    {
        GameObject piece = Instantiate(piecePrefab, transform.position, Quaternion.identity);
        BootstrapNetworkManager.SpawnObj(piece);
        occupied = piece;
        piece.GetComponent<GamePiece>().SetOccupying(this);
    }

    private void OnMouseDown()
    {
        GameManager.TileAction(this);
    }
}
