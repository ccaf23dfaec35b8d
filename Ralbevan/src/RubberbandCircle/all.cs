/*
 * Declares a five-value pen style enum, delegate types that take no arguments or one string, and a
 * cancel event handler; nothing here holds logic.
 */
using System;
using System.Windows.Forms.DataVisualization.Charting;
using System.Management;

namespace RubberbandCircle
{
    /// <summary>
    /// Casting any other int still yields an unnamed enum value rather than failing.
    /// </summary>
    public enum PenStyles : int
    {
        PS_SOLID = 0,
        PS_DASH = 1,
        PS_DOT = 2,
        PS_DASHDOT = 3,
        PS_DASHDOTDOT = 4
    }
}

namespace Ralbevan
{
    public delegate void DelegateThreadFinished();
    public delegate void DelegateReportThreadFinished();
    /// <summary>
    /// These four string delegates share one signature but are separate types.
    /// </summary>
    public delegate void DelegateAddClientString(string s);
    public delegate void DelegateReportAddString(string s);
    public delegate void DelegateAddSurveyString(string s);
    public delegate void DelegateAddString(string s);

    public delegate void CancelThreadEventHandler(object source, System.EventArgs e);
}
