/*
 * A ScriptableObject that hands out assets stored in two parallel serialized arrays, one of paths
 * and one of objects. LoadAsset matches an id against the path strings exactly and caches each hit
 * in a dictionary. LoadAllAssets returns every stored object whose runtime type equals the
 * requested one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FENVALIX.Common
{
    [CreateAssetMenu(fileName = "ReferenceLoader", menuName = "FENVALIX/Common/ReferenceLoader/Create", order = 100)]
    public class ReferenceLoader : ScriptableObject
    {
        [SerializeField]
        private string[] folderPaths;
        [SerializeField]
        private string[] excludedPaths;
        [SerializeField]
        private string filter = "t:ScriptableObject";

        [SerializeField, Tooltip("The \"path\" that will be use as part of the input")]
        private string resourcePath = "";

        #region Generated
        [SerializeField]
        private string[] refAssetPaths;
        [SerializeField]
        private UnityEngine.Object[] refAssetObjects;

        /// <summary>
        /// Unity does not serialize this dictionary, so it starts empty each session and fills as
        /// lookups succeed.
        /// </summary>
        private Dictionary<string, UnityEngine.Object> refAssets = new Dictionary<string, UnityEngine.Object>();
        #endregion
        /// <summary>
        /// Find asset by search query.
        /// </summary>
        /// <param name="id">e.g. prefab</param>
        /// <returns>UnityEngine.Object or null</returns>
        public T LoadAsset<T>(string id) where T : UnityEngine.Object
        {
            UnityEngine.Object asset = null;
            if (refAssets.TryGetValue(id, out asset))
            {
                // A cached object of another type yields null through the as cast.
                return asset as T;
            }

            // This is a linear scan in which refAssetPaths[i] must describe refAssetObjects[i].
            // Both arrays therefore need the same order and length.
            for (int i = 0; i < refAssetPaths.Length; i++)
            {
                if (refAssetPaths[i] == id)
                {
                    refAssets.Add(refAssetPaths[i], refAssetObjects[i]);
                    return refAssetObjects[i] as T;
                }
            }

            Debug.LogWarning("ReferenceLoader: Unable to find reference asset: " + id);
            return default(T);
        }

        public IEnumerable<T> LoadAllAssets<T>() where T : UnityEngine.Object
        {
            List<T> all = new List<T>();
            for (int i = 0; i < refAssetPaths.Length; i++)
            {
                // This is an exact type comparison, so asking for a base class returns none of its
                // subclasses' assets. Every entry must be non-null, since GetType is called on it.
                if (refAssetObjects[i].GetType() == typeof(T))
                {
                    all.Add(refAssetObjects[i] as T);
                }
            }
            return all;
        }
    }
}
