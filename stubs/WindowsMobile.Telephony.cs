/*
 * Stand-in for the device's phone (Microsoft.WindowsMobile.Telephony). Talk starts a call on the
 * one line: it writes "Talk <number>" to standard error and the call is talking from then on
 * (the status stand-in reports it). There is no one here to confirm a prompt.
 */
using System;

namespace Microsoft.WindowsMobile.Telephony
{
    public class Phone
    {
        /// <summary>The number of the call that is talking; null when there is none.</summary>
        internal static string TalkingNumber;

        public void Talk(string destAddress, bool showPrompt)
        {
            string number = destAddress.TrimEnd('\0');
            Console.Error.WriteLine("Talk " + number);
            TalkingNumber = number;
            Microsoft.WindowsMobile.Status.SystemState.RaiseChanged(Microsoft.WindowsMobile.Status.SystemProperty.PhoneCallTalking);
        }
    }
}
