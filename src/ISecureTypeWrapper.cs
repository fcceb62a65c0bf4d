/*
 * Defines the accessors that every secure wrapper implements, plus one static tamper event shared
 * by all instances; subclasses call HandleDetectedHackEvent to notify its subscribers.
 */
using System.Runtime.CompilerServices;

namespace SecureTypeForUnity
{
    public abstract class ISecureTypeWrapper
    {
        public abstract object GetValue();

        public abstract void SetValue(object value);

        public abstract bool GetBool();

        public abstract float GetFloat();

        public abstract int GetInt();

        public delegate void SecureTypeEvent();
        private static SecureTypeEvent _SecureTypeHackEvent = null;

        public static event SecureTypeEvent SecureTypeHackEvent
        {
            // Synchronized on these static accessors locks on the type, so concurrent
            // subscriptions don't lose updates.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { _SecureTypeHackEvent += value; }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { _SecureTypeHackEvent -= value; }
        }

        protected void HandleDetectedHackEvent()
        {
            // The local copy cannot turn null between the check and the call.
            SecureTypeEvent handler = _SecureTypeHackEvent;
            if (handler != null)
                handler();
        }
    }
}
