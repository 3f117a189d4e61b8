/*
 * Links an object to a handler object, keyed by the object's hash code, and later calls a public
 * method on that handler by name through reflection.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace cyvania
{
    public static class EventManager
    {
        static Dictionary<string, System.Object> events = new Dictionary<string, object>();

        public static void RegisterCallEvent(this System.Object self, System.Object callerClass)
        {
            string key = self.GetHashCode().ToString();
            // Dictionary.Add throws on an existing key, so registering the same object twice, or
            // two objects with equal hash codes, fails.
            events.Add(key, callerClass);
        }

        public static void CallEvent(this System.Object self, string eventName, params object[] sender)
        {
            string key = self.GetHashCode().ToString();
            // An object that was never registered throws KeyNotFoundException here; an unknown
            // method name does nothing because of the null check.
            var objType = events[key].GetType();
            MethodInfo method = objType.GetMethod(eventName);
            method?.Invoke(events[key], sender);
        }
    }

}
