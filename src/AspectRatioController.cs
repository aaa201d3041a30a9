/*
 * Compares the screen's aspect ratio with a 1334x750 base and reports the child scale to use.
 */
using System;
using UnityEngine;

public class AspectRatioController : MonoBehaviour
{
    
    [SerializeField] private float baseWidth = 1334;
    [SerializeField] private float baseHeight = 750;
   
    [SerializeField] private float ratio = 0;
    [SerializeField] private float ratioChild = 0;
    [SerializeField]private Vector3 currentScale = Vector3.one;
    [SerializeField] private Transform trans;
    
    
    [Range(0, 1)] public float match = 0f;
    private float oldMatch = 0;
    private float step;


    void Awake()
    {
        var ratioRefer = baseWidth / Screen.width;
        var ratioCheck = baseHeight / Screen.height;
        // Works out to the screen aspect divided by the base aspect: 1024x768 gives about 0.75,
        // which selects ratioChild.
        ratio = ratioCheck / ratioRefer;
        Debug.Log("ratioo: " + ratio);
    }

    public float GetScaleChild()
    {
        if (ratio >= 0.75f)
            return ratioChild;
        return 1;
    }
}
