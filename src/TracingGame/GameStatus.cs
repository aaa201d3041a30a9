/*
 * Three phases of a tracing round, from intro through play to ending.
 */
using UnityEngine;
namespace TracingGame{
    public enum GameStatus{ 
        INTRO, PLAYING, ENDING} 
}
