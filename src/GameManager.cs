/*
 * Runs a two-player networked board game on FishNet. One GameManager instance holds a replicated
 * game state and a replicated spawn count. Static entry points pass player actions to server RPCs,
 * and the server sends results to every observer. Tile clicks go through TileAction, which selects
 * a piece, moves it, spawns a piece or starts a battle. ChangeState moves the game through its
 * turns. A battle pauses the game in a waiting state for three seconds and then resumes the
 * interrupted turn. Leaving the waiting state sends both fighters back to their saved positions.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using FishNet;
using FishNet.Managing;
using FishNet.Object;
using FishNet.Connection;
using FishNet.Managing.Server;
using FishNet.Object.Synchronizing;
using FishNet.Transporting;
using GameKit.Dependencies.Utilities;
using TMPro;
using Unity.VisualScripting;
using UnityEngine;
public class GameManager : NetworkBehaviour
{
    /// <summary>
    /// GameWaiting is the pause after a battle. None and GameEnd trigger no work in ChangeState.
    /// </summary>
    [System.Serializable]
    private enum GameState
    {
        None,
        Player1Turn,
        Player2Turn,
        RoundEnd,
        GameEnd,
        GameWaiting
        
    }
    
    // * ------ Singleton Management ------ *
    private static GameManager instance;

    [SerializeField] private int movesPerTurn = 6;
    /// <summary>
    /// Copied into _spawnsLeft each time a player's turn starts.
    /// </summary>
    [SerializeField] private int spawnsPerTurn = 2;
    /// <summary>
    /// Assigned through SetGameText. While it is null, state changes update no on-screen text.
    /// </summary>
    private TextMeshProUGUI gameStateText;

    /// <summary>
    /// Together with _focused this is the current selection: the clicked occupant and the tile it
    /// stands on. Both are null when nothing is selected.
    /// </summary>
    GameObject _selected = null;
    private Tile _focused = null;

    /// <summary>
    /// Maps each highlighted tile to the movement the piece would have left after reaching it. It
    /// stays null until the first selection.
    /// </summary>
    private Dictionary<Tile, int> _reachableTiles = null;

    /// <summary>
    /// Remaining movement per piece for the current turn. A piece gets its GetMovement value on its
    /// first selection. ChangeState clears the map for every state except GameWaiting.
    /// </summary>
    private Dictionary<GamePiece, int> _PlayerMvmt = new();

    /// <summary>
    /// The attacker and defender of the latest battle, returned to their saved origins when the
    /// game leaves GameWaiting.
    /// </summary>
    private List<GamePiece> _toRestore = new();
    
    /// <summary>
    /// Entering GameWaiting records the current turn in _previousPlayerTurn, which the coroutine
    /// later restores.
    /// </summary>
    private void DoDelayAction(float delayTime)
    {
        ChangeState(GameState.GameWaiting);
        StartCoroutine(DelayAction(delayTime));
    }

    IEnumerator DelayAction(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        // Writes the SyncVar directly instead of calling ChangeState, so spawns and movement
        // budgets carry over. For example, Player1Turn with 1 spawn left goes to GameWaiting, and
        // three seconds later it returns to Player1Turn still with 1 spawn left. The OnChange
        // callback then sees oldState GameWaiting and restores the fighters.
        _gameState.Value = _previousPlayerTurn;
    }


    /// <summary>
    /// The piece whose move animation LateUpdate is watching. It is null when no move is in
    /// progress.
    /// </summary>
    GameObject _toMove = null;
    private float _mvmtTime = 0.0f;
    private Vector3 _targetPoint = new();
    
    
    /// <summary>
    /// Replicated count of spawns left in this turn. It is reset to spawnsPerTurn at the start of
    /// each player turn.
    /// </summary>
    private SyncVar<int> _spawnsLeft = new(2);
    
    
    /// <summary>
    /// Replicated game state. Its OnChange handler updates the text and runs the post-battle
    /// restore.
    /// </summary>
    private SyncVar<GameState> _gameState = new(new SyncTypeSettings(1f));

    /// <summary>
    /// Last player turn. RoundEnd uses it to choose who plays next, and DelayAction uses it to
    /// resume after a battle.
    /// </summary>
    private GameState _previousPlayerTurn;
    
    private bool host = false;

    /// <summary>
    /// Every card drawn, kept by each observer, whether or not it joined the local hand.
    /// </summary>
    private List<Card> _drawnCards;

    private float elapsedFrames;
    /// <summary>
    /// Only the first instance subscribes to state changes. Later copies destroy just this
    /// component, not their GameObject.
    /// </summary>
    public override void Awake()
    {
        base.Awake();
        if (instance == null)
        {
            instance = this;
            
            instance._gameState.Value = GameState.None;
            
            instance._gameState.OnChange += OnStateChanged;
        }
        else
        {
            Destroy(this);
        }

        
    }
    
    /// <summary>
    /// Only the server starts play. Entering Player1Turn also fills the spawn count.
    /// </summary>
    private void Start()
    {
        if(InstanceFinder.IsServer)
        {
            instance._drawnCards = new List<Card>();
            ChangeState(GameState.Player1Turn);
            
        }
    }
    
    public static void DrawCard(PlayerController player)
    {
        instance.DrawCardServer(player);
    }

    public static void BuildDeckCall()
    {
        instance.BuildDeckServer();
    }
    [ServerRpc(RequireOwnership = false)]
    private void DrawCardServer(PlayerController player)
    {
        
        
        //Generate a random number between 1 and 52, and apply the number to the card
        Card drawnCard = Deck.DrawCard((int)Math.Floor(UnityEngine.Random.Range(1f, 52f)));
        // If the deck yields nothing, no object is spawned and no client is told.
        if (drawnCard == null)
        {
            return;
        }
        // The card is created above the board and turned 90 degrees about X so it lies flat.
        GameObject sent = 
                Instantiate(
                    drawnCard.GameObject(), 
                    new Vector3(0,9.2f, 0), 
                    Quaternion.Euler(new Vector3(90, 0, 0)));
        
        
        BootstrapNetworkManager.SpawnObj(sent);
        
       sent.transform.SetScale(new Vector3(0.1f, 0.1f, 0.1f));
        
        // Passes the spawned object to all observers so that each one records the card.
        DrawCardClient(player , sent);
        
    }

    [ServerRpc(RequireOwnership = false)]
    private void BuildDeckServer()
    {
        Deck.BuildDeck();
    }
    
    
    [ObserversRpc]
    private void DrawCardClient(PlayerController player, GameObject drawn)
    {
        Debug.Log(string.Format("Player has drawn card {0}", drawn));
        // Only the server's Start creates this list, so clients create theirs on first use.
        if (_drawnCards == null)
        {
            Debug.Log("DrawCardServer: Card List Empty?");
            _drawnCards = new List<Card>();
        }
        _drawnCards.Add(drawn.GetComponent<Card>());
        // Every observer records the card, but only the owning player's client puts it in a hand.
        if (player.IsOwner)
        {
            player.AddCardToHand(drawn.GetComponent<Card>());
        }
    }
    
    public static void PlayerMoved(GamePiece piece, int mvmtLeft)
    {
        instance.PlayerMovedServer(piece, mvmtLeft);
    }

    public static void PlayerSpawned()
    {
        instance.PlayerSpawnServer();
    }

    [ServerRpc(RequireOwnership = false)]
    private void PlayerSpawnServer()
    {
        // No lower bound is checked here. TileAction only calls this after checking that spawns
        // are left.
        _spawnsLeft.Value--;
    }
    
    public static void EndTurn()
    {
        instance.EndTurnServer();
    }
    
    [ServerRpc(RequireOwnership = false)]
    private void EndTurnServer()
    {
        // RoundEnd passes straight on to the other player's turn through StartRoundEnd.
        instance.ChangeState(GameState.RoundEnd);
    }
    [ServerRpc(RequireOwnership = false)]
    private void PlayerMovedServer(GamePiece piece, int mvmtLeft)
    {
        _PlayerMvmt[piece] = mvmtLeft;
    }
    
    private void UnfocusTiles()
    {
        // Clears the selection and removes every highlight. It expects _reachableTiles to be
        // non-null, which a prior selection ensures.
        instance._focused = null;
        instance._selected = null;
        
        foreach (var tile in instance._reachableTiles.Keys)
        {
            tile.DisableHighlight();
        }
        
        instance._reachableTiles.Clear();
        
        
    }
    
    
    

    /// <summary>
    /// Click handling has three cases. Clicking the focused tile deselects. Clicking with nothing
    /// selected picks up an occupant or spawns on an empty tile. Clicking with a selection either
    /// moves to a reachable empty tile or attacks an occupied one.
    /// </summary>
    public static void TileAction(Tile clickedTile)
    {
        GameObject occupying = clickedTile.GetOccupied();

        if (clickedTile == instance._focused)
        {
            instance.UnfocusTiles();
            return;
        }
        
        if(instance._selected == null)
        {
            if (occupying != null)
            {
                Debug.Log("Setup!");
                
                instance._selected = occupying;
                instance._focused = clickedTile;


                GamePiece movable = occupying.GetComponent<GamePiece>();

                // On a piece's first selection this turn, its full movement is seeded locally and
                // sent to the server.
                if (!instance._PlayerMvmt.ContainsKey(movable))
                {
                    Debug.Log("here");
                    instance._PlayerMvmt[movable] = movable.GetMovement();

                    PlayerMoved(movable, movable.GetMovement());
                }

                Debug.Log(Unity.VisualScripting.StringUtility.ToCommaSeparatedString(instance._PlayerMvmt));
                // The highlighted area is worked out from the piece's remaining budget, not its
                // full movement. That way, repeated moves in one turn shrink it.
                Dictionary<Tile, int> spread = clickedTile.GetTileSpread(instance._PlayerMvmt[movable]);

                
                
                foreach (var tile in spread.Keys)
                {
                    tile.EnableHighlight();
                }

                instance._reachableTiles = spread;
                
                
                
            }

            else
            {
                Debug.Log("spawns");
                Debug.Log("Spawns Left: " + instance._spawnsLeft.Value);
                
                //Spawn only via plains
                if (instance._spawnsLeft.Value > 0 && clickedTile.GetType() != Tile.TileType.ROCK)
                {
                    // A spawn needs spawns left and a non-rock tile. Occupied tiles never reach
                    // this branch.
                    clickedTile.SpawnAPiece();
                    PlayerSpawned();
                }
            }

        }
        
        else
        {
            if (occupying == null)
            {
                Debug.Log("Executed!");
                
                // Empty tiles outside the highlighted area are ignored, and the selection stays as
                // it is.
                if (instance._reachableTiles.ContainsKey(clickedTile))
                
                {
                    //Picked a valid tile

                    GamePiece mover = instance._selected.GetComponent<GamePiece>();
                    
                    instance.MoveRPC(
                                     instance._selected, 
                                        clickedTile.transform, 
                                        instance._focused, 
                                        clickedTile);
                    
                    // The piece's new budget is the value the spread gave for the destination
                    // tile.
                    PlayerMoved(mover, instance._reachableTiles[clickedTile]);
                    
                    instance.UnfocusTiles();
                }
            }
            else
            {
                //Battle
                
                GamePiece other = occupying.GetComponent<GamePiece>();
                
                GamePiece main = instance._selected.GetComponent<GamePiece>();

                // The origins are saved before the attack so that the restore after GameWaiting
                // can return both pieces to where they stood. The selection is not cleared here.
                instance._toRestore = new List<GamePiece>() { main, other };
                other.SaveOrigin();
                main.SaveOrigin();
                
                
                
                instance.BattleServer(instance._selected, occupying);
                
                


            }
        }
    }
    
    /// <summary>
    /// Once the moving piece is within 0.5 units of the target, it stops running. Within 0.1 units
    /// it stops moving and is released.
    /// </summary>
    private void LateUpdate()
    {
        if (instance._toMove != null)
        {
            
            Debug.DrawLine(instance._toMove.transform.position, instance._targetPoint, Color.green, Time.deltaTime);
            Debug.DrawRay(instance._toMove.transform.position, instance._toMove.transform.forward, Color.green, Time.deltaTime);
            if (Vector3.Distance(_toMove.transform.position, _targetPoint) < 0.5)
            {
                instance._toMove.GetComponent<Animator>().SetBool("running", false);
                if (Vector3.Distance(_toMove.transform.position, _targetPoint) < 0.1)
                {
                    instance._toMove.GetComponent<Animator>().SetBool("moving", false);   
                    instance._toMove = null;
                }
            }
        }
    }

    /// <summary>
    /// The server relays a tile-to-tile move to every observer.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void MoveRPC(GameObject toMove, Transform location, Tile oldTile, Tile newTile)
    {
        MoveObserver(toMove, location, oldTile, newTile);
    }

    [ObserversRpc]
    private void MoveObserver(GameObject toMove, Transform location, Tile oldTile, Tile newTile)
    {
        Debug.Log("Sucess?");



        toMove.GetComponent<Animator>().SetBool("moving", true);
        toMove.GetComponent<Animator>().SetBool("running", true);

        _targetPoint = newTile.transform.position;
        // Keeping the piece's own height makes LookAt turn it only about the vertical axis.
        _targetPoint.y = toMove.transform.position.y;

        _mvmtTime = Vector3.Distance(newTile.transform.position, toMove.transform.position);

        toMove.transform.LookAt(_targetPoint);
        
        // Occupancy is swapped on every observer, so each copy of the board agrees on who stands
        // where.
        newTile.occupied = toMove;
        oldTile.occupied = null;
        _focused = oldTile;
        
        
        toMove.GetComponent<Animator>().SetBool("moving", true);
        
        toMove.GetComponent<GamePiece>().SetOccupying(newTile);
        
        _toMove = toMove;
        
        
    }

    /// <summary>
    /// This overload places a piece at an exact position and rotation. The post-battle restore uses
    /// it.
    /// </summary>
    [ServerRpc(RequireOwnership = false)]
    private void MoveRPC(GamePiece toMove, Vector3 pos, Quaternion quat)
    {
        MoveObserver(toMove, pos, quat);
    }
    
    [ObserversRpc]
    private void MoveObserver(GamePiece toMove, Vector3 pos, Quaternion quat)
    {
        Debug.Log("Sucess?");

        toMove.transform.SetRotation(false, quat);
        toMove.transform.SetPosition(false, pos);

    }

    [ServerRpc(RequireOwnership = false)]
    private void BattleServer(GameObject attacker, GameObject toAttack)
    {

        // The attack force falls in the range 10 to 1000.
        float force = UnityEngine.Random.Range(1f, 100f) * 10f;
        Debug.Log(force);
        
        BattleObserver(attacker, toAttack, force);
        // After pushing the attacker, the server pauses play for three seconds, then resumes the
        // turn.
        DoDelayAction(3
            );
        
        
    }

    [ObserversRpc]
    private void BattleObserver(GameObject attacker, GameObject toAttack, float force)
    {
        Rigidbody attackerBody = attacker.GetComponent<Rigidbody>();
        // The attacker is pushed along the unit direction toward the defender, scaled by the
        // shared force, so every observer applies the same push.
        Vector3 vec = (Vector3.Normalize(toAttack.transform.position - attacker.transform.position) * force);
        
        Debug.Log(vec);
        Debug.DrawRay(attacker.transform.position, vec, Color.green, 4.0f, false);
        attackerBody.AddForce(vec);
    }

    /// <summary>
    /// It returns true only for ID 1 in Player1Turn or ID 2 in Player2Turn. During RoundEnd,
    /// GameWaiting and the other states no player can act.
    /// </summary>
    public static bool IsMyTurn(int playerID)
    {
        if ((playerID == 1 && instance._gameState.Value == GameState.Player1Turn) ||
            (playerID == 2 && instance._gameState.Value == GameState.Player2Turn)
            )
        {
            return true;
        }
        return false;
    }

    private void ChangeState(GameState newState)
    {       
        
        // The old state is captured before the overwrite so that StartRoundWait can record which
        // turn the battle interrupted.
        GameState old = _gameState.Value;
        _gameState.Value = newState;
        
        // The movement map is kept during GameWaiting so that budgets survive a battle pause.
        if (newState != GameState.GameWaiting)
        {
            _PlayerMvmt = new Dictionary<GamePiece, int>();
        }
        
        
        switch (newState)
        {
            case GameState.Player1Turn:
                StartPlayer1Turn();
                break;
            case GameState.Player2Turn:
                StartPlayer2Turn();
                break;
            case GameState.RoundEnd:
                StartRoundEnd();
                break;
            
            case GameState.GameWaiting:
                StartRoundWait(old);
                break;
            case GameState.None:
                
                break;
            case GameState.GameEnd:
                
                break;          
            default:
                throw new ArgumentOutOfRangeException(nameof(newState), newState, null);
        }
    }

    private void StartPlayer1Turn()
    {
        _spawnsLeft.Value = spawnsPerTurn;
        _previousPlayerTurn = GameState.Player1Turn;
    }
    
    
    private void StartPlayer2Turn()
    {
        _spawnsLeft.Value = spawnsPerTurn;
        _previousPlayerTurn = GameState.Player2Turn;
    }
    

    /// <summary>
    /// This call is nested inside ChangeState, so RoundEnd is immediately replaced by the next
    /// player's turn. Any other previous turn causes no change.
    /// </summary>
    private void StartRoundEnd()
    {
        switch (_previousPlayerTurn)
        {
            case GameState.Player1Turn:
                ChangeState(GameState.Player2Turn);
                break;
 
            case GameState.Player2Turn:
                ChangeState(GameState.Player1Turn);
                break;       
        }
    }

    private void StartRoundWait(GameState old)
    {
        _previousPlayerTurn = old;
        
        
        
        
    }

    public static void SetGameText(TextMeshProUGUI text)
    {
        instance.gameStateText = text;
    }
    /// <summary>
    /// Only the handler wired up in Awake receives state changes, and the text is updated only once
    /// SetGameText has supplied a label.
    /// </summary>
    private void OnStateChanged(GameState oldState, GameState newState, bool asServer)
    {

        if (gameStateText != null)
        {
            switch (newState)
            {
                case GameState.None:
                    
                    Debug.Log("None");
                    break;
                case GameState.Player1Turn:
                    
                    gameStateText.SetText("Player 1 turn");
                    break;
                case GameState.Player2Turn:
                    
                    gameStateText.SetText("Player 2 turn");
                    break;
                case GameState.RoundEnd:
                    
                    
                    gameStateText.SetText("Round ended");
                    break;
                case GameState.GameEnd:
                    
                    Debug.Log("Game ended");
                    break;
                
                case GameState.GameWaiting:
                    gameStateText.SetText("ATTACKING!");
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(newState), newState, null);
            }
        }
        
        // Leaving GameWaiting sends each saved fighter back to its origin through the server, then
        // stops this component's coroutines.
        if (oldState == GameState.GameWaiting)
        {
            foreach (var toReturn in _toRestore)
            {
                Debug.Log("Restoring " + toReturn.name);
                MoveRPC(
                    toReturn, 
                    toReturn.GetOriginPosition(), 
                    toReturn.GetOriginRotation());
                    
            }
            StopAllCoroutines();
        }
        
    }
    
}
