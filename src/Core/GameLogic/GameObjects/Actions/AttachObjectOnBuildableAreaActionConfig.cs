using System;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects.Actions
{
    /// <summary>
    /// Attaches an item to a node of a buildable area. ElementId, NodeId and BuildableAreaId name
    /// entries in the process context, not the values themselves. Target picks the created object
    /// to attach.
    /// </summary>
    [Serializable]
    [SerializeConfigInfo("Конфиг для аттача объекта к строительной зоне")]
    [ItsCreateIGameObject]
    public class AttachObjectOnBuildableAreaActionConfig : ActionConfig
    {
        /// Сифтер для вытягивания конфига, созданного объекта, который нужно приаттачить
        [SerializeField]
        [SerializeFieldName("Target", "Сифтер для вытягивания конфига, созданного объекта, который нужно приаттачить")]
        public ContextSiftterIGameObjectConfig Target;
    
        /// Идентификатор предмета из контекста, который необходимо привязать к зоне строительства
        [SerializeField]
        [SerializeFieldName("ElementId", "Идентификатор предмета из контекста, который необходимо привязать к зоне строительства")]
        public string ElementId;
    
        /// Идентификатор, откуда вытягивается информация по ноде, на которую необходимо ставить объект
        [SerializeField]
        [SerializeFieldName("NodeId", "Идентификатор, откуда вытягивается информация по ноде, на которую необходимо ставить объект")]
        public string NodeId;
        
        /// Идентификатор, откуда вытягивается информация по зоне, у которой берётся нода, на которую необходимо ставить объект
        [SerializeField]
        [SerializeFieldName("BuildableAreaId", "Идентификатор, откуда вытягивается информация по зоне, у которой берётся нода, на которую необходимо ставить объект")]
        public string BuildableAreaId;
    
        public override void Use(ProcessContext processContext)
        {
           
        }
    }
}
