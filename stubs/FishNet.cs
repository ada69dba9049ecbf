// Stand-in for FishNet, run as host: one process is the server and its one client. RPC attributes are markers,
// so a ServerRpc or ObserversRpc call runs in place; spawning hands an object to its owner and starts it as a client.
using System;
using System.Collections.Generic;
using FishNet.Connection;
using FishNet.Managing.Scened;
using FishNet.Managing.Server;
using UnityEngine;

namespace FishNet
{
    public static class InstanceFinder
    {
        public static bool IsServer => true;
        public static ServerManager ServerManager { get; } = new ServerManager();
        public static SceneManager SceneManager { get; } = new SceneManager();
    }
}

namespace FishNet.Connection
{
    public class NetworkConnection
    {
    }
}

namespace FishNet.Transporting
{
    // Here so that the namespace the scripts import exists.
    public enum Channel
    {
        Reliable,
        Unreliable
    }
}

namespace FishNet.Managing.Server
{
    public class ServerManager
    {
        public Dictionary<int, NetworkConnection> Clients { get; } = new Dictionary<int, NetworkConnection> { [0] = new NetworkConnection() };

        public void Spawn(GameObject go, NetworkConnection ownerConnection = null)
        {
            foreach (Object.NetworkBehaviour behaviour in go.GetComponents<Object.NetworkBehaviour>())
            {
                behaviour.owner = ownerConnection;
                behaviour.OnStartClient();
            }
        }
    }
}

namespace FishNet.Managing.Scened
{
    public class SceneLoadData
    {
        public string SceneName;
        public SceneLoadData(string sceneName) => SceneName = sceneName;
    }

    public class SceneManager
    {
        // The host is the one client, so the scene loads once for all the connections.
        public void LoadConnectionScenes(NetworkConnection[] connections, SceneLoadData sceneLoadData) =>
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneLoadData.SceneName);
    }
}

namespace FishNet.Object
{
    [AttributeUsage(AttributeTargets.Method)]
    public class ServerRpcAttribute : Attribute
    {
        public bool RequireOwnership { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ObserversRpcAttribute : Attribute
    {
    }

    public class NetworkBehaviour : MonoBehaviour
    {
        internal NetworkConnection owner;
        public bool IsOwner => owner != null;
        public ServerManager ServerManager => InstanceFinder.ServerManager;
        public SceneManager SceneManager => InstanceFinder.SceneManager;
        public virtual void Awake() { }
        public virtual void OnStartClient() { }
        public void Spawn(GameObject go, NetworkConnection ownerConnection = null) => ServerManager.Spawn(go, ownerConnection);
    }
}

namespace FishNet.Object.Synchronizing
{
    public class SyncTypeSettings
    {
        public SyncTypeSettings(float sendRate) { }
    }

    // Raises OnChange on each change of Value.
    public class SyncVar<T>
    {
        public delegate void OnChanged(T prev, T next, bool asServer);
        public event OnChanged OnChange;
        T value;

        public SyncVar(T initialValue) => value = initialValue;
        public SyncVar(SyncTypeSettings settings) { }

        public T Value
        {
            get => value;
            set
            {
                T prev = this.value;
                this.value = value;
                if (!EqualityComparer<T>.Default.Equals(prev, value))
                {
                    OnChange?.Invoke(prev, value, true);
                }
            }
        }
    }
}
