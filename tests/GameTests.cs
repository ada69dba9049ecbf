/*
 * Drives the game end to end through text commands and checks what the scene holds afterwards.
 * Each test passes command lines such as "join Ann", "click 2 2" or "wait 2.5" through Run to
 * Play.Run, then looks up components with FindObjectOfType and compares positions, counts, turn
 * indices and screen text. GameTest calls Scenes.Start when it is constructed and Scenes.Close on
 * Dispose, and xUnit builds a new instance for every test, so each test starts with its own
 * scenes. JobTests follow the usual flow from lobby to battle, and RuleTests check limits such as
 * rocks, spread edges and camera angles.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The scripts keep singletons: one test at a time, each on scenes built afresh.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class GameTest : IDisposable
{
    protected GameTest() => Scenes.Start();
    public void Dispose() => Scenes.Close();

    /// <summary>
    /// Every line is run in order, but only the text returned by the last one is kept, so checks on
    /// the screen apply to the final command.
    /// </summary>
    protected static string Run(params string[] lines) => lines.Select(Play.Run).ToList().Last();
    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
    /// <summary>
    /// Tiles are found by the name "Tile x z"; First throws if no tile has that name, which fails
    /// the test.
    /// </summary>
    protected static Tile TileAt(int x, int z) => Object.FindObjectsOfType<Tile>().First(t => t.name == $"Tile {x} {z}");
    /// <summary>
    /// A tile counts as lit when its child named "Highlight" is active; a tile without that child
    /// would throw here.
    /// </summary>
    protected static Tile[] Lit() => Object.FindObjectsOfType<Tile>().Where(t => t.transform.Find("Highlight").gameObject.activeSelf).ToArray();
    /// <summary>
    /// Compares by distance, so rounding below a thousandth of a unit in the transform maths does
    /// not fail a check.
    /// </summary>
    protected static void Near(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 1e-3f, $"{expected} != {actual}");
    /// <summary>
    /// The hand is counted by the children of the Inventory transform, one per card.
    /// </summary>
    protected static int Cards() => Find<Inventory>().transform.childCount;
}

public class JobTests : GameTest
{
    [Fact]
    public void Lobby_ListsEveryNameAndTheHostIsFirst()
    {
        Assert.Contains("lobby: Ann, Bob", Run("join Ann", "join Bob"));
        Assert.Equal(1, MainMenuManager.GetLobbyCount());
    }

    [Fact]
    public void Play_ClosesTheMenuLoadsTheGameAndSpawnsThePlayer()
    {
        string screen = Run("join Ann", "play");
        PlayerController player = Find<PlayerController>();
        Assert.Null(Find<MainMenuManager>());
        Assert.True(player.IsOwner);
        // The main camera must end up as a child of the owned player's transform.
        Assert.Same(player.transform, Camera.main.transform.parent);
        Assert.Contains("active camera: Camera 1;", screen);
    }

    [Fact]
    public void Start_LaysTheBoardBuildsTheDeckAndHidesTheButton()
    {
        Run("join Ann", "play");
        // The board is moved before "start", so the tile positions checked below must follow the
        // board rather than the origin.
        Find<Board>().transform.position = new Vector3(10f, 1f, 5f);
        Run("start");
        Assert.Equal(64, Object.FindObjectsOfType<Tile>().Length);
        for (int z = 0; z < 8; z++)
        {
            for (int x = 0; x < 8; x++)
            {
                // Odd rows are shifted half a tile along x and rows are 0.875 apart; for example
                // tile (0, 1) is expected at (7, 1, 2.875) and tile (7, 7) at (14, 1, 8.125).
                Near(new Vector3(10f - 3.5f + x + (z % 2) / 2f, 1f, 5f - 3f + 0.875f * z), TileAt(x, z).transform.position);
            }
        }
        Near(Vector3.one * 0.625f, TileAt(3, 3).transform.localScale);
        Assert.Equal(Tile.TileType.ROCK, TileAt(1, 0).GetType());
        Assert.Equal(Tile.TileType.PLAIN, TileAt(2, 0).GetType());
        // The deck holds five cards after start, one for each item name listed in the draw test.
        Assert.Equal(5, Find<Deck>()._cards.Count);
        Assert.False(Find<PlayerController>().start_button.gameObject.activeSelf);
    }

    [Fact]
    public void Draw_MovesOneCardFromTheDeckIntoTheHand()
    {
        Run("join Ann", "play", "start", "draw");
        // Each draw takes one card from the deck and adds one child to the hand, so after five
        // draws the deck is empty and the hand holds five.
        Assert.Equal(4, Find<Deck>()._cards.Count);
        Assert.Equal(1, Cards());
        Assert.Contains(Find<Inventory>().transform.GetChild(0).GetComponent<Card>().scriptableItem.itemName,
            new[] { "Banana Peel", "Crumpled Paper", "Old Boot", "Pizza Box", "Soda Can" });
        Run("draw");
        Assert.Equal(3, Find<Deck>()._cards.Count);
        Assert.Equal(2, Cards());
        Run("draw", "draw", "draw", "draw");
        Assert.Empty(Find<Deck>()._cards);
        Assert.Equal(5, Cards());
    }

    [Fact]
    public void Hand_ClickTogglesHoverRaisesLeaveLowers()
    {
        Run("join Ann", "play");
        Transform hand = Find<Inventory>().transform;
        float low = hand.position.y;
        Run("hand");
        // Exact equality is used, so the hand must rise by exactly 120 units and return to the
        // same height.
        Assert.Equal(low + 120f, hand.position.y);
        Run("hand");
        Assert.Equal(low, hand.position.y);
        Run("hover");
        Assert.Equal(low + 120f, hand.position.y);
        Run("leave");
        Assert.Equal(low, hand.position.y);
    }

    [Fact]
    public void Spawn_PutsAPieceOnAnEmptyPlain()
    {
        Run("join Ann", "play", "start", "click 2 2");
        GameObject piece = TileAt(2, 2).GetOccupied();
        Assert.NotNull(piece);
        Assert.Same(TileAt(2, 2), piece.GetComponent<GamePiece>().GetOccupying());
        Assert.Contains("2 . # P .", Play.Screen());
    }

    [Fact]
    public void Select_LightsTheSpreadAndASecondClickClearsIt()
    {
        Run("join Ann", "play", "start", "click 2 2", "click 2 2");
        // The first click on 2 2 spawns the piece and the second selects it, lighting exactly the
        // tiles reachable with 6 movement.
        Assert.Equal(TileAt(2, 2).GetTileSpread(6).Keys.OrderBy(t => t.name), Lit().OrderBy(t => t.name));
        Run("click 2 2");
        Assert.Empty(Lit());
    }

    [Fact]
    public void Move_TakesThePieceToTheLitTileAndSpendsItsMovement()
    {
        Run("join Ann", "play", "start", "click 2 2", "click 2 2", "click 4 2");
        GameObject piece = TileAt(4, 2).GetOccupied();
        Assert.NotNull(piece);
        Assert.Null(TileAt(2, 2).GetOccupied());
        Assert.Same(TileAt(4, 2), piece.GetComponent<GamePiece>().GetOccupying());
        Assert.True(piece.GetComponent<Animator>().GetBool("moving"));
        // The piece moved along +x from 2 2 to 4 2, so it must face Vector3.right.
        Near(Vector3.right, piece.transform.forward);
        Assert.Empty(Lit());
        Run("click 4 2");
        // Two steps from 2 2 to 4 2 cost two of the 6 movement, so reselecting lights the spread
        // for the remaining 4.
        Assert.Equal(TileAt(4, 2).GetTileSpread(4).Count, Lit().Length);
    }

    [Fact]
    public void Battle_WaitsThreeSecondsThenReturnsToTheSamePlayerWithBothPiecesBack()
    {
        Run("join Ann", "play", "start", "click 2 2", "click 3 2", "end", "drag 2 0 0", "click 2 2");
        Transform attacker = TileAt(2, 2).GetOccupied().transform, defender = TileAt(3, 2).GetOccupied().transform;
        Vector3 attackerAt = attacker.position, defenderAt = defender.position;
        Assert.Contains("turn: ATTACKING!", Run("click 3 2"));
        attacker.position += Vector3.right;
        defender.position += Vector3.forward;
        // After 2.5 seconds the battle is still shown; the further 0.5 seconds reaches 3 seconds
        // and the turn text changes.
        Assert.Contains("turn: ATTACKING!", Run("wait 2.5"));
        Assert.Contains("turn: Player 2 turn", Run("wait 0.5"));
        // The pieces were moved by hand during the battle, yet both must be back at the positions
        // recorded before it.
        Near(attackerAt, attacker.position);
        Near(defenderAt, defender.position);
    }

    [Fact]
    public void Turns_EndTurnPassesThePlayWithFreshSpawns()
    {
        Run("join Ann", "play", "start");
        Assert.True(GameManager.IsMyTurn(1));
        Assert.False(GameManager.IsMyTurn(2));
        Run("click 2 2", "click 3 2", "end", "click 4 2");
        Assert.True(GameManager.IsMyTurn(2));
        Assert.False(GameManager.IsMyTurn(1));
        Assert.NotNull(TileAt(4, 2).GetOccupied());
    }

    [Fact]
    public void Turns_TakeTurnSwapsTheIndexBetweenOneAndTwo()
    {
        // No command is run here, so the turn index must start at 1 and each TakeTurn swaps it to
        // the other value.
        Assert.Equal(1, BootstrapNetworkManager.getTurn());
        BootstrapNetworkManager.TakeTurn();
        Assert.Equal(2, BootstrapNetworkManager.getTurn());
        BootstrapNetworkManager.TakeTurn();
        Assert.Equal(1, BootstrapNetworkManager.getTurn());
    }

    [Fact]
    public void OrbitCamera_RightDragOrbitsScrollZoomsKeysMoveTheFocus()
    {
        Run("join Ann", "play");
        Transform camera = Camera.main.transform, focus = GameObject.FindWithTag("FocusPoint").transform;
        Run("drag 1 32 0");
        // A horizontal right drag of 32 must end at a yaw of 90 degrees, checked to two decimal
        // places.
        Assert.Equal(90f, camera.rotation.eulerAngles.y, 2);
        Run("scroll 10");
        Assert.Equal(4f, Vector3.Distance(camera.position, focus.position), 3);
        Run("keys 1 0");
        Assert.Equal(0.05f, focus.position.magnitude, 3);
    }

    [Fact]
    public void PlayerView_MiddleDragTurnsThePlayerAndShowsTheTurnText()
    {
        Run("join Ann", "play", "start");
        // Before the middle drag the turn text is empty; after it the second "end" shows the
        // Player 1 text.
        Assert.Contains("turn: \n", Run("end"));
        Run("drag 2 10 0");
        // A horizontal middle drag of 10 turns the player by -20 degrees, which eulerAngles
        // reports as 340.
        Assert.Equal(340f, Find<PlayerController>().transform.rotation.eulerAngles.y, 2);
        Assert.Contains("turn: Player 1 turn", Run("end"));
    }
}

public class RuleTests : GameTest
{
    [Fact]
    public void Lobby_ASecondPlayerTakesPlaceTwoAndCameraTwo()
    {
        BootstrapNetworkManager.PlayerJoined("Ann");
        Run("join Bob");
        // Unlike the first lobby test, where two "join" commands leave the count at 1, a direct
        // PlayerJoined call followed by one "join" gives 2.
        Assert.Equal(2, MainMenuManager.GetLobbyCount());
        Assert.Contains("active camera: Camera 2;", Run("play"));
    }

    [Fact]
    public void Spawn_NoneOnARockNorPastTheTurnsSpawns()
    {
        Run("join Ann", "play", "start", "click 1 0");
        // Tile 1 0 is a rock, so the spawn click there leaves it empty.
        Assert.Null(TileAt(1, 0).GetOccupied());
        Run("click 2 2", "click 3 2", "click 4 2");
        // After pieces at 2 2 and 3 2, a third spawn click at 4 2 in the same turn places nothing.
        Assert.Null(TileAt(4, 2).GetOccupied());
        Run("click 2 2", "click 3 2", "wait 3", "click 2 2", "click 4 2");
        Assert.Null(TileAt(4, 2).GetOccupied());
    }

    [Fact]
    public void Spread_JoinsNeighboursBothWaysAndStopsAtItsMovementAndAtRocks()
    {
        Run("join Ann", "play", "start");
        // Row 3 is odd and shifted half a tile right, so its neighbours in rows 2 and 4 are at x 3
        // and 4 rather than 2 and 3.
        Assert.Equal(new[] { "Tile 2 3", "Tile 3 2", "Tile 3 4", "Tile 4 2", "Tile 4 3", "Tile 4 4" },
            TileAt(3, 3).GetTileSpread(1).Keys.Select(t => t.name).OrderBy(n => n));
        Assert.All(TileAt(3, 3).GetTileSpread(1).Values, left => Assert.Equal(0, left));
        // Values are the movement left on arrival: one step from 3 3 with 2 movement leaves 1, and
        // two steps to 2 2 leaves 0.
        Assert.Equal(1, TileAt(3, 3).GetTileSpread(2)[TileAt(2, 3)]);
        Assert.Equal(0, TileAt(3, 3).GetTileSpread(2)[TileAt(2, 2)]);
        var far = TileAt(3, 3).GetTileSpread(20);
        // Even with 20 movement the spread never includes rocks, the start tile itself, or tile 0
        // 3.
        Assert.DoesNotContain(far.Keys, t => t.GetType() == Tile.TileType.ROCK || t.name == "Tile 0 3" || t == TileAt(3, 3));
    }

    [Fact]
    public void OrbitCamera_HoldsTheVerticalAngleAndWrapsTheHorizontal()
    {
        Run("join Ann", "play", "drag 1 -32 -100");
        // orbitAngles is private, so it is read through reflection; x holds the vertical angle and
        // y the horizontal one.
        Vector2 angles = (Vector2)typeof(OrbitCamera).GetField("orbitAngles", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Find<OrbitCamera>());
        Assert.Equal(60f, angles.x, 3);
        // A horizontal drag of -32 gives -90 degrees, which is stored as 270 rather than as a
        // negative angle.
        Assert.Equal(270f, angles.y, 3);
        Run("drag 1 0 100");
        // eulerAngles gives angles from 0 to 360, so 360 is subtracted to read the pitch of -30
        // degrees.
        Assert.Equal(-30f, Camera.main.transform.rotation.eulerAngles.x - 360f, 2);
    }
}
