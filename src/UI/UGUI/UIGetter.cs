/*
 * Instantiates the serialized prefab as a child of this object on the first read of CreatedObject,
 * and returns that same instance afterwards.
 */
using UnityEngine;

namespace UI.UGUI
{
    public class UIGetter<T> : MonoBehaviour where T : MonoBehaviour
    {
        [SerializeField]
        private T prefab;
        
        /// <summary>
        /// インスタンス化されたオブジェクトを取得する。
        /// 未作成の場合は生成する。
        /// </summary>
        public T CreatedObject
        {
            get
            {
                // Unity's overloaded null check also treats a destroyed instance as missing, so it
                // is created again.
                if (createdObject == null)
                {
                    CreateObject();
                }
                
                return createdObject;
            }
        }

        private T createdObject;
        
        public void Init()
        {
        }

        private void CreateObject()
        {
            createdObject = Instantiate(prefab);
            // Passing false keeps the prefab's local transform values rather than its world
            // position.
            createdObject.transform.SetParent(transform, false);
        }
    }
}
