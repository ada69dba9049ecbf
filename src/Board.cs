/*
 * Builds a networked staggered tile board. Awake sizes the grid from _scaleFactor and precomputes
 * a type for each cell. GenerateBoard then asks the server to instantiate and spawn the tiles row
 * by row. For each tile, the server sends an observers RPC that scales, rotates and names it,
 * links it to already placed neighbours and sets its type. Tiles link only to the tile on their
 * left and to tiles in the previous row, so placement order matters.
 */
using System.Collections.Generic;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Connection;
using GameKit.Dependencies.Utilities;
using UnityEngine;

public class Board : NetworkBehaviour
{
    [SerializeField] private GameObject _tilePrefab;
    [SerializeField] private Vector3 input;
    [SerializeField] private float Roatation;
    [SerializeField] private int _scaleFactor;
    private int iteration;
    private float tileScale;
    private List<int[]> defaultTypes;
    // Start is called before the first frame update
    void Start()
    {

    }

    public override void Awake() 
    {
        base.Awake();
        // With _scaleFactor 2, tiles are scaled to 0.3125 and the board is 16 by 16. _scaleFactor
        // must be at least 1, or filler[1] below is out of range.
        tileScale = 0.625f / _scaleFactor;
        iteration = 8 * _scaleFactor;
        List<int[]> procuredList = new List<int[]>(); 
        List<int> filler = new List<int>();
        for (int i = 0; i < iteration; i++)
        {
            filler.Add(0);
        }
        filler[1] = 1;
        filler[iteration-1] = 1;
        // Each pass adds two rows, so defaultTypes ends up with iteration rows, one per z. With
        // iteration 8 and i 0, the rows are 1,1,0,0,0,0,0,1 and 1,1,0,0,0,0,1,1.
        for (int i = 0; i < iteration/2; i++)
        {
            int[] newArr = new int[iteration];
            int[] newArr1 = new int[iteration];
            filler.CopyTo(newArr);
            filler.CopyTo(newArr1);
            newArr[i] = 1;
            newArr1[i] = 1;
            newArr[iteration-i-1] = 1;
            newArr1[iteration-i-2] = 1;
            procuredList.Add(newArr);
            procuredList.Add(newArr1);
        }
        defaultTypes = procuredList;
    }

    // Update is called once per frame
    void Update()
    {

    }

    private int CheckType(int z, int x)
    {
        return defaultTypes[z][x];
    }

    /// <summary>
    /// Runs on the server, and because ownership is not required, any client can call it.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    void GenerateTileServer() 
    {
        Debug.Log("Server Check");
        Vector3 resetVec = transform.position + input;
        Vector3 thisVec = input;
        List<Tile> lastRow = new List<Tile>();
        for (int z = 0; z < iteration; z++)
        {
            float tilePosz = 0.875f / _scaleFactor;
            List<Tile> thisRow = new  List<Tile>();
            for (int x = 0; x < iteration; x++) 
            {
                // Odd rows shift half a tile in x. Rows are 0.875 units apart in z, and both
                // values are divided by _scaleFactor.
                float offset = (z % 2) / 2.0f + x;
                thisVec.Set(resetVec.x + offset/_scaleFactor, resetVec.y, tilePosz * z + resetVec.z);
                GameObject tile = GameObject.Instantiate(_tilePrefab, thisVec, Quaternion.identity);
                
                Debug.Log($"Spawned character {tile}");
                Tile spawnedTile = tile.GetComponent<Tile>();
                Debug.Log($"Spawned tile {spawnedTile}");
                BootstrapNetworkManager.SpawnObj(tile);
                // This call comes before thisRow.Add, so thisRow[x - 1] is the tile just to the
                // left, while lastRow holds the complete previous row.
                ClientStoreTile(spawnedTile, x, z, thisVec, lastRow, thisRow);
                spawnedTile.name = string.Format("Tile {0} {1}", x, z);
                Debug.Log("Spawned tile name " + spawnedTile.name + " on " + tile.name);

                thisRow.Add(spawnedTile);
            }
            lastRow.Clear();
            lastRow.AddRange(thisRow);
        }
    }

    [ObserversRpc]
    private void ClientStoreTile(Tile spawnedTile, int x, int z, Vector3 thisVec,List<Tile> lastRow, List<Tile> thisRow)
    {
        Debug.Log("OBSERVER CHECK");
        Vector3 resetVec = transform.position + input;
        spawnedTile.gameObject.transform.SetScale(new Vector3(tileScale, tileScale, tileScale));
        // Turns the tile about the board origin by Roatation degrees around the vertical axis.
        spawnedTile.transform.RotateAround(resetVec, Vector3.up, Roatation);
        spawnedTile.name = string.Format("Tile {0} {1}", x, z);
        spawnedTile.gameObject.name = string.Format("Tile {0} {1}", x, z);
        if (z > 0) 
        {
            // Even rows get -1 and odd rows get 0. Odd tile x lies between previous tiles x and
            // x+1, and even tile x lies between x-1 and x. The checks skip the neighbour that is
            // missing at each end of the row.
            int stagger = (z % 2) - 1;
            if (stagger == 0 || x > 0) 
            {
                spawnedTile.SetAdjacency("SL", lastRow[x + stagger], true);
            } 
            if (stagger == -1 || x < iteration-1) 
            {
                spawnedTile.SetAdjacency("SR", lastRow[x + stagger+1], true);
            }
        }
        if (x > 0)
        {
            spawnedTile.SetAdjacency("L", thisRow[x - 1], true);
        }
        spawnedTile.SetType(CheckType(z, x));
    }

    public void GenerateBoard() 
    {
        Debug.Log("GEN 3");
        GenerateTileServer();
    }
}
