using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    /// <summary>
    /// Tags an object with its battle role for the minimap.
    /// </summary>
    public class BattleType : MonoBehaviour
    {
        /// <summary>
        /// Same numbers as MinimapObjectShower.minimapObjetType, which is cast straight to it.
        /// </summary>
        public enum Type
        {
            none = 0,

            player = 10,
            monster = 20,
            tower = 30,
            reinforcement = 40,
            boss = 50,
            capturePoint = 60,
            bridge = 70,
            wall = 80,
            camera = 90,
        }

        public Type type;

        public void Initialize(Type type)
        {
            this.type = type;
        }
    }
}
