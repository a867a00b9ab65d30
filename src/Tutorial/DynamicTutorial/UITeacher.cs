/*
 * Serializable Inspector record for one teacher: name, type, root object, speech-bubble text and
 * OK button, which tutorial steps read.
 */
using System;
using UI.UGUI;
using UnityEngine;
using UnityEngine.UI;

namespace Tutorial.DynamicTutorial
{
    [Serializable]
    public class UITeacher
    {
        public string Name;
        public TeacherType TeacherType;
        public GameObject TeacherObject;
        public Text TeacherCloudText;
        public Button TeacherOkButton;
    }
}
