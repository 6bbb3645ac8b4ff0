/*
 * Values 0 to 2 stand for Fixed, Takeover and Request ownership transfer.
 */
using UnityEngine;


/// <summary>
/// Options how a PhotonView's ownership should be be transferred to another player which requests it.
/// </summary>
public enum OwnershipOption
{
    Fixed = 0,
    Takeover = 1,
    Request = 2,
}
