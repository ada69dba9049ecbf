/*
 * Keeps the lobby's player names and this player's lobby number in static fields, which Awake
 * resets on each menu load while storing the menu instance. Joining passes the name on to
 * BootstrapNetworkManager, and adding a player appends it to the list and redraws the text.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    private static MainMenuManager instance;
    // The lobby and this player's place in it outlive the menu scene.
    private static readonly List<string> players = new List<string>();
    private static int lobbyCount;
    private static PlayerController playerController;

    [SerializeField] private TextMeshProUGUI playerListText;

    private void Awake()
    {
        instance = this;
        players.Clear();
        lobbyCount = 0;
    }

    // Called by the menu's name field.
    public void JoinLobby(string playerName)
    {
        // Set only once per Awake: with two names already listed, the first join records 3 and
        // later joins keep it.
        if (lobbyCount == 0)
        {
            lobbyCount = players.Count + 1;
        }
        BootstrapNetworkManager.PlayerJoined(playerName);
    }

    // Called by the menu's start button.
    public void StartGame()
    {
        BootstrapNetworkManager.ChangeNetworkScene("Game", new[] { "MainMenu" });
    }

    public static void AddPlayerToList(string playerName)
    {
        players.Add(playerName);
        // Needs a menu's Awake to have run first, since it writes through the stored instance.
        instance.playerListText.SetText(string.Join("\n", players));
    }

    public static int GetLobbyCount()
    {
        return lobbyCount;
    }

    public static void SetPlayerController(PlayerController controller)
    {
        playerController = controller;
    }
}
