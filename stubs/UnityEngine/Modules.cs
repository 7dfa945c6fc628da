// A plain stand-in for Unity's scene manager and UI module and for TextMeshPro, holding only what
// the scripts and the example call.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        /// <summary>The host's scenes by build index, each a method that builds its objects.</summary>
        public static readonly List<Action> scenes = new();
        static Scene active;

        public static Scene GetActiveScene() => active;

        /// <summary>Drops every object of the loaded scene and builds the scene anew.</summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            active.buildIndex = sceneBuildIndex;
            PlayerLoop.Load(scenes[sceneBuildIndex]);
        }
    }
}

namespace UnityEngine.UI
{
    /// <summary>Only imported: the host clicks for the buttons.</summary>
    public class Button
    {
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : UnityEngine.Component
    {
        public string text;
    }
}
