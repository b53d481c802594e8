// Stand-in for Unity's UI and scene loading: only what the game calls.
using System;

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        private float fill = 1f;
        public Sprite sprite;
        public Sprite overrideSprite;
        public Color color = Color.white;

        /// <summary>
        /// Clamped to 0..1, as Unity does.
        /// </summary>
        public float fillAmount
        {
            get { return fill; }
            set { fill = Mathf.Clamp01(value); }
        }
    }

    public class Text : Behaviour
    {
        public string text;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// Set by the host: builds the scene of the given build index.
        /// </summary>
        public static Action<int> sceneBuilder;

        /// <summary>
        /// Drops every object not kept by DontDestroyOnLoad, then builds the scene.
        /// </summary>
        public static void LoadScene(int sceneBuildIndex)
        {
            foreach (GameObject gameObject in GameObject.all.ToArray())
            {
                if (!gameObject.kept)
                {
                    Object.Destroy(gameObject);
                }
            }
            sceneBuilder(sceneBuildIndex);
        }
    }
}
