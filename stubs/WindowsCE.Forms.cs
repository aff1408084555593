/*
 * Stand-in for the device's Microsoft.WindowsCE.Forms assembly: the input panel (there is no soft
 * keyboard here, so it only keeps Enabled), window messages, and MessageWindow, which hands
 * messages on to Mono's Windows Forms (its internal XplatUI), so that they reach the window's
 * procedure as on the device.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Microsoft.WindowsCE.Forms
{
    public class InputPanel : Component
    {
        public bool Enabled { get; set; }
    }

    public struct Message
    {
        public IntPtr HWnd { get; set; }
        public int Msg { get; set; }
        public IntPtr WParam { get; set; }
        public IntPtr LParam { get; set; }
        public IntPtr Result { get; set; }

        public static Message Create(IntPtr hWnd, int msg, IntPtr wparam, IntPtr lparam)
        {
            Message m = new Message();
            m.HWnd = hWnd;
            m.Msg = msg;
            m.WParam = wparam;
            m.LParam = lparam;
            return m;
        }
    }

    public class MessageWindow
    {
        private static readonly Type xplatUI = typeof(System.Windows.Forms.Form).Assembly.GetType("System.Windows.Forms.XplatUI");
        private static readonly Type msgType = typeof(System.Windows.Forms.Form).Assembly.GetType("System.Windows.Forms.Msg");

        /// <summary>Queues the message for its window and returns at once.</summary>
        public static void PostMessage(ref Message m)
        {
            Call("PostMessage", m);
        }

        /// <summary>Delivers the message to its window's procedure and keeps the result.</summary>
        public static void SendMessage(ref Message m)
        {
            m.Result = (IntPtr)Call("SendMessage", m);
        }

        private static object Call(string name, Message m)
        {
            MethodInfo method = xplatUI.GetMethod(name, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public,
                null, new Type[] { typeof(IntPtr), msgType, typeof(IntPtr), typeof(IntPtr) }, null);
            return method.Invoke(null, new object[] { m.HWnd, Enum.ToObject(msgType, m.Msg), m.WParam, m.LParam });
        }
    }
}
