/*
 * Event arguments carrying two untyped values, Param and lParam, with no logic.
 */
namespace WSACategory
{
    using System;

    public class LostEditEventArgs : EventArgs
    {
        public object Param;
        public object lParam;
        public LostEditEventArgs()
        {
        }
    }
}
