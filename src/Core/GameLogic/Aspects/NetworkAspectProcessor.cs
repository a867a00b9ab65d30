using System;
using Core.GameLogic.GameObjects;

namespace Core.GameLogic.Aspects
{
    /// <summary>
    /// Marks an aspect class for network processing and lists the object types it applies to.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class NetworkAspectProcessor : Attribute
    {
        public GameObjectType[] GameObjectTypes;
        /// <summary>
        /// Public field, set only through a named argument in the attribute usage; no constructor
        /// assigns it.
        /// </summary>
        public double version;

        public NetworkAspectProcessor(params GameObjectType[] gameObjectTypes)
        {
            GameObjectTypes = gameObjectTypes;
        }

        public NetworkAspectProcessor(GameObjectType gameObjectType1, GameObjectType gameObjectType2)
        {
            GameObjectTypes = new GameObjectType[]
            {
                gameObjectType1, gameObjectType2
            };
        }

        public NetworkAspectProcessor(GameObjectType gameObjectType)
        {
            GameObjectTypes = new GameObjectType[]
            {
                gameObjectType
            };
        }

    }

    /// <summary>
    /// Field marker holding the prefab name plus the server-only and local-player-authority flags.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)]
    public class GameObjectTypeProcessor : Attribute
    {
        public string PrefabName;
        public bool IsServerOnly;
        public bool LocalPlayerAuthority;

        public GameObjectTypeProcessor(string prefabName, bool isServerOnly, bool localPlayerAuthority)
        {
            PrefabName = prefabName;
            IsServerOnly = isServerOnly;
            LocalPlayerAuthority = localPlayerAuthority;
        }
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class ShowObjectId : Attribute
    {
        
    }
    
    [AttributeUsage(AttributeTargets.Class)]
    public class ItsCreateIGameObject : Attribute
    {
        
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class ObjectIsCreated : Attribute
    {
        
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class SkipAsSkillNode : Attribute
    {
        
    }
    
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeFieldName : Attribute
    {
        public string CustomName { get; }
        public string ToolTip { get; }

        /// <summary>
        /// With a single argument, the tooltip reuses the custom name.
        /// </summary>
        public SerializeFieldName(string customName)
        {
            CustomName = customName;
            ToolTip = customName;
        }

        public SerializeFieldName(string customName, string toolTip)
        {
            CustomName = customName;
            ToolTip = toolTip;
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class SerializeConfigInfo : Attribute
    {
        public string Info;

        public SerializeConfigInfo(string Info)
        {
            this.Info = Info;
        }
    }
}
