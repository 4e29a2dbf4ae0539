/*
 * Base for actions that each platform can implement differently; each platform method returns an
 * Action built from a parameter dictionary and defaults to a no-op. GetAction always returns the
 * Desktop variant. The Supports methods use reflection to report whether the runtime type itself
 * overrides the named method.
 */
using System;
using System.Collections.Generic;

namespace ZALVETIX.Common.Scripting.MultiPlatformActions
{
    public abstract class MultiPlatformAction
    {
        public Action GetAction(Dictionary<string, object> parameters = null)
        {
            return Desktop(parameters);
        }

        public virtual Action HoloLens(Dictionary<string, object> parameters = null)
        {
            return () => { };
        }

        public virtual Action MixedReality(Dictionary<string, object> parameters = null)
        {
            return () => { };
        }

        public virtual Action Ios(Dictionary<string, object> parameters = null)
        {
            return () => { };
        }

        public virtual Action Android(Dictionary<string, object> parameters = null)
        {
            return () => { };
        }

        public virtual Action Desktop(Dictionary<string, object> parameters = null)
        {
            return () => { };
        }

        public bool SupportsHoloLens()
        {
            // DeclaringType equals GetType() only when the most-derived class declares the
            // override; a subclass that inherits an override without redeclaring it reports false.
            return GetType().GetMethod("HoloLens")?.DeclaringType == GetType();
        }

        public bool SupportsMixedReality()
        {
            return GetType().GetMethod("MixedReality")?.DeclaringType == GetType();
        }

        public bool SupportsIos()
        {
            return GetType().GetMethod("Ios")?.DeclaringType == GetType();
        }

        public bool SupportsAndroid()
        {
            return GetType().GetMethod("Android")?.DeclaringType == GetType();
        }

        public bool SupportsDesktop()
        {
            return GetType().GetMethod("Desktop")?.DeclaringType == GetType();
        }
    }
}
