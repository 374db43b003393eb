/*
 * On start, loads one GameObject named by assetToLoad through the assigned loader and instantiates
 * it, then instantiates every GameObject the loader returns.
 */
using UnityEngine;
namespace FENVALIX.Common.Demo
{

    public class ReferenceLoaderDemo : MonoBehaviour
    {
        [SerializeField]
        private ReferenceLoader loader;
        [SerializeField]
        private string assetToLoad = "";

        void Start()
        {
            var obj = loader.LoadAsset<GameObject>(assetToLoad);
            Debug.Log($"{Instantiate(obj).name} loaded!");

            var objs = loader.LoadAllAssets<GameObject>();

            foreach (var o in objs)
            {
                // Each copy lands at a random point on a sphere of radius 5 around the origin, so
                // the copies don't all overlap.
                Debug.Log($"{Instantiate(o, Random.onUnitSphere * 5, Quaternion.identity).name} loaded!");
            }
        }
    }
}
