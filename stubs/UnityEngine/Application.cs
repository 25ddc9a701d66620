// Stand-in for UnityEngine's Application (the engine is not available here): scene loads (done at
// the end of the frame by Engine), Quit (the host stops its loop), the platform.
using System;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Settable by the host (RuntimePlatform.Android for tilt steering).</summary>
        public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
        public static int targetFrameRate = -1;

        /// <summary>Loads the scene at the end of this frame.</summary>
        public static void LoadLevel(int index)
        {
            if (index < 0 || index >= Engine.sceneNames.Length) Debug.LogError("Level " + index + " couldn't be loaded.");
            else Engine.pendingLevel = index;
        }

        public static void LoadLevel(string name)
        {
            LoadLevel(Array.IndexOf(Engine.sceneNames, name));
        }

        public static void Quit()
        {
            Engine.quit = true;
            Engine.output("quit");
        }
    }
}
