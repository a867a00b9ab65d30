/*
 * Prewarms the particle pool on the client. A coroutine waits until the local user has a user
 * object, then gathers skill configs and equipment aspect configs from every equipment aspect in
 * the mode's object container. Tower and reinforcement configs are added only when buildable areas
 * are active. Reflection walks the serialized fields of all these configs to collect
 * ParticleConfig assets. The particles factory then creates two instances of each and sends them
 * all back to its cache, so later requests find free instances.
 */
using System.Collections.Generic;
using Core.GameLogic.Aspects;
using Core.GameLogic.Aspects.Configs;
using Core.GameLogic.GameObjects;
using Core.Visual.Particles;
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Core.Factories
{
    public static class CacheBurnHelper
    {
        /// <summary>
        /// Shared by every run and never cleared; CheckParticle adds an entry only if it is not
        /// already present.
        /// </summary>
        static List<ParticleConfig> foundParticles = new List<ParticleConfig>();
        const int COUNT_PRECREATED_PARTICLES = 2;

        public static void StartClient()
        {
            SharedSingletons.CoroutinesController.StartSimpleCoroutine(StartingProccess());
        }

        static IEnumerator StartingProccess()
        {
            // Polls once per frame; the null-conditional also covers the case where LocalUser
            // itself is not set yet.
            while (SharedSingletons.Game.InGameUsers.LocalUser?.UserObject == null)
                yield return null;

            Debug.Log("Прелоад партиклов...");
            IEnumerable<SkillConfig> skilsConfigs = new List<SkillConfig>();
            var allObjects = new GameObjectConfig[0];
            var otherConfigs = new List<object>();
            SharedSingletons.Game.ModeData.ObjectsContainer.ForEach<IEquipmentAspect>(eq =>
           {
               // A missing controller falls to false through the null-coalescing operator, so
               // towers and reinforcements are skipped. Union also drops configs that several
               // aspects share.
               if (SharedSingletons.Game.ModeData.BuildableAreasController?.isActiveAndEnabled ?? false)
                   allObjects = allObjects
                       .Union(eq.GetReinforcements())
                       .Union(eq.GetTowers()).ToArray();

               otherConfigs.Add(eq.AspectConfig);
               var skills = new SkillConfig[0];
               // Joins the current skill, the consumables and the ultimate into one array per
               // aspect, which is then unioned into the running set of skill configs.
               skills = skills.Concat(eq.GetCurrentSkill())
               .Concat(eq.GetConsumables())
               .Concat(new[] { eq.GetUltimate() }).ToArray();
               skilsConfigs = skilsConfigs.Union(skills);
           });
            Array.ForEach(allObjects, obj =>
            {
                // Each tower or reinforcement config contributes its custom equipment aspect
                // configs, and null entries are skipped.
                obj.GetAspectConfigsByType<CustomEquipmentAspectConfig>().ForEach(eqc =>
                {
                    if (eqc == null)
                        return;
                    otherConfigs.Add(eqc);
                });
            });

            foreach (var conf in skilsConfigs)
            {
                FindAllParticlesInThis(conf);
            }

            foreach (var conf in otherConfigs)
            {
                FindAllParticlesInThis(conf);
            }

            var particles = new List<IParticleObject>();

            Debug.Log($"Нашёл {foundParticles.Count} партиклов:");
            foreach (var particleConfig in foundParticles)
            {
                // For example, 10 found configs give 20 particle objects, each created at the
                // origin with user id -1.
                MathHelper.Iterate(COUNT_PRECREATED_PARTICLES, i =>
                {
                    particles.Add(SharedSingletons.Game.Factories.ParticlesFactory.CreateObject(Vector3.zero, Quaternion.identity, ParticleFabricCreationType.Default, particleConfig, -1));
                });
            }

            // Instances are released only after the whole creation loop has run. This keeps each
            // CreateObject call from getting back an instance that was just released, so every
            // config leaves two distinct free instances in the cache.
            SharedSingletons.CoroutinesController.WaitForYield(()=>
            {
                particles.ForEach(p =>
                {
                    SharedSingletons.Game.Factories.ParticlesFactory.SendToCache(p);
                });
            });
        }

        static void FindAllParticlesInThis(object objectValue, int level = 0)
        {
            FindInScriptableObject(objectValue, CheckParticle, level);
        }

        static bool CheckParticle(ScriptableObject obj)
        {
            // On a match the config is recorded and true is returned, which tells
            // FindInScriptableObject to stop descending into that asset.
            if (obj.GetType().IsAssignableFrom(typeof(ParticleConfig)))
            {
                if (!foundParticles.Contains(obj))
                    foundParticles.Add(obj as ParticleConfig);
                return true;
            }
            return false;
        }

        static void FindInScriptableObject(object objectValue, Func<ScriptableObject, bool> checkFunc, int level = 0)
        {
            // A depth cap of 25 keeps cyclic or very deep references between assets from recursing
            // without end.
            if (level > 25)
                return;
            if (objectValue == null)
                return;

            var type = objectValue.GetType();
            var scriptable = objectValue as ScriptableObject;
            var isScriptable = scriptable != null;

            // Objects that are neither ScriptableObjects nor marked [Serializable] are not
            // inspected.
            if (!isScriptable && type.GetCustomAttributes(typeof(SerializableAttribute), true).Length == 0)
            {
                return;
            }

            if (isScriptable && checkFunc(scriptable))
                return;

            // GetFields() without binding flags yields only public fields, and these are then
            // narrowed to those marked [SerializeField].
            var fieldInfos = GetSerializedFileds(type.GetFields());

            foreach (var fieldInfo in fieldInfos)
            {
                var internalValue = fieldInfo.GetValue(objectValue);
                // For a null value the declared field type is used; the recursive call then
                // returns at once on the null check.
                var internalType = internalValue?.GetType() ?? fieldInfo.FieldType;

                // Only ScriptableObject and array fields are descended into; other field types,
                // including List<T>, are skipped.
                if (internalType.IsSubclassOf(typeof(ScriptableObject)))
                {
                    FindInScriptableObject(internalValue, checkFunc, level + 1);
                }
                else if (internalType.IsSubclassOf(typeof(Array)))
                {
                    IList array = internalValue as Array;

                    if (array == null || array.Count == 0)
                        continue;

                    // The first element decides for the whole array: if it is null or of a generic
                    // type, the whole array is skipped.
                    if (array[0] == null)
                        continue;

                    if (array[0].GetType().IsGenericType)
                        continue;

                    foreach (var item in array)
                    {
                        FindInScriptableObject(item, checkFunc, level+1);
                    }
                }
            }
        }

        /// <summary>
        /// The attribute lookup ignores inherited attributes (inherit is false).
        /// </summary>
        public static List<FieldInfo> GetSerializedFileds(FieldInfo[] allFields)
        {
            var result = new List<FieldInfo>();
            foreach (var fieldInfo in allFields)
            {
                if (fieldInfo.GetCustomAttributes(typeof(SerializeField), false).Length != 0)
                {
                    result.Add(fieldInfo);
                }
            }
            return result;
        }
    }
}
