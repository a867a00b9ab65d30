/*
 * Spawns blood particles on the owner, with each blood type limited by its own delay.
 * AllAspectsStarted seeds one timestamp per type from BloodTypesTime. ShowBlood checks that delay,
 * picks a random particle config and places the particle around the owner's visual root along a
 * direction taken from the creator's position. Live particles are tracked per ParticleConfig. An
 * entry leaves the map when the particle reports its own destruction, or when this aspect destroys
 * it, which Release also does.
 */
using System.Collections.Generic;
using Core.Visual.Particles;
using UnityEngine;
using UnityHelpers.Collections;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects.BloodVisualAspect
{
  public class BloodVisualAspect : BaseAspect, IBloodVisualAspect
  {
    /// <summary>
    /// Time.time of the last spawn for each blood type. Types missing from the config have no key,
    /// so ShowBlood never shows them.
    /// </summary>
    private Dictionary<BloodTypes, float> lastTimeUpdate = new Dictionary<BloodTypes, float>();
    
    /// <summary>
    /// Holds at most one live particle per ParticleConfig.
    /// </summary>
    private readonly Dictionary<ParticleConfig, IParticleObject> playingParticles =
      new Dictionary<ParticleConfig, IParticleObject>();

    private BloodVisualAspectConfig Config => GetConfig<BloodVisualAspectConfig>();

    public override void AllAspectsStarted()
    {
      lastTimeUpdate = new Dictionary<BloodTypes, float>();

      // Each BloodTypes value may appear only once in BloodTypesTime, because Dictionary.Add
      // throws on a duplicate key. Seeding with 0 lets the first request pass once Time.time
      // reaches TimeDelay.
      foreach (var bloodTypesTime in Config.BloodTypesTime)
      {
        lastTimeUpdate.Add(bloodTypesTime.BloodTypes, 0);
      }
    }

    public override void Release()
    {
      lastTimeUpdate = null;
      DestroyAllParticles();
    }

    #region IBloodVisualAspect

    public void ShowBlood(BloodConfig bloodConfig,IGameObject creator)
    {
      if (creator == null)
      {
        return;
      }

      foreach (var timeBloodTypes in Config.BloodTypesTime)
      {
        // Example: with TimeDelay 0.5 and the last spawn at 10.0, a call at 10.3 gives 0.3 and is
        // skipped, while a call at 10.6 spawns and stamps 10.6.
        if (timeBloodTypes.BloodTypes.Equals(bloodConfig.BloodTypes)&&lastTimeUpdate.ContainsKey(bloodConfig.BloodTypes)&&(Time.time - lastTimeUpdate[bloodConfig.BloodTypes])>= timeBloodTypes.TimeDelay)
        {
          var particleConfig = timeBloodTypes.ParticleConfig.GetRandomElement();
        
          // A null pick ends the whole call without stamping the time, so the next request tries
          // again.
          if (particleConfig == null)
          {
            return;
          }

          switch (bloodConfig.SpawnParticleType)
          {
            case SpawnParticleType.InObject:
              // Spawning a config again replaces its old particle, which also keeps Add below from
              // throwing on a duplicate key.
              if (playingParticles.ContainsKey(particleConfig))
              {
                DestroyParticle(particleConfig);
              }

              var particleObject = particleConfig.SimpleCreateParticleObject(Owner.VisualRootTransform,
                creator, creator.UserId);
              // Lets a particle that ends by itself drop out of the map.
              particleObject.OnParticleDestroy += OnParticleDestroy;
              playingParticles.Add(particleConfig, particleObject);

              var shootDirection = ShootDirection(timeBloodTypes, creator.Position);
              particleObject.transform.position = GetLocalPosition(particleObject.transform.parent, shootDirection);
              particleObject.transform.forward = shootDirection;
              lastTimeUpdate[bloodConfig.BloodTypes] = Time.time;
              break;
            case SpawnParticleType.OnGround:
              // Only logs an error, but the time is still stamped, so TimeDelay also spaces out
              // repeats of this log.
              Debug.LogErrorSomeMagic($"этот вид проигрывания партикла не реализован {bloodConfig.name}");
              lastTimeUpdate[bloodConfig.BloodTypes] = Time.time;
              break;
            default:
              Debug.LogErrorSomeMagic($"этот вид проигрывания партикла не реализован {bloodConfig.name}");
              lastTimeUpdate[bloodConfig.BloodTypes] = Time.time;
              break;
          }
        }
      }
    }

    #endregion
    
    /// <summary>
    /// BeforeObject points from the owner toward the creator, and BehindObject points away from it.
    /// Any other value falls back to BeforeObject.
    /// </summary>
    private Vector3 ShootDirection(BloodTypesTime bloodTypesTime,Vector3 creatorPos)
    {
      switch (bloodTypesTime.RotationBlood)
      {
        case RotationBlood.BeforeObject:
          return (creatorPos - Owner.Position).normalized;
        case RotationBlood.BehindObject:
          return (Owner.Position - creatorPos).normalized;
        default:
          return (creatorPos - Owner.Position).normalized;
      }
    }
    
    /// <summary>
    /// Starts from the PersonalOffsetConfig point for the parent. It scales the shoot direction per
    /// axis in a frame aligned with the parent's forward, then adds that direction times Offset.
    /// Example: parent forward (0,0,1) makes the LookAt rotation the identity, so direction (1,0,0)
    /// with scale (0.5,1,2) and Offset 2 gives the base point plus (1,0,0).
    /// </summary>
    private Vector3 GetLocalPosition(Transform parent,Vector3 shootDirection)
    {
      var parentGameObject = parent.gameObject;
      var pointTransform = parentGameObject.transform;
      var position = Config.PersonalOffsetConfig.CalculateOffcet(Owner, pointTransform.position,
        pointTransform.forward);
      var scale = Config.PersonalOffsetScalerConfig.GetOffcet(Owner);

      var matrix = Matrix4x4.LookAt(Vector3.zero, pointTransform.forward,Vector3.up);
      shootDirection = matrix.inverse.MultiplyPoint3x4(shootDirection);
      shootDirection = Vector3.Scale(shootDirection, scale);
      shootDirection = matrix.MultiplyPoint3x4(shootDirection);

      return position + (Config.Offset * shootDirection);
    }

    private void OnParticleDestroy(IParticleObject particleObject)
    {
      var config = particleObject.GetConfig();
      // Particles are keyed by config, so a particle whose config is not in the map only logs.
      if (!playingParticles.ContainsKey(config))
      {
        Debug.LogError("It's bug. Check this! Particle wrong selfdestroyed?");
        return;
      }

      particleObject.OnParticleDestroy -= OnParticleDestroy;
      playingParticles.Remove(config);
    }

    private void DestroyParticle(ParticleConfig particleConfig)
    {
      if (playingParticles.ContainsKey(particleConfig))
      {
        // Detaching before Destroy keeps OnParticleDestroy from handling this particle; the entry
        // is removed here instead.
        playingParticles[particleConfig].OnParticleDestroy -= OnParticleDestroy;
        playingParticles[particleConfig].Destroy();
        playingParticles.Remove(particleConfig);
      }
    }

    private void DestroyAllParticles()
    {
      // The map is cleared only after the loop, so the dictionary is not changed while it is being
      // enumerated.
      foreach (var particle in playingParticles.Values)
      {
        particle.OnParticleDestroy -= OnParticleDestroy;
        particle.Destroy();
      }

      playingParticles.Clear();
    }
  }
}
