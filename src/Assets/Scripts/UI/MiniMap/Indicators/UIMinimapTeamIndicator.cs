/*
 * Tints a minimap indicator's icon by team. After the base class records the type, the first entry
 * in teamColorsList with a matching type supplies the icon color.
 */
using System.Collections.Generic;
using System.Linq;
using Core.GameLogic.Behaviours;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.MiniMap.Indicators
 {
     public class UIMinimapTeamIndicator : UIMiniMapIndicator
     {
         [SerializeField] protected Image icon;
         
         [SerializeField]
         private List<UIMinimapIndicatorColor> teamColorsList = new List<UIMinimapIndicatorColor>();

         public override void SetTeamColorType(IndicatorTeamColorType teamColorType)
         {
             base.SetTeamColorType(teamColorType);
             // First throws InvalidOperationException when no entry matches, so each type used
             // needs a list entry.
             UIMinimapIndicatorColor indicatorColor = teamColorsList.First(item => item.teamColorType == teamColorType);
             icon.color = indicatorColor.color;
         }
     }
 }
