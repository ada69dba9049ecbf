/*
 * Exposes static calls that route scene changes, spawning, turn switching and player-join notices
 * through one networked behaviour. Every static method uses the instance stored in Awake, so such
 * an object must have awoken first; if several exist, the last to wake is used. Join notices and
 * scene closing go from a client to the server by ServerRpc, then to all observers by
 * ObserversRpc, which add the name to the menu list or unload each named scene locally.
 */
using System.Linq;
using FishNet.Connection;
using FishNet.Managing;
using FishNet.Managing.Scened;
using FishNet.Object;
using FishNet.Object.Synchronizing;
using UnityEngine;
using UnityEngine.SceneManagement;


public class BootstrapNetworkManager : NetworkBehaviour
{
    private static BootstrapNetworkManager instance;
    public readonly SyncVar<int> turnIndex = new SyncVar<int>(1);

    public override void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Closing is sent as an RPC before the load, then the new scene is loaded for every client
    /// connection the server manager currently knows.
    /// </summary>
    public static void ChangeNetworkScene(string sceneName, string[] scenesToClose) {
        instance.CloseScenes(scenesToClose);
        SceneLoadData scene = new(sceneName);
        NetworkConnection[] connections = instance.ServerManager.Clients.Values.ToArray();
        instance.SceneManager.LoadConnectionScenes(connections, scene);
    }

    public static void SpawnObj(GameObject obj) {
        instance.Spawn(obj, null);
        obj.SetActive(true);
    }

    public static int getTurn() {
        Debug.Log(string.Format("Turn: {0}",instance.turnIndex.Value));
        return instance.turnIndex.Value;
    }

    public static void PlayerJoined(string playerName) {
        Debug.Log("PLAYERJOINEDMSG");
        instance.PlayerJoinedServerMsg(playerName);
    }

    public static void TakeTurn() {
        Debug.Log("Called! ");
        Debug.Log("Called! from:");

        // The SyncVar starts at 1 and toggles: a current value of 2 gives 1, and any other value
        // gives 2.
        int newTurnIndex = 2;

        if (instance.turnIndex.Value == 2) {
            newTurnIndex = 1;
        }

        instance.turnIndex.Value = newTurnIndex;

        instance.TurnRPC();
    }

    [ServerRpc(RequireOwnership = false)]
    private void TurnRPC() {

    }

    [ServerRpc(RequireOwnership = false)]
    private void PlayerJoinedServerMsg(string playerName) {
        Debug.Log("Server Joined Message");
        PlayerJoinedObserverMsg(playerName);
    }

    [ObserversRpc]
    private void PlayerJoinedObserverMsg(string playerName) {
        Debug.Log("OBServer Joined Message");
        MainMenuManager.AddPlayerToList(playerName);
    }

    [ServerRpc(RequireOwnership = false)]
    private void CloseScenes(string[] scenesToClose) {
        CloseScenesObserver(scenesToClose);
    }

    [ObserversRpc]
    private void CloseScenesObserver(string[] scenesToClose) {
        foreach (string s in scenesToClose) {
            UnityEngine.SceneManagement.SceneManager.UnloadSceneAsync(s);
        }
    }
}
