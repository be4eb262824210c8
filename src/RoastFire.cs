/*
 * Starts and stops the roasting fire by pairing the particle system with the "roast" armature
 * animation, which Play loops.
 */
using DragonBones;
using UnityEngine;

public class RoastFire : Singleton<RoastFire>
{
    public ParticleSystem ps;
    public UnityArmatureComponent roast;

    public void Stop() 
    {
        ps.Stop();
        roast.animation.Stop(null);
       
    }

    public void Play() 
    {
        ps.Play();
        roast.animation.Play("roast", 0);
    }
}
