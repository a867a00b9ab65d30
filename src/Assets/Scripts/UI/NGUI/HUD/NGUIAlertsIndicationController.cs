/*
 * Declares only a struct that pairs an alert's owner object with its picture object.
 */
using UnityEngine;

namespace Assets.Scripts.UI.NGUI.HUD
{
    public class NGUIAlertsIndicationController 
    {
        public struct AlertInfo
        {
            public GameObject alertOwner;
            public GameObject alertPic;
        }

        
    }
}
