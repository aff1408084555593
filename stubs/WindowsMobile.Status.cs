/*
 * Stand-in for the device's status store (Microsoft.WindowsMobile.Status), for the properties
 * Combox reads: whether a call is talking, and to whom, as the phone stand-in has them. There is
 * no contact look-up here, so the caller's name is unknown (null). There is no application
 * launcher. Changed is raised for the states watching a property that the phone changes.
 */
using System;
using System.Collections.Generic;
using Microsoft.WindowsMobile.Telephony;

namespace Microsoft.WindowsMobile.Status
{
    public enum SystemProperty
    {
        PhoneIncomingCallerName,
        PhoneCallTalking
    }

    public enum StatusComparisonType
    {
        Equal
    }

    public class ChangeEventArgs : EventArgs
    {
    }

    public delegate void ChangeEventHandler(object sender, ChangeEventArgs args);

    public class SystemState : IDisposable
    {
        private static readonly List<SystemState> watching = new List<SystemState>();
        private readonly SystemProperty property;

        public SystemState(SystemProperty property)
        {
            this.property = property;
            watching.Add(this);
        }

        public event ChangeEventHandler Changed;

        public object ComparisonValue { get; set; }

        public StatusComparisonType ComparisonType { get; set; }

        public static bool PhoneCallTalking
        {
            get { return Phone.TalkingNumber != null; }
        }

        public static string PhoneTalkingCallerName
        {
            get { return null; }
        }

        public static string PhoneTalkingCallerNumber
        {
            get { return Phone.TalkingNumber; }
        }

        /// <summary>There is no launcher here to start the application on a change.</summary>
        public void EnableApplicationLauncher(string appId)
        {
        }

        internal static void RaiseChanged(SystemProperty property)
        {
            foreach (SystemState state in watching.ToArray())
            {
                if (state.property == property && state.Changed != null)
                    state.Changed(state, new ChangeEventArgs());
            }
        }

        public void Dispose()
        {
            watching.Remove(this);
        }
    }
}
