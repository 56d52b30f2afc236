/// <summary>
/// Behave
/// Unity asset for staring with the behaviour trees
/// </summary>
/// 
using System;
using UnityEngine;
using Behave.Assets;
using Behave.Runtime;

[Serializable]
public class BehaveAsset : ScriptableObject, IBehaveAsset
{
    [HideInInspector]
    public byte[] data;

    public byte[] Data
    {
        get { return data; }
        set { data = value; }
    }
}
