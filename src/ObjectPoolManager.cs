/*
 * Pools GameObjects by asset name: InstantiatePrefab finds or creates the CacheObject for a name
 * and returns an inactive instance made active, Dest parks an instance under the shared pool
 * object or destroys it, and DestAll or a delayed CheckDestPrefab destroys pooled instances. An
 * instance is recognised by its name, which is set to the asset name when it is created. It is
 * reused only while it is inactive and parented to poolGameObject, which is the state Dest leaves
 * it in. Awake and Initialize must run before the static pool calls.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ObjectPoolManager : ProjectBehaviour
{

    /// <summary>
    /// Keeps every instance ever made for one asset name, whether active or parked, and can be used
    /// only after Init.
    /// </summary>
    public class CacheObject
    {
        public string prefabName;
        List<GameObject> objects;

        public CacheObject()
        {
        }

        public void Init(string pref)
        {
            objects = new List<GameObject>();
            prefabName = pref;
        }

        public GameObject GetObject()
        {
            GameObject obj = null;
            foreach (var it in objects)
            {
                // An instance destroyed outside the pool is logged and skipped on each call, but
                // it stays in the list.
                if (it == null)
                {
                    Debug.LogError("ObjectPoolError : " + prefabName + " instans illegal destroy");
                    continue;
                }
                else if (it.activeSelf)
                {
                    continue;
                }
                else if (it.transform.parent != ObjectPoolManager.inst.poolGameObject.transform)
                {
                    continue;
                }
                obj = it;
                break;
            }

            if (obj == null)    // Inst
            {
                // The instance is made from the loaded asset and renamed so Dest can find its pool
                // through obj.name; if the load fails, null is returned and nothing is added.
                var prefObj = AssetUtil.GetAssetBundle(prefabName) as GameObject;
                if (prefObj == null)
                {
                    Debug.LogError("ObjectPoolError : " + prefabName + " is not loaded");
                    return null;
                }
                obj = (GameObject)GameObject.Instantiate(prefObj);
                obj.name = prefabName;
                ProjectUtil.ResetShader(obj.transform);
                obj.SetActive(false);
                objects.Add(obj);
            }
            return obj;
        }

        public void DestAll()
        {
            foreach (var g in objects)
            {
                GameObject.Destroy(g);
            }
        }
    }




    private static ObjectPoolManager inst;
    [NonSerialized]
    public GameObject poolGameObject;
    public Dictionary<string, CacheObject> poolTable;

    void Awake()
    {
        inst = this;
    }

    public override void Initialize()
    {
        poolGameObject = new GameObject();
        poolGameObject.name = "PoolGameObjects";
        poolTable = new Dictionary<string, CacheObject>();
    }

    public static ObjectPoolManager GetInstance()
    {
        return inst;
    }

    public static GameObject InstantiatePrefab(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return null;
        }

        GameObject obj = null;
        CacheObject c = null;
        if (inst.poolTable.ContainsKey(prefabName))
        {
            c = inst.poolTable[prefabName];
        }
        else
        {
            c = new CacheObject();
            c.Init(prefabName);
            inst.poolTable.Add(prefabName, c);
        }
        obj = c.GetObject();

        if (obj != null)
        {
            obj.SetActive(true);
        }
        return obj;
    }

    /// <summary>
    ///  とりあえずの削除 動的生成対策
    /// </summary>
    /// <param name="obj"></param>
    public static void Dest(GameObject obj)
    {
        if (obj == null)
        {
            return;
        }
        // Objects not created by the pool, or renamed since, are destroyed instead of parked.
        if (inst.poolTable.ContainsKey(obj.name))
        {
            obj.SetActive(false);
            // Transform and layer are reset so the next user gets an instance in a neutral state
            // under the pool object.
            obj.transform.SetParent(inst.poolGameObject.transform, false);
            obj.transform.position = Vector3.zero;
            obj.transform.rotation = Quaternion.identity;
            obj.transform.localScale = Vector3.one;
            if (obj.layer != AuthManager.DEFAULT_LAYER)
            {
                ProjectUtil.SetLayer(obj, AuthManager.DEFAULT_LAYER);
            }
        }
        else
        {
            GameObject.Destroy(obj);
        }
    }

    /// <summary>
    /// 現在実施されているオブジェクト数がアセット数と合わなくなる状況があるので
    /// 現状はアセットが破棄されているかチェックして残りを破棄を行う
    /// 実はこの時にはもう存在しない状況もあるので、次のフレームで存在を確認して消すようにする
    /// </summary>
    public static void CheckDestPrefab(string prefabName)
    {
        inst.CheckDestUnloadedObject(prefabName);
    }
    private void CheckDestUnloadedObject(string prefabName)
    {
        StartCoroutine(CheckDestUnloadedObjectInternal(prefabName));
    }
    /// <summary>
    /// Waits one frame before checking, then drops the whole pool for the name, active instances
    /// included, if the asset can no longer be fetched.
    /// </summary>
    private IEnumerator CheckDestUnloadedObjectInternal(string prefabName)
    {
        // 1フレーム待機
        yield return null;

        if (inst.poolTable.ContainsKey(prefabName))
        {
            // アセットが無い状況なら参照が消えているハズ
            if (AssetUtil.GetAssetBundle(prefabName) == null)
            {
                // 生成オブジェクトと元になるアセットは実はリンクしていない
                inst.poolTable[prefabName].DestAll();
                inst.poolTable.Remove(prefabName);
            }
        }
    }
    
    public static void DestAll()
    {
        foreach (var it in inst.poolTable.Values)
        {
            if (it == null)
            {
                continue;
            }
            it.DestAll();
        }
        // Clearing the table means later requests rebuild their pools from scratch.
        inst.poolTable.Clear();
    }
}
