/*
 * Serializable data for one drag-and-drop question: a voice clip, a question sprite and its
 * position, and parallel lists for the draggable items and the drop zones, read together by the
 * same index.
 */
using System.Collections.Generic;
using UnityEngine;



[System.Serializable]
public class DataGameKeoThaNew
{
    public AudioClip voiceQues;

    public Sprite spriteQues;
    public Vector3 localPosQues;

    public List<Vector3> localPosItem = new List<Vector3>();
    public List<Sprite> spriteItem = new List<Sprite>();
    public List<string> textItem = new List<string>();
    public List<Vector3> localPosVungChon = new List<Vector3>();
    public List<Sprite> spriteVungChon = new List<Sprite>();
    public List<string> textVungChon = new List<string>();
}
