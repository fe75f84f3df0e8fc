/*
 * Creates inactive copies of the configured prefabs and bullets at Start, hands out inactive
 * copies on request, and makes more when an entry allows growth. While connected to Photon,
 * networked entries are skipped at creation. Requests for them go to a separate network pool,
 * which reuses inactive Photon scene objects or spawns new ones by prefab name. Copies are matched
 * by the prefab name plus "(Clone)". The static instance is set in Awake, and the effect count
 * drives two screenshot thresholds.
 */
using System.Collections.Generic;
using System.Text;

using UnityEngine;

using Photon.Pun;
using System;

public class ObjectPooler : MonoBehaviour
{
    public bool generatePoolReport;
    /// <summary>
    /// Set in Awake; the last pooler to wake replaces any earlier one.
    /// </summary>
    public static ObjectPooler instance;
    [SerializeField] internal Transform pooledObjectParent;
    List<GameObject> pooledObjects = new List<GameObject>();
    [SerializeField]
    private List<BulletsPoolItem> BulletsToPool = new List<BulletsPoolItem>();
    List<CollisionEffectsController> bullets = new List<CollisionEffectsController>();



    public List<ObjectPoolItem> itemsToPool;
    [SerializeField] internal Transform BulletParent;

    /// <summary>
    /// Holds the prefabs whose entries are marked hasPhotonView; a prefab in this list sends its
    /// requests to the network pool while connected.
    /// </summary>
    List<GameObject> hasPhoton = new List<GameObject>();

    /// <summary>
    /// Photon scene objects already spawned by FromNetworkPool, reused once they are inactive.
    /// </summary>
    List<GameObject> networkPool = new List<GameObject>();



    /// <summary>
    /// Shared by both BuildString overloads, which clear it before building each name.
    /// </summary>
    StringBuilder sb = new StringBuilder();


    /// <summary>
    /// Count of effect objects that are enabled right now, raised and lowered by
    /// OnDisablePoolerMessage.
    /// </summary>
    int activeEffects = 0;
    private void Awake()
    {
        instance = this;
    }
    void Start()
    {
        SetHasPhoton();
        CreateObjects();
        CreateBullets();
    }

    void SetHasPhoton()
    {
        foreach (var item in BulletsToPool)
        {
            if (item.hasPhotonView)
            {
                this.hasPhoton.Add(item.pooledBullet.gameObject);
            }
        }
        foreach (var item in itemsToPool)
        {
            if (item.hasPhotonView)
            {
                this.hasPhoton.Add(item.pooledObject);
            }
        }        
    }

    #region Categories
    void CreateBullets()
    {
        foreach (var item in BulletsToPool)
        {
            for (int i = 0; i < item.pooledAmount; i++)
            {
                if (item.pooledBullet != null)
                {
                    // While connected, networked bullets are not made in advance; the network pool
                    // creates them on demand.
                    if (item.hasPhotonView && PhotonNetwork.IsConnected)
                    {
                        continue;
                    }
                    else
                    {
                        var bullet = Instantiate(item.pooledBullet, BulletParent);
                        bullet.gameObject.SetActive(false);
                        bullets.Add(bullet);
                    }
                }
            }
        }
    }
    /// <summary>
    /// Returns a bullet placed at pos and rot, plus whether it came from the network pool.
    /// Networked bullets go through FromNetworkPool while connected. Otherwise an inactive local
    /// copy is reused, or the pool grows if allowed. If neither works, an error is logged and
    /// (null, false) is returned. Local copies come back still inactive.
    /// </summary>
    internal (CollisionEffectsController,bool) GetPooledBullet(CollisionEffectsController bd,Vector3 pos= new Vector3(), Quaternion rot = new Quaternion())
    {
        CollisionEffectsController controller;
        if (PhotonNetwork.IsConnected && CheckHasPhoton(bd.gameObject))
        {
            var obj = FromNetworkPool(bd.gameObject, pos, rot);

            if (obj != null)
            {
                return (obj.GetComponent<CollisionEffectsController>(), true);
            }
            else
            {
                return (null, false);
            }
        }

        controller = BulletFromPool(bd);
        if (controller != null)
        {
            controller.transform.position = pos;
            controller.transform.rotation = rot;
            return (controller, false);
        }
        controller = ExpandBulletPool(bd);
        if (controller != null)
        {
            controller.transform.position = pos;
            controller.transform.rotation = rot;
            return (controller, false);
        }
        else
        {
            MonoDebug.LogError("No " + bd.name + " object in pool. Returning null");
            return (null, false);
        }

    }

    /// <summary>
    /// Adds exactly one copy for the first entry whose prefab name matches and that may grow, then
    /// searches again so that new copy is returned. Returns null if no matching entry allows
    /// growth.
    /// </summary>
    private CollisionEffectsController ExpandBulletPool(CollisionEffectsController bd)
    {
        for (int i = 0; i < BulletsToPool.Count; i++)
        {
            if (BulletsToPool[i].pooledBullet != null && BulletsToPool[i].pooledBullet.name == bd.gameObject.name)
            {
                if (BulletsToPool[i].willGrow)
                {
                    CreateNewBulletToExpand(i);
                    return BulletFromPool(bd);
                }

            }
        }
        return null;
    }
    CollisionEffectsController BulletFromPool(CollisionEffectsController bd)
    {
        for (int i = 0; i < bullets.Count; i++)
        {
            // A free copy must be inactive and named after the prefab, so prefab "Bullet" matches
            // "Bullet(Clone)".
            if (!bullets[i].gameObject.activeInHierarchy && bullets[i].name == BuildString(bd.gameObject))
            {
                if (bullets[i].transform.parent != null)
                {
                    bullets[i].transform.SetParent(null);
                }
                return bullets[i];
            }
        }
        return null;
    }
    void CreateNewBulletToExpand(int i)
    {
        var bullet = Instantiate(BulletsToPool[i].pooledBullet, BulletParent);
        bullet.gameObject.SetActive(false);
        bullets.Add(bullet);
    }

    /// <summary>
    /// Checks by reference against local bullets only; network-pool bullets return false.
    /// </summary>
    public bool IsInPool(CollisionEffectsController bd)
    {
        if (bullets.Contains(bd))
        {
            return true;
        }
        return false;
    }
    #endregion



    #region Categories
    public void CreateObjects()
    {
        foreach (var item in this.itemsToPool)
        {
            for (int i = 0; i < item.pooledAmount; i++)
            {
                if (item.pooledObject != null)
                {
                    // Same rule as for bullets: while connected, networked objects are left to the
                    // network pool.
                    if (item.hasPhotonView && PhotonNetwork.IsConnected)
                    {
                        continue;
                    }
                    else
                    {
                        var obj = Instantiate(item.pooledObject, pooledObjectParent);
                        obj.SetActive(false);
                        pooledObjects.Add(obj);

                        // Effect copies get OnDisablePoolerMessage, so enabling or disabling them
                        // updates activeEffects.
                        if (item.isEffect)
                        {
                            obj.AddComponent<OnDisablePoolerMessage>();
                        }
                    }
                }
            }
        }
    }
    /// <summary>
    /// Networked requests while connected go to FromNetworkPool. Any other request finds a local
    /// copy by prefab name through the string overload, then sets its position and rotation.
    /// </summary>
    public GameObject GetPooledObject(GameObject go, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
    {
        if (PhotonNetwork.IsConnected && CheckHasPhoton(go))
        {
            return FromNetworkPool(go, pos, rot);
        }

        var obj = GetPooledObject(go.name);
        if (obj == null)
        {
            return null;
        }
        obj.transform.position = pos;
        obj.transform.rotation = rot;
        return obj;
    }

    /// <summary>
    /// First reuses a network object that still exists, is inactive and has the prefab's clone
    /// name. Otherwise it spawns a Photon scene object by prefab name and keeps it for reuse. The
    /// null check skips entries destroyed since they were added.
    /// </summary>
    GameObject FromNetworkPool(GameObject go, Vector3 pos = new Vector3(), Quaternion rot = new Quaternion())
    {
        for (int i = 0; i < networkPool.Count; i++)
        {
            if (networkPool[i] != null && !networkPool[i].activeInHierarchy && networkPool[i].name == BuildString(go))
            {
                networkPool[i].transform.position = pos;
                networkPool[i].transform.rotation = rot;
                return networkPool[i];
            }
        }
        var obj = PhotonNetwork.InstantiateSceneObject((go.name), pos, rot);
        
        if (obj != null)
        {
            networkPool.Add(obj);
        }
        return obj;
    }

    /// <summary>
    /// Tries an inactive copy first, then growth; if neither gives a copy, it logs an error and
    /// returns null.
    /// </summary>
    public GameObject GetPooledObject(string goName)
    {
        if (ObjectFromPool(goName) != null)
        {
            return ObjectFromPool(goName);
        }
        else if (ExpandPool(goName) != null)
        {
            return ExpandPool(goName);
        }
        else
        {
            MonoDebug.LogError("No " + goName + " object in pool. Returning null");
            return null;
        }
    }
    GameObject ExpandPool(GameObject go)
    {
        return ExpandPool(go.name);
    }
    /// <summary>
    /// Same growth rule as ExpandBulletPool, applied to itemsToPool.
    /// </summary>
    GameObject ExpandPool(string go)
    {
        for (int i = 0; i < this.itemsToPool.Count; i++)
        {
            if (this.itemsToPool[i].pooledObject != null && this.itemsToPool[i].pooledObject.name == go)
            {
                if (this.itemsToPool[i].willGrow)
                {
                    CreateNewObjectToExpand(i);
                    return ObjectFromPool(go);
                }

            }
        }
        return null;
    }
    void CreateNewObjectToExpand(int i)
    {
        var obj = Instantiate(this.itemsToPool[i].pooledObject, pooledObjectParent);
        obj.SetActive(false);
        pooledObjects.Add(obj);
        if (this.itemsToPool[i].isEffect)
        {
            obj.AddComponent<OnDisablePoolerMessage>();
        }
    }
    GameObject ObjectFromPool(GameObject go)
    {
        return ObjectFromPool(go.name);
    }
    GameObject ObjectFromPool(string go)
    {
        for (int i = 0; i < pooledObjects.Count; i++)
        {
            // A copy counts as free when it is inactive in the hierarchy. Once it is detached from
            // a disabled parent it could become active, so activeSelf is cleared as well and the
            // caller gets a copy that is off.
            if (!pooledObjects[i].activeInHierarchy && pooledObjects[i].name == BuildString(go))
            {
                if (pooledObjects[i].transform.parent != null)
                {
                    pooledObjects[i].transform.SetParent(null);
                }
                if (pooledObjects[i].activeSelf)
                {
                    pooledObjects[i].SetActive(false);
                }
                return pooledObjects[i];
            }
        }
        return null;
    }

    /// <summary>
    /// Builds the name Unity gives an instantiated copy; for example, "Spark" becomes
    /// "Spark(Clone)".
    /// </summary>
    string BuildString(GameObject go)
    {
        sb.Length = 0;
        sb.Append(go.name);
        sb.Append("(Clone)");
        return sb.ToString();
    }
    string BuildString(string go)
    {
        sb.Length = 0;
        sb.Append(go);
        sb.Append("(Clone)");
        return sb.ToString();
    }


    public bool IsInPool(GameObject go)
    {
        if (pooledObjects.Contains(go))
        {
            return true;
        }
        return false;
    }
    #endregion

    /// <summary>
    /// Each screenshot fires when the live effect count exactly equals its configured threshold;
    /// Screenshot skips a capture it already holds.
    /// </summary>
    public void EnableEffect()
    {
        activeEffects++;
        if (activeEffects == GlobalController.instance.gameSettings.effectsForScreenshot1)
        {
            GlobalController.instance.screenshot.Take25Effects();
        }
        if (activeEffects == GlobalController.instance.gameSettings.effectsForScreenshot2)
        {
            GlobalController.instance.screenshot.Take30Effects();
        }
    }
    public void DisableEffect()
    {
        activeEffects--;
     
    }
    bool CheckHasPhoton(GameObject go)
    {
        return hasPhoton.Contains(go);
    }
    void GenerateReport(bool b)
    {
    }
    void OnEnable()
    {
        Messenger<bool>.AddListener("winPanel", GenerateReport);
        Messenger<bool>.AddListener("losePanel", GenerateReport);
    }

    void OnDisable()
    {
        Messenger<bool>.RemoveListener("winPanel", GenerateReport);
        Messenger<bool>.RemoveListener("losePanel", GenerateReport);
    }
}
