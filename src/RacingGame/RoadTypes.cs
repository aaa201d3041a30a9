/*
 * Lists the kinds of road segment used by the racing game.
 */
using PathCreation;
using UnityEngine;

namespace RacingGame
{
    public enum RoadTypes
    {
        STRAIGHT,
        RAINBOW,
        DIRTY,
        FORK,
        HOME
    };
}
