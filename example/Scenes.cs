// The engine's part of the start: builds the scenes as their scene files would, serialized fields set as a scene file sets them.
using System;
using System.Reflection;
using FishNet;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public static class Scenes
{
    // Registers each scene's builder, then opens the bootstrap and the menu.
    public static void Start()
    {
        SceneManager.Register("Bootstrap", Bootstrap);
        SceneManager.Register("MainMenu", MainMenu);
        SceneManager.Register("Game", Game);
        SceneManager.LoadScene("Bootstrap");
        SceneManager.LoadScene("MainMenu");
    }

    // Closes every scene, so that the next Start builds them afresh.
    public static void Close()
    {
        foreach (string scene in new[] { "Game", "MainMenu", "Bootstrap" })
        {
            SceneManager.UnloadSceneAsync(scene);
        }
    }

    static void Bootstrap()
    {
        Make("NetworkManager", null, typeof(BootstrapNetworkManager)).SetActive(true);
    }

    static void MainMenu()
    {
        GameObject menu = Make("MainMenu", null, typeof(MainMenuManager));
        Set(menu.GetComponent<MainMenuManager>(), "playerListText", Make("PlayerList", menu, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        menu.SetActive(true);
    }

    static void Game()
    {
        GameObject tile = Make("Tile", null, typeof(Tile));
        GameObject highlight = Make("Highlight", tile);
        highlight.SetActive(false);
        Set(tile.GetComponent<Tile>(), "highlight", highlight);
        Set(tile.GetComponent<Tile>(), "piecePrefab", Make("Piece", null, typeof(GamePiece), typeof(Animator), typeof(Rigidbody), typeof(CharacterController)));
        GameObject board = Make("Board", null, typeof(Board));
        Set(board.GetComponent<Board>(), "_tilePrefab", tile);
        Set(board.GetComponent<Board>(), "input", new Vector3(-3.5f, 0f, -3f));
        Set(board.GetComponent<Board>(), "_scaleFactor", 1);
        board.SetActive(true);

        Make("GameManager", null, typeof(GameManager)).SetActive(true);
        GameObject deck = Make("Deck", null, typeof(Deck));
        Set(deck.GetComponent<Deck>(), "BlankCard", Make("Card", null, typeof(Card)));
        deck.SetActive(true);

        GameObject focus = Make("FocusPoint", null);
        focus.tag = "FocusPoint";
        focus.SetActive(true);
        GameObject mainCamera = Make("Main Camera", null, typeof(Camera), typeof(OrbitCamera));
        mainCamera.tag = "MainCamera";
        mainCamera.SetActive(true);
        GameObject cameraSwitch = Make("CameraSwitch", null, typeof(CameraSwitch));
        Set(cameraSwitch.GetComponent<CameraSwitch>(), "cam1", Make("Camera 1", null, typeof(Camera)));
        Set(cameraSwitch.GetComponent<CameraSwitch>(), "cam2", Make("Camera 2", null, typeof(Camera)));
        cameraSwitch.SetActive(true);

        GameObject player = Make("Player", null, typeof(PlayerController), typeof(CharacterController));
        GameObject canvas = Make("Canvas", player, typeof(Canvas));
        PlayerController controller = player.GetComponent<PlayerController>();
        Set(controller, "turn_text", Make("TurnText", canvas, typeof(TextMeshProUGUI)).GetComponent<TextMeshProUGUI>());
        controller.exit_button = Make("ExitButton", canvas, typeof(Button)).GetComponent<Button>();
        controller.start_button = Make("StartButton", canvas, typeof(Button)).GetComponent<Button>();
        controller.drawCard_button = Make("DrawButton", canvas, typeof(Button)).GetComponent<Button>();
        Make("Hand", canvas, typeof(Button), typeof(Inventory));
        player.transform.position = new Vector3(0f, 6f, -8f);
        player.SetActive(true);
        InstanceFinder.ServerManager.Spawn(player, InstanceFinder.ServerManager.Clients[0]);
    }

    // A root is made inactive (a prefab stays so), a child under its parent, so that fields are set before Awake.
    static GameObject Make(string name, GameObject parent, params Type[] components)
    {
        GameObject made = new GameObject(name);
        if (parent == null)
        {
            made.SetActive(false);
        }
        else
        {
            made.transform.SetParent(parent.transform);
        }
        foreach (Type component in components)
        {
            made.AddComponent(component);
        }
        return made;
    }

    static void Set(Component component, string field, object value)
    {
        component.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).SetValue(component, value);
    }
}
