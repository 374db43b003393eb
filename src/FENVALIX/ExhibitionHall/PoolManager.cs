/*
 * Keeps inactive GameObjects in per-name stacks so that prefabs loaded from Resources are reused
 * rather than re-instantiated. LoadItem keys each prefab by the file name of its path and renames
 * new instances to that key. UnLoadItem finds the stack again through the object's name, so an
 * object whose name is not a key is deactivated and reparented but pooled nowhere. The release
 * methods destroy only objects currently sitting in a stack.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace FENVALIX.ExhibitionHall
{
    public class PoolManager : MonoSingleton<PoolManager>
    {
        private Dictionary<string, Stack<GameObject>> poolDictionary = new Dictionary<string, Stack<GameObject>>();

        public T LoadItem<T>(string prefabName)
        {
            string name = Path.GetFileName(prefabName);
            if (!poolDictionary.TryGetValue(name, out Stack<GameObject> pool))
            {
                pool = new Stack<GameObject>();
                poolDictionary.Add(name, pool);
            }
            if (pool.Count <= 0)
            {
                // An empty stack gets one fresh instance, so the pool grows only on demand;
                // "UI/Cards/Card" pools under "Card".
                GameObject tempItem = (GameObject)Instantiate(Resources.Load(prefabName));
                tempItem.name = name;
                pool.Push(tempItem);
            }
            GameObject item = pool.Pop();
            item.SetActive(true);
            return item.GetComponent<T>();
        }

        public void UnLoadItem(GameObject obj, bool isWorldPosStays = true)
        {
            if (obj == null)
            {
                return;
            }
            string name = obj.name;
            obj.SetActive(false);
            obj.transform.SetParent(transform, isWorldPosStays);
            obj.transform.localPosition = Vector3.zero;
            if (poolDictionary.TryGetValue(name, out Stack<GameObject> pool))
            {
                pool.Push(obj);
            }
        }

        public int ItemCount(string name)
        {
            // Throws KeyNotFoundException for a name never loaded or already released.
            return poolDictionary[name].Count;
        }

        public int TypePool()
        {
            return poolDictionary.Count;
        }

        public void ReleaseItem(string itemName)
        {
            Stack<GameObject> itemStack = poolDictionary[itemName];
            while (itemStack.Count > 0)
            {
                Destroy(itemStack.Pop());
            }
            poolDictionary.Remove(itemName);
        }

        public void ReleaseAll()
        {
            foreach (var item in poolDictionary)
            {
                while (item.Value.Count > 0)
                {
                    Destroy(item.Value.Pop());
                }
            }
            poolDictionary.Clear();
        }
    }
}
