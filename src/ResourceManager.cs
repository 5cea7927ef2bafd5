/*
 * Caches Resources assets by path and serves them synchronously, through coroutines, or as new
 * instances. Each path gets one AssetData entry on its first request, and every request raises
 * that entry's RefCount. AssetData keeps the loaded object and loads it on demand with
 * Resources.Load or Resources.LoadAsync. The coroutine variants run on the CtripManager singleton
 * and call back with the object. The AndInstantiate methods hand callers a clone of the cached
 * asset instead of the asset itself.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class ResourceManager : Singleton<ResourceManager>
{
    /// <summary>
    /// One cache entry: Path is the Resources path, and Obj is the loaded asset once a load has
    /// succeeded.
    /// </summary>
    public class AssetData
    {
        public string Path
        {
            get;
            set;
        }

        public UnityEngine.Object Obj
        {
            get;
            private set;
        }

        /// <summary>
        /// Loaded state depends only on Obj being non-null, so a path that failed to load is tried
        /// again on the next request.
        /// </summary>
        bool IsOk
        {
            get
            {
                return Obj != null;
            }
        }

        public int RefCount
        {
            get;
            set;
        }

        /// <summary>
        /// Exceptions from Resources.Load are logged and not rethrown, and Obj keeps its previous
        /// value.
        /// </summary>
        void ResourceLoad()
        {
            try
            {
                if (!IsOk)
                {
                    Obj = Resources.Load(Path);
                }
            }
            catch (Exception e)
            {
                Debug.Log("ResourceLoad Error!" + e.Message);
            }
        }

        public UnityEngine.Object LoadSync()
        {
            if (!IsOk)
            {
                ResourceLoad();
            }
            return Obj;
        }

        /// <summary>
        /// This loads with Resources.Load like the plain LoadSync, but it waits a frame before
        /// loading and another after. It calls action only if the load succeeded, so a failed load
        /// never calls back.
        /// </summary>
        public IEnumerator LoadSync(Action<UnityEngine.Object> action)
        {
            if (action == null)
            {
                Debug.Log("LoadSync action is Null!");
            }
            else
            {
                if (IsOk)
                {
                    // Before any yield, this call happens inside StartCoroutine, before the
                    // caller's LoadSync returns.
                    action(Obj);
                }
                else
                {
                    yield return null;

                    if (!IsOk)
                    {
                        ResourceLoad();
                        yield return null;
                    }

                    if (IsOk)
                    {
                        action(Obj);
                    }
                }
            }
        }

        public IEnumerator LoadAsync(Action<UnityEngine.Object> action, Action<float> progress)
        {
            if (action == null)
            {
                Debug.Log("LoadAsync action is Null!");
            }
            else
            {
                if (IsOk)
                {
                    action(Obj);
                }
                else
                {
                    ResourceRequest req = Resources.LoadAsync(Path);

                    // Progress is reported once per frame, first while it is below 0.9 and then
                    // until isDone. Both phases call the same progress callback, which may be
                    // null.
                    while (req.progress < 0.9f)
                    {
                        if (progress != null)
                        {
                            progress(req.progress);
                        }
                        yield return null;
                    }

                    while (!req.isDone)
                    {
                        if (progress != null)
                        {
                            progress(req.progress);
                        }
                        yield return null;
                    }

                    // Unlike the sync variant, action is called even when req.asset is null. A
                    // null asset leaves IsOk false, so the next request loads again.
                    Obj = req.asset;
                    action(Obj);
                }
            }
        }

        public IEnumerator LoadAsync(Action<UnityEngine.Object> action)
        {
            // Same as LoadAsync with progress, but with no progress reporting.
            return LoadAsync(action, null);

        }
    }

    /// <summary>
    /// Keyed by path. It is created in Initialize, which the Singleton base constructor calls
    /// before any lookup can happen.
    /// </summary>
    Dictionary<string, AssetData> assets;

    public AssetData GetAssetDataByPath(string path)
    {
        AssetData data = null;

        // The first request for a path creates an entry with RefCount 0, and the increment below
        // makes it 1. A second request returns the same entry with RefCount 2.
        if (!assets.ContainsKey(path))
        {
            data = new AssetData();
            data.Path = path;
            data.RefCount = 0;
            assets.Add(path, data);
        }
        else
        {
            data = assets[path];
        }
        data.RefCount++;
        return data;
    }

    protected override void Initialize()
    {
        // The assets dictionary must exist before any load, so Initialize creates it here.
        base.Initialize();
        assets = new Dictionary<string, AssetData>();
    }

    public UnityEngine.Object LoadSync(string path)
    {
        AssetData data = GetAssetDataByPath(path);
        if (data != null)
        {
            return data.LoadSync();
        }
        return null;
    }

    public void LoadSync(string path, System.Action<UnityEngine.Object> action)
    {
        AssetData data = GetAssetDataByPath(path);
        if (data != null)
        {
            // Runs on CtripManager, which MonoSingleton creates on demand; the callback runs on
            // the frame shown in AssetData.LoadSync.
            CtripManager.ShareInstance.StartCoroutine(data.LoadSync(action));
        }
    }

    public void LoadAsync(string path, Action<UnityEngine.Object> action, Action<float> progress)
    {
        AssetData data = GetAssetDataByPath(path);
        if (data != null)
        {
            CtripManager.ShareInstance.StartCoroutine(data.LoadAsync(action, progress));
        }
    }

    public void LoadAsync(string path, Action<UnityEngine.Object> action)
    {
        AssetData data = GetAssetDataByPath(path);
        if (data != null)
        {
            CtripManager.ShareInstance.StartCoroutine(data.LoadAsync(action, null));
        }
    }

    /// <summary>
    /// 这里解决了Obj池子资源的问题，obj不能多次实例化，这样会导致预设物里的东西会没有
    /// </summary>
    /// <returns>The self.</returns>
    /// <param name="obj">Object.</param>
    UnityEngine.Object InstantiateSelf(UnityEngine.Object obj)
    {
        // A null input and an Instantiate exception both log and return null.
        if (obj == null)
        {
            Debug.Log("InstantiateSelf obj is Null!");
            return null;
        }

        try
        {
            // Returns a clone and leaves the cached asset untouched, so it can be cloned again
            // later.
            return GameObject.Instantiate(obj);
        }
        catch (Exception e)
        {
            Debug.Log(e.Message);
        }

        return null;
    }

    /// <summary>
    /// Loads the sync and instantiate.
    /// </summary>
    /// <returns>The sync and instantiate.</returns>
    /// <param name="path">Path.</param>
    public UnityEngine.Object LoadSyncAndInstantiate(string path)
    {
        // Goes through LoadSync(path), so this also raises the path's RefCount.
        UnityEngine.Object obj = LoadSync(path);
        if (obj != null)
        {
            return InstantiateSelf(obj);
        }
        return null;
    }

    /// <summary>
    /// Loads the sync and instantiate.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="action">Action.</param>
    public void LoadSyncAndInstantiate(string path, System.Action<UnityEngine.Object> action)
    {
        if (action == null)
        {
            Debug.Log("LoadSyncAndInstantiate action is Null!");
            return;
        }

        // A failed load yields no callback, because the inner LoadSync skips null assets and this
        // wrapper checks again.
        LoadSync(path, (UnityEngine.Object _obj) =>
        {
            if (_obj != null)
            {
                action(InstantiateSelf(_obj));
            }
        }
        );
    }

    /// <summary>
    /// Loads the async and instantiate.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="action">Action.</param>
    /// <param name="progress">Progress.</param>
    public void LoadAsyncAndInstantiate(string path, System.Action<UnityEngine.Object> action, System.Action<float> progress)
    {
        if (action == null)
        {
            Debug.Log("LoadSyncAndInstantiate action is Null!");
            return;
        }

        // Null assets are filtered out here, so action runs only with an instantiated clone.
        LoadAsync(path, (UnityEngine.Object _obj) =>
        {
            if (_obj != null)
            {
                action(InstantiateSelf(_obj));
            }
        }, progress
        );
    }

    /// <summary>
    /// Loads the async and instantiate.
    /// </summary>
    /// <param name="path">Path.</param>
    /// <param name="action">Action.</param>
    public void LoadAsyncAndInstantiate(string path, System.Action<UnityEngine.Object> action)
    {
        // Same as the overload above, with no progress callback.
        LoadAsyncAndInstantiate(path, action, null);
    }
}
