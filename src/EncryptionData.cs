using System.Collections.Generic;

using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif


/// <summary>
/// Keys to identify keyvalues in the Dictionary that's used to send Encryptiondata to specific users.
/// </summary>
public static class EncryptionDataParameters
{
    public const byte Mode = 0;

    public const byte Secret1 = 1;

    public const byte Secret2 = 2;
}


public enum EncryptionMode
{
    PayloadEncryption = 0,
    DatagramEncryption = 10,
}
