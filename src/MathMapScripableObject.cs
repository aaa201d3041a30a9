/*
 * A data asset listing map objects, each tagged with a math level and a content height, creatable
 * from the asset menu.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class MapMathInfo
{
    public int level;
    public float heightContent;
    public GameObject map;
}

[CreateAssetMenu(fileName = "MapMath", menuName = "ScriptableObjects/MathMapScripableObject", order = 1)]
public class MathMapScripableObject : ScriptableObject
{
    public List<MapMathInfo> mapMathInfos;
}
