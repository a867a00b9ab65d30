/*
 * Gives the object a BattleType component in Start when it has none, initialized from its minimap
 * type. Its enable and disable callbacks each log an error.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class MinimapObjectShower : MonoBehaviour
    {
        public bool clampPosition = true;
        [HideInInspector]
        public bool updatePosition = true;

        public minimapObjetType type;
        public bool useFogOfWar = true;

        
        Color allyColor = Color.green;
        Color enemyColor = Color.red;

        public string predefinedSprite;

        public int spriteDepth;
        public Vector2 offcet;

        public bool resizeToBounds;

        /// <summary>
        /// The values step by ten and are cast straight to BattleType.Type in Start, so each number
        /// must match a member of that enum.
        /// </summary>
        public enum minimapObjetType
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
    

        void Start()
        {
            // An existing BattleType is left as it was configured.
            if (GetComponent<BattleType>() == null)
                gameObject.AddComponent<BattleType>().Initialize((BattleType.Type)type);
        }
    
        void UpdateColor(int teamId)
        {

        }


        private void OnEnable()
        {
            Debug.LogError("REMOVED THIS CLASS");
        }

        private void OnDisable()
        {
            Debug.LogError("REMOVED THIS CLASS");
        }
    
        public bool SpriteUpdate()
        {
            return false;
        }

        private void OnDestroy() {

        }
    }
}
