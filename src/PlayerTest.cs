/*
 * Serializable record of a player's name, score and whether that player is the main character.
 */
using UnityEngine;
using System;
[System.Serializable]
public class PlayerTest
{
    public string name;
    public double score;
    public bool isMainCharacter;
}
