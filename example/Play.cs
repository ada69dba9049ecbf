// The engine's part of the start: runs a command line as the player's action, then a frame, and tells what the screen shows.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Play
{
    public const float FrameTime = 1f / 32f;

    static readonly Dictionary<string, int> Arguments = new Dictionary<string, int>
    {
        ["join"] = 1, ["play"] = 0, ["start"] = 0, ["draw"] = 0, ["hand"] = 0, ["hover"] = 0, ["leave"] = 0,
        ["click"] = 2, ["end"] = 0, ["wait"] = 1, ["keys"] = 2, ["drag"] = 3, ["scroll"] = 1
    };

    public static string Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (words.Length == 0)
        {
            return "";
        }
        if (!Arguments.TryGetValue(words[0], out int count))
        {
            return $"unknown command: {words[0]}\n";
        }
        if (words.Length <= count)
        {
            return $"{words[0]}: missing argument\n";
        }
        string said;
        try
        {
            said = Act(words, i => float.Parse(words[i], CultureInfo.InvariantCulture));
        }
        catch (FormatException)
        {
            return $"{words[0]}: not a number\n";
        }
        if (said != null)
        {
            return said + "\n";
        }
        Engine.Frame(FrameTime);
        return Screen();
    }

    static string Act(string[] words, Func<int, float> number)
    {
        MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        Inventory hand = Object.FindObjectOfType<Inventory>();
        if (words[0] == "join" || words[0] == "play" ? menu == null : player == null && words[0] != "wait")
        {
            return $"{words[0]}: not on this screen";
        }
        switch (words[0])
        {
            case "join": menu.JoinLobby(words[1]); break;
            case "play": menu.StartGame(); break;
            case "start": player.start_button.onClick.Invoke(); break;
            case "draw": player.drawCard_button.onClick.Invoke(); break;
            case "hand": hand.GetComponent<Button>().onClick.Invoke(); break;
            case "hover": hand.gameObject.SendMessage("OnMouseEnter"); break;
            case "leave": hand.gameObject.SendMessage("OnMouseExit"); break;
            case "end": GameManager.EndTurn(); break;
            case "wait":
                for (float waited = 0f; waited < number(1); waited += FrameTime)
                {
                    Engine.Frame(FrameTime);
                }
                break;
            case "keys":
                Input.SetAxis("Horizontal", number(1));
                Input.SetAxis("Vertical", number(2));
                break;
            case "scroll": Input.mouseScrollDelta = new Vector2(0f, number(1)); break;
            case "drag":
                int button = (int)number(1);
                Input.SetMouseButton(button, true);
                Input.SetAxis("Mouse X", number(2));
                Input.SetAxis("Mouse Y", number(3));
                Engine.Frame(FrameTime);
                Input.SetMouseButton(button, false);
                break;
            case "click":
                Tile tile = Object.FindObjectsOfType<Tile>().FirstOrDefault(t => t.name == $"Tile {number(1)} {number(2)}");
                if (tile == null)
                {
                    return "click: no tile there";
                }
                (tile.GetOccupied() != null ? tile.GetOccupied() : tile.gameObject).SendMessage("OnMouseDown");
                Collide();
                break;
        }
        return null;
    }

    // The engine's physics: a pushed piece hits the piece nearest to it, and stops.
    static void Collide()
    {
        foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>().Where(b => b.velocity.magnitude > 0f))
        {
            GamePiece hit = Object.FindObjectsOfType<GamePiece>().Where(p => p.gameObject != body.gameObject)
                .OrderBy(p => Vector3.Distance(p.transform.position, body.transform.position)).First();
            body.gameObject.SendMessage("OnCollisionEnter", new Collision { relativeVelocity = body.velocity, gameObject = hit.gameObject });
            body.velocity = Vector3.zero;
        }
    }

    // What the screen shows: the lobby or the turn text, the board, the hand and the cameras.
    public static string Screen()
    {
        StringBuilder screen = new StringBuilder();
        MainMenuManager menu = Object.FindObjectOfType<MainMenuManager>();
        if (menu != null)
        {
            screen.AppendLine("lobby: " + menu.GetComponentInChildren<TMPro.TextMeshProUGUI>().text?.Replace("\n", ", "));
        }
        PlayerController player = Object.FindObjectOfType<PlayerController>();
        if (player == null)
        {
            return screen.ToString();
        }
        screen.AppendLine("turn: " + player.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
        Dictionary<string, Tile> tiles = Object.FindObjectsOfType<Tile>().ToDictionary(t => t.name);
        int size = (int)Math.Sqrt(tiles.Count);
        for (int z = size - 1; z >= 0; z--)
        {
            screen.Append(z % 2 == 1 ? $"{z}  " : $"{z} ");
            for (int x = 0; x < size; x++)
            {
                Tile tile = tiles[$"Tile {x} {z}"];
                screen.Append(tile.GetOccupied() != null ? "P " : tile.transform.Find("Highlight").gameObject.activeSelf ? "* "
                    : tile.GetType() == Tile.TileType.ROCK ? "# " : ". ");
            }
            screen.AppendLine();
        }
        if (size > 0)
        {
            screen.AppendLine("  " + string.Join(" ", Enumerable.Range(0, size)) + "   (# rock, . plain, P piece, * highlight)");
        }
        Transform hand = Object.FindObjectOfType<Inventory>().transform;
        IEnumerable<string> cards = Enumerable.Range(0, hand.childCount).Select(i => hand.GetChild(i).GetComponent<Card>().scriptableItem.itemName);
        screen.AppendLine($"hand at {hand.position}: [{string.Join(", ", cards)}]");
        string active = string.Join(", ", Object.FindObjectsOfType<Camera>().Where(c => c.gameObject.tag != "MainCamera").Select(c => c.name));
        screen.AppendLine($"active camera: {active}; main camera at {Camera.main.transform.position}");
        return screen.ToString();
    }
}
