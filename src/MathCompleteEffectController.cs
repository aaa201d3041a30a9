/*
 * Plays every listed particle system each time the object becomes enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class MathCompleteEffectController : MonoBehaviour
{
    public List<ParticleSystem> particleSystems;
    
    private void OnEnable()
    {
        for (int i = 0; i < particleSystems.Count; i++)
        {
            particleSystems[i].Play();
        }
    }
}
