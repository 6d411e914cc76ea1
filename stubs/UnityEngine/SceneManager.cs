// Stand-in for UnityEngine.SceneManagement (Unity's scene loading): scenes are built by the host's scene builder.
using System;
using UnityEngine;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public float progress;
        public bool isDone;
        public bool allowSceneActivation = true;
        internal string sceneName;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single,
        Additive
    }

    public static class SceneManager
    {
        public static Action<string> sceneBuilder;

        /// <summary>
        /// The old root objects are destroyed and the builder runs before this returns, unlike
        /// Unity, which finishes the load in the next frame.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Switch(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        /// <summary>
        /// The mode argument is ignored.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            AsyncOperation op = new AsyncOperation();
            op.sceneName = sceneName;
            op.progress = 0.9f;
            PlayerLoop.sceneLoads.Add(op);
            return op;
        }

        internal static void Switch(string sceneName)
        {
            foreach (GameObject go in PlayerLoop.objects.ToArray())
            {
                if (!go.destroyed && ReferenceEquals(go.transform.parentTransform, null) && !go.keepOnLoad)
                    PlayerLoop.DestroyNow(go);
            }
            if (sceneBuilder != null)
                sceneBuilder(sceneName);
        }
    }
}
