using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.UI
{
    /// <summary>
    /// The tutorial teacher's messages, one at a time: a timed message (unscaled time) gives way to
    /// the next queued one when it is over, a persistent one stays until it is cleared or
    /// overridden, and an override drops the queue.
    /// </summary>
    public class TeacherMessageQueue
    {
        public struct Message
        {
            public string Text;
            public float Duration;
            public bool Persistent;
            public AudioClip Sound;
        }

        private readonly Queue<Message> queue = new Queue<Message>();
        private readonly Action<Message> show;
        private readonly Action hide;
        private bool busy;
        private float messageEnd;

        public TeacherMessageQueue(Action<Message> show, Action hide)
        {
            this.show = show;
            this.hide = hide;
        }

        public void Add(Message message, bool forceOverride)
        {
            if (forceOverride)
            {
                queue.Clear();
            }
            else if (busy)
            {
                queue.Enqueue(message);
                return;
            }

            Show(message);
        }

        public void Clear()
        {
            queue.Clear();
            busy = false;
            hide();
        }

        /// <summary>Called each frame: a timed message that is over is followed by the next one, or the teacher is hidden.</summary>
        public void Update()
        {
            if (busy && Time.unscaledTime >= messageEnd)
            {
                if (queue.Count > 0)
                {
                    Show(queue.Dequeue());
                }
                else
                {
                    Clear();
                }
            }
        }

        private void Show(Message message)
        {
            busy = true;
            messageEnd = message.Persistent ? float.MaxValue : Time.unscaledTime + message.Duration;
            show(message);
            if (message.Sound != null)
            {
                GuiSoundsController.PlayClip(message.Sound, GuiSoundsController.Chanel.SpeechCommentator);
            }
        }
    }
}
