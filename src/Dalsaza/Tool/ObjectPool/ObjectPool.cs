using System.Collections.Generic;
using UnityEngine;

namespace Dalsaza.Tool.ObjectPool
{
    public interface ObjectPoolInterface
    {
        bool GetState();
        void Hide();
    }

    /// <summary>
    /// Reuses the hidden copies of a prefab under parent, and clones a new one only when all are in use.
    /// </summary>
    [System.Serializable]
    public class ObjectPool<T> where T : Component, ObjectPoolInterface
    {
        public T prefab;
        public Transform parent;
        List<T> items;

        public void Init()
        {
            items = new List<T>();
        }

        public T EmptyObject
        {
            get
            {
                foreach (T item in items)
                    if (!item.GetState()) return item;
                T clone = Object.Instantiate(prefab, parent);
                items.Add(clone);
                return clone;
            }
        }

        public void HideAll()
        {
            foreach (T item in items) item.Hide();
        }
    }
}
