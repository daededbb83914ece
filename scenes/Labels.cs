// The labels of a scene ("Skyscraper" and the close-ups): the container that the settings manager switches on and off.
using UnityEngine;

namespace Scenes
{
    public static class Labels
    {
        /// <summary>The scene's "Labels" container, made on first use; inactive until the settings manager's Start
        /// shows it (labels on).</summary>
        static GameObject container;

        public static GameObject Container()
        {
            if (container != null) return container; // destroyed with its scene
            container = new GameObject("Labels");
            container.SetActive(false);
            return container;
        }
    }
}
