/*
 * Asset-menu config for an affector the editor calls a pulling effect. It holds a disable radius
 * and an external radius, a Power with base value 1, and two sets of four AnimationCurves, one
 * plain and one suffixed Disable. CreateAffector returns a new WarpAffector.
 */
using System;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;

namespace Core.GameLogic.GameObjects
{
    [Serializable]
    [SerializeConfigInfo("Аффектор стягивания")]
    [CreateAssetMenu(fileName = "WarpAffectorConfig", menuName = "Configs/AffectorsConfigs/WarpAffectorConfig")]
    public class WarpAffectorConfig:AffectorConfig
    {


        /// <summary>
        /// Base values of 2.5 here and 3.5 for ExternalRadius leave a 1-unit band between the two
        /// radii by default.
        /// </summary>
        [SerializeField]
        public ComplexFloatData DisableRadius = new ComplexFloatData {BaseValue = 2.5f};
        
        [SerializeField]
        public ComplexFloatData ExternalRadius = new ComplexFloatData {BaseValue = 3.5f};

        [SerializeField]
        public ComplexFloatData Power = new ComplexFloatData {BaseValue = 1};

        [SerializeField]
        public AnimationCurve XCurve;
        [SerializeField]
        public AnimationCurve YCurve;
        [SerializeField]
        public AnimationCurve ZCurve;
        [SerializeField]
        public AnimationCurve KCurve;


        [SerializeField]
        public AnimationCurve XCurveDisable;
        [SerializeField]
        public AnimationCurve YCurveDisable;
        [SerializeField]
        public AnimationCurve ZCurveDisable;
        [SerializeField]
        public AnimationCurve KCurveDisable;
        

        
        protected override IAffector CreateAffector(IGameObject target)
        {
            return new WarpAffector(this);
        }
    }
}
