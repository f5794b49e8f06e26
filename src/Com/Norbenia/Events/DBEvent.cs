/*
 * Event argument carrying a type string and a dispatcher target; clone returns this same instance
 * rather than a copy.
 */
using UnityEngine;
using System;


namespace Com.Norbenia.Events
{
    public class DBEvent : EventArgs
    {
        public DBEvent(string eventType)
        {

            this.EventType = eventType;
        }

        public virtual DBEvent clone()
        {
            return this;
        }

        public string EventType;


        public DBEventDispatcher Target;
    }
}
