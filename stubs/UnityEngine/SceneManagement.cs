// Stand-in for the Unity engine's scene manager: a scene is the code that builds it, registered under a name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;
        internal static string requested;

        public static void AddScene(string sceneName, Action build) => builders[sceneName] = build;

        public static Scene GetActiveScene() => new Scene { name = active };

        // Clears the scene and builds it again: at once between frames, at the frame's end during one.
        public static void LoadScene(string sceneName)
        {
            requested = sceneName;
            if (!Engine.inFrame) Load();
        }

        internal static void Load()
        {
            Engine.Clear();
            active = requested;
            requested = null;
            builders[active]();
        }
    }
}
