/*
 * Delegate type with the same signature as System.Timers elapsed handlers: a source and
 * ElapsedEventArgs.
 */
using System;
using System.Timers;

namespace Ralbevan
{
    public delegate void Event_Timer(Object source, System.Timers.ElapsedEventArgs e);
}
