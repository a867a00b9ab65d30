using System;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    public partial class SimpleMovableTask
    {
        public partial class Point
        {
            /// <summary>
            /// The point relative to the target object's centre, or absolute when there is no
            /// object.
            /// </summary>
            [SerializeField]
            public Vector3 position;
        }
    }
}
