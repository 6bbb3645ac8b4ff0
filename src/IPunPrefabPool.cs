using System;
using UnityEngine;


/// <summary>
/// This interface is used by PUN to pool instances of prefabs.
/// </summary>
/// <remarks>
/// Implement this interface and set a reference to your custom class by using: 
/// PhotonNetwork.PrefabPool = new MyPool();
/// 
/// Be aware: When using a custom pool, ALL instances of a prefab must come here!
/// There won't be a pool for the pooling solution but just one object.
/// 
/// Your methods have to deal with that.
/// You can use a PhotonView and look at its prefix / viewID to detect which of the two (or more) prefabs the instance will be.
/// 
/// Your pooling system should also pre-load any resources you need. All PUN will do is request a new instance via Instantiate.
/// It's also not known which prefab is being requested.
/// 
/// Depending on the PUN Logic, Instantiate will usually be instructed to provide an object at a certain time.
/// It's up to you, to deliver fast enough if there is any action necessary (e.g. downloading assets).
/// At runtime, consider that allocations produce work for Garbage Collection!
/// 
/// For example, don't instantiate a weapon on the fly and especially: make sure you have all you need when a
/// character is spawned (instead of just the visuals, preload a projectile that it's gonna fire later).
/// </remarks>
public interface IPunPrefabPool
{
    /// <summary>
    /// Called to get an instance of a prefab.
    /// </summary>
    /// <remarks>
    /// This method replaces the internal Instantiate() call.
    ///                 When you return a GameObject from your pool, don't set position or rotation of the instance (it is disabled which affects how PUN deals with it).
    ///                 Reactivate the object first and _then_ set position and rotation.
    ///                 You can keep a flag and if inactive always override position and rotation.
    ///                 To return your pooled instance, implement a OnDestroy (but not if networking destroys the instance).
    /// </remarks>
    /// <param name="prefabId">String identifier for the prefab we want an instance of.</param>
    /// <param name="position">Location of the new instance.</param>
    /// <param name="rotation">Rotation of the new instance.</param>
    GameObject Instantiate(string prefabId, Vector3 position, Quaternion rotation);

    /// <summary>
    /// Called to destroy an instance of a prefab.
    /// </summary>
    /// <remarks>
    /// Your pooling system should return the instance to the pool or just destroy the object if that's what you prefer.
    /// </remarks>
    /// <param name="gameObject">The instance to be returned.</param>
    void Destroy(GameObject gameObject);
}
