/*
 * Declares four Vector3 vertex fields that the Edge struct keeps privately.
 */
using UnityEngine;

namespace Primitives
{
    public partial struct Edge
    {
        private Vector3 vertex0;
        private Vector3 vertex1;
        private Vector3 vertex2;
        private Vector3 vertex3;
    }
}
