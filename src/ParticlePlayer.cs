/*
 * Controls a set of particle systems by index or all at once, so animation events or UI callbacks
 * can play, stop or pause them.
 */
using UnityEngine;

public class ParticlePlayer : MonoBehaviour {
    public ParticleSystem[] particleSystems;

    public void ParticleSystemPlay(int systemIndex)
    {
        // Indices up to Length - 1 act. Higher indices, or a null array, are ignored.
        if (particleSystems != null && systemIndex < particleSystems.Length)
        {
            particleSystems[systemIndex].Play();
        }
    }

    public void ParticleSystemStop(int systemIndex)
    {
        if (particleSystems != null && systemIndex < particleSystems.Length)
        {
            particleSystems[systemIndex].Stop();
        }
    }

    public void ParticleSystemPause(int systemIndex)
    {
        if (particleSystems != null && systemIndex < particleSystems.Length)
        {
            particleSystems[systemIndex].Pause();
        }
    }

    /// <summary>
    /// The "All" methods walk the whole array and expect it to be assigned.
    /// </summary>
    public void ParticleSystemPlayAll()
    {
        foreach(ParticleSystem ps in particleSystems)
        {
            ps.Play();
        }
    }

    public void ParticleSystemStopAll()
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Stop();
        }
    }

    public void ParticleSystemPauseAll()
    {
        foreach (ParticleSystem ps in particleSystems)
        {
            ps.Pause();
        }
    }

    public void ParticleSystemPlayAllBut(int systemIndex)
    {
        // The counter mirrors the array index, so only the system at systemIndex is skipped. An
        // index outside the array affects every system.
        int counter = 0;
      
        foreach (ParticleSystem ps in particleSystems)
        {
            if (counter != systemIndex)
            {
                ps.Play();
            }

            counter++;
        }
    }

    public void ParticleSystemStopAllBut(int systemIndex)
    {
        int counter = 0;

        foreach (ParticleSystem ps in particleSystems)
        {
            if (counter != systemIndex)
            {
                ps.Stop();
            }

            counter++;
        }
    }

    public void ParticleSystemPauseAllBut(int systemIndex)
    {
        int counter = 0;

        foreach (ParticleSystem ps in particleSystems)
        {
            if (counter != systemIndex)
            {
                ps.Pause();
            }

            counter++;
        }
    }
    
}
