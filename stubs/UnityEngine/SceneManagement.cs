// Stand-in for UnityEngine.SceneManagement: a scene is built by the builder that the host registered under its name,
// in place of a scene file; each object belongs to the scene that was loading (or last loaded) when it was made.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> loaded = new List<string>();
        static string loading;

        internal static string current => loading ?? loaded.LastOrDefault();

        public static void Register(string sceneName, Action build) => builders[sceneName] = build;

        public static void LoadScene(string sceneName)
        {
            string outer = loading;
            loading = sceneName;
            loaded.Add(sceneName);
            builders[sceneName]();
            loading = outer;
        }

        public static void UnloadSceneAsync(string sceneName)
        {
            loaded.Remove(sceneName);
            foreach (GameObject root in GameObject.all.Where(g => g.scene == sceneName && g.transform.parent == null).ToList())
            {
                Object.Destroy(root);
            }
        }
    }
}
