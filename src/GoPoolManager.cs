/*
 * Keeps one pool per prefab reference so instances are reused instead of instantiated again. Spawn
 * finds the prefab's pool, or creates one on first use. It takes an idle instance or a new copy,
 * activates it and detaches it from its parent. The despawn methods deactivate instances, parent
 * them under recycleBinTransform and return them to the idle stack. Each pool also tracks its live
 * instances in a list, and Despawn checks that list.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 简易对象池（适应资源复用，例如子弹）
/// 所有被对象池管理的对象，都直接放在RecycleBin下，请勿放在场景中
/// </summary>
public class GoPoolManager
{

    private List<ObjectPool> m_Pools = new List<ObjectPool>();
    private List<GameObject> m_Buffer = new List<GameObject>();

    /// <summary>
    /// 回收站
    /// </summary>
    private Transform recycleBinTransform;

    public GameObject Spawn(GameObject gameObject)
    {
        if (gameObject == null)
        {
            Debug.LogError("Error Unable Spawn null Object");
            return null;
        }
        else
        {
            GameObject temp = null;
            for (int i = 0, len = m_Pools.Count; i < len; ++i)
            {
                // Pools are matched by the prefab reference itself, not by name.
                if (m_Pools[i].gameObject == gameObject)
                {
                    temp = m_Pools[i].Get();
                    break;
                }
            }

            if (temp == null)
            {
                ObjectPool tempPool = new ObjectPool(gameObject);
                m_Pools.Add(tempPool);
                temp = tempPool.Get();
            }

            // Reused and new instances alike end up active at the scene root.
            temp.SetActive(true);
            temp.transform.SetParent(null);

            return temp;
        }
    }

    public void Despawn(GameObject gameObject)
    {
        if (gameObject == null)
        {
            Debug.LogError("Error Unable Despawn null Object");
        }
        else
        {
            bool found = false;
            for (int i = 0, len = m_Pools.Count; i < len; ++i)
            {
                // Despawn takes a spawned instance, not the prefab. An instance already despawned
                // is no longer in any live list, so a second Despawn only logs an error.
                if (m_Pools[i].Check(gameObject))
                {
                    found = true;
                    DespawnAndReset(m_Pools[i], gameObject);
                }
            }

            if (found == false)
            {
                Debug.LogError("Unknown Despawn Object");
            }
        }
    }
    public void DespawnAll(GameObject gameObject)
    {
        if (gameObject == null)
        {
            Debug.LogError("Error Unable Despawn null Object");
        }
        else
        {
            for (int i = 0, len = m_Pools.Count; i < len; ++i)
            {
                if (m_Pools[i].gameObject == gameObject)
                {
                    // The live list is copied into the shared m_Buffer first, because
                    // DespawnAndReset removes from that list and iterating it directly would fail
                    // on modification.
                    var items = m_Pools[i].GetSpawned(m_Buffer);
                    foreach (GameObject obj in items)
                    {
                        DespawnAndReset(m_Pools[i], obj);
                    }
                    // Only the first pool for this prefab is processed.
                    return;
                }
            }

            Debug.LogError("Unknown Despawn Object");
        }
    }
    public void DespawnEverything()
    {
        for (int i = 0, len = m_Pools.Count; i < len; ++i)
        {
            var items = m_Pools[i].GetSpawned(m_Buffer);
            foreach (GameObject obj in items)
            {
                DespawnAndReset(m_Pools[i], obj);
            }
        }
    }

    private void DespawnAndReset(ObjectPool pool, GameObject gameObject)
    {
        gameObject.SetActive(false);
        gameObject.transform.SetParent(recycleBinTransform);
        pool.Push(gameObject);
    }

    private class ObjectPool
    {
        private readonly GameObject _gameObject;
        private readonly Stack<GameObject> _objectPool;
        private readonly List<GameObject> _spawned;

        public GameObject gameObject
        {
            get { return _gameObject; }
        }

        public ObjectPool(GameObject gameObject)
        {
            _gameObject = gameObject;
            _objectPool = new Stack<GameObject>();
            _spawned = new List<GameObject>();
        }

        public GameObject Get()
        {
            // Idle instances are reused last in, first out, and a new copy is made only when the
            // stack is empty.
            GameObject gameObject = _objectPool.Count == 0 ? Create() : _objectPool.Pop();
            _spawned.Add(gameObject);
            return gameObject;
        }

        public GameObject Create()
        {

            return GameObject.Instantiate(_gameObject);
        }

        public void Push(GameObject obj)
        {
            // Moves the instance from the live list to the idle stack.
            _spawned.Remove(obj);
            _objectPool.Push(obj);
        }

        public bool Check(GameObject obj)
        {
            return _spawned.Contains(obj);
        }

        public List<GameObject> GetSpawned(List<GameObject> buffer)
        {
            buffer.Clear();
            foreach (var gameObject in _spawned)
            {
                buffer.Add(gameObject);
            }
            return buffer;
        }
    }
}
