/*
 * Affector for CheckHealthAndUseActionAffectorConfig. It declares fields for periodicity,
 * accumulated damage, a check interval, a trigger chance, a damage value with base 0, a bool
 * modificator and a ProcessContext. Its start, update and dispose hooks are empty.
 */
using System;
using System.CodeDom;
using Core.ComplexValue;
using Core.GameLogic.Aspects;
using UnityEngine;
using Random = System.Random;

namespace Core.GameLogic.GameObjects
{
    public class CheckHealthAndUseActionAffector : BaseAffector<CheckHealthAndUseActionAffectorConfig>
    {
        public CheckHealthAndUseActionAffector(CheckHealthAndUseActionAffectorConfig config) : base(config)
        {
        }

        private bool periodicity = true;
        private float allDamageInPeriodicity;
        private float periodicityCheckDamage;
        private bool updataPeriodicity;
        private ComplexFloatValue damageValue = new ComplexFloatValue(0, true);
        private float chanceOfTriggering;
        private BoolModificator isDealDamage;

        private ProcessContext processContext;
        
        protected override void CustomStart()
        {
        }
        
        
        protected override void CustomUpdate()
        {
        }

        protected override void CustomDispose()
        {
        }
    }
}
