/*
 * Motion modes for moving terrain: steady states (normal, stopped, maximum), transitions between
 * those speeds, and two obstacle-collision reactions.
 */
using UnityEngine;
using DG.Tweening;
using PathCreation;

namespace RacingVer2
{   
    public enum RunAllTerrainMoveType
    {
        NORMAL,
        STOP,
        MAX,
        DECELERATE_TO_0,
        ACCELERATE_TO_NORMAL,
        ACCELERATE_TO_NORMAL_2,
        ACCELERATE_TO_MAX,
        DECELERATE_TO_NORMAL,
        COLLIDE_OBSTACLE_1,
        COLLIDE_OBSTACLE_2
    }
}
